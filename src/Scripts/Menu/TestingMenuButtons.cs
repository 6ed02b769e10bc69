/*
 * Wires a debug panel's buttons to MainMenu actions. On Start it finds a MainMenu in the scene and
 * registers one of its methods as each button's click listener. All the button fields must be
 * assigned in the Inspector, and a MainMenu must exist when Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestingMenuButtons : MonoBehaviour {

    public Button OpenAll;
    public Button OpenBasic;
    public Button AddCoins;
    public Button DecreaseCoins;
    public Button HideDebug;
    public Button ChangeLanguage;
    public Button NextMission;
    public Button IncreaseOnBoarding;
    public Button ResetOnBoarding;
    public Button ReloadScene;
    public Button IncreaseOverride;
    public Button ResetOverride;
    public Button RemoveUpgradePoints;

    private MainMenu target;

    public void Start() {
        
        // FindObjectOfType returns the first active MainMenu it finds. Listeners are bound to that
        // instance once, so a MainMenu created later is never used.
        target = FindObjectOfType<MainMenu>();    
        OpenAll.onClick.AddListener(target.OpenAllCarsLevelsHelmets);
        OpenBasic.onClick.AddListener(target.OpenBasicCarsLevelsHelmets);
        AddCoins.onClick.AddListener(target.AddCoins);
        DecreaseCoins.onClick.AddListener(target.DecreaseCoins);
        HideDebug.onClick.AddListener(target.HideDebugMenu);
        ChangeLanguage.onClick.AddListener(target.ChangeLanguage);
        NextMission.onClick.AddListener(target.CreateNextDailyMission);
        IncreaseOnBoarding.onClick.AddListener(target.IncreaseOnBoarding);
        ResetOnBoarding.onClick.AddListener(target.ResetOnBoarding);
        ReloadScene.onClick.AddListener(target.ReloadScene);
        IncreaseOverride.onClick.AddListener(target.IncreaseOverride);
        ResetOverride.onClick.AddListener(target.ResetOverride);
        RemoveUpgradePoints.onClick.AddListener(target.RemoveAllNonUsedUpgradePoints);
    }
}
