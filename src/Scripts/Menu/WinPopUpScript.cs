/*
 * Controls a win popup. While it is enabled, the casino menu's buttons are not interactable, and
 * its Animator plays at 4x speed whenever speedUp is set. btn is switched off again when the popup
 * closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinPopUpScript : MonoBehaviour {

    public Button btn;
    public Button disableWhileActive;
    public bool speedUp = false;
    public CasinoMenu menu;

    public void Update()
    {
        if(speedUp)
        {
            // Set every frame, so SpeedUp takes effect on the next Update.
            GetComponent<Animator>().speed = 4.0f;
        }
        else
        {
            GetComponent<Animator>().speed = 1.0f;
        }
    }
    public void EnableButton()
    {
        btn.enabled = true;
    }

    public void DisableButton()
    {
        btn.enabled = false;
    }

    public void OnDisable()
    {
        menu.SetCasinoButtonsInteractable(true);
        btn.enabled = false;
    }

    public void OnEnable()
    {
        menu.SetCasinoButtonsInteractable(false);
    }

    public void SpeedUp(bool speedUp)
    {
        this.speedUp = speedUp;
    }
}
