/*
 * Car selection screen before a match. Show builds a sorted list of open car ids and restores the
 * current picks. The next and previous buttons cycle each player's index around that list.
 * OnClickPlay writes the picks and mode-specific defaults into the match settings, then loads the
 * game scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CarSelectionMenu : MenuScreenBase
{
    public LocalizedLabel p1CarLabel;
    public LocalizedLabel p2CarLabel;
    public GameObject p2CarSelection;
    public GameObject multiplayerModes;
    public Button normalModeButton;
    public Button footballModeButton;

    private List<int> _cars;
    private int _p1Index;
    private int _p2Index;

    public override void Show()
    {
        base.Show();
        _cars = new List<int>(_gman.PlayerData.openCarIds);
        _cars.Sort();
        // IndexOf gives -1 for a car that is not open, which becomes index 0.
        _p1Index = Mathf.Max(0, _cars.IndexOf(_gman.matchSettings.p1Car));
        _p2Index = Mathf.Max(0, _cars.IndexOf(_gman.matchSettings.p2Car));
        bool multiplayer = _gman.selectedGameMode == Utils.GameMode.Multiplayer;
        // The second car picker appears only for local two-player games without AI.
        p2CarSelection.SetActive(!multiplayer && !_gman.matchSettings.p2AIOn);
        multiplayerModes.SetActive(multiplayer);
        SetMultiplayerMode(_gman.multiplayerSettings.multiplayerMode);
        UpdateCarLabels();
    }

    public void OnClickNextCarP1()
    {
        _p1Index = (_p1Index + 1) % _cars.Count;
        UpdateCarLabels();
    }

    public void OnClickPreviousCarP1()
    {
        // Adding Count before subtracting keeps the result non-negative: with 4 cars, going back
        // from 0 gives 3.
        _p1Index = (_p1Index + _cars.Count - 1) % _cars.Count;
        UpdateCarLabels();
    }

    public void OnClickNextCarP2()
    {
        _p2Index = (_p2Index + 1) % _cars.Count;
        UpdateCarLabels();
    }

    public void OnClickPreviousCarP2()
    {
        _p2Index = (_p2Index + _cars.Count - 1) % _cars.Count;
        UpdateCarLabels();
    }

    public void OnClickMultiplayerNormal()
    {
        SetMultiplayerMode(GameManager.MultiplayerMode.Normal);
    }

    public void OnClickMultiplayerFootball()
    {
        SetMultiplayerMode(GameManager.MultiplayerMode.Football);
    }

    public void OnClickPlay()
    {
        GameManager.MatchSettings settings = _gman.matchSettings;
        settings.gameMode = _gman.selectedGameMode;
        settings.p1Car = _cars[_p1Index];
        settings.p1Helmet = -1;
        settings.p2Helmet = -1;
        if (settings.gameMode == Utils.GameMode.Multiplayer)
        {
            settings.p1AIOn = false;
            settings.p2AIOn = false;
            settings.p2Car = 0;
            // Multiplayer always uses level 51 and never AI.
            settings.level = 51;
        }
        else
        {
            settings.p2Car = settings.p2AIOn ? 0 : _cars[_p2Index];
            // Level 0 makes the loader pick a random open level.
            settings.level = 0;
        }
        // Clearing the mission keeps mission checks and collectables inactive for this match.
        _gman.currentMission = null;
        SceneManager.LoadScene("Game");
        _gman.activeScene = Utils.Scenes.Main;
    }

    private void SetMultiplayerMode(GameManager.MultiplayerMode mode)
    {
        _gman.multiplayerSettings.multiplayerMode = mode;
        // Disables the button of the mode already chosen.
        normalModeButton.interactable = mode != GameManager.MultiplayerMode.Normal;
        footballModeButton.interactable = mode != GameManager.MultiplayerMode.Football;
    }

    private void UpdateCarLabels()
    {
        p1CarLabel.SetKey(_gman.GetCar(_cars[_p1Index]).localizationKey);
        p2CarLabel.SetKey(_gman.GetCar(_cars[_p2Index]).localizationKey);
    }
}
