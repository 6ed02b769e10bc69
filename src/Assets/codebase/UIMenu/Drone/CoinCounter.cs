/*
 * Controls the coin counter widget. It shows or hides its own GameObject and opens the IAP shop
 * through the nearest parent MenuHandler. It also swaps the coin button's sprite while toggling
 * the clickable Button on that button's first child.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinCounter : MonoBehaviour 
{
  public Sprite disabledCoinButton;
  public Sprite enabledCoinButton;
  public GameObject Button;

  public CoinCounter()
  {

  }

  public void Show()
  {
    gameObject.SetActive(true);
  }

  public void Hide()
  {
    gameObject.SetActive(false);
  }

  public void OnClickIap()
  {
    MenuHandler menuHandler = GetComponentInParent<MenuHandler>();
    if (menuHandler != null)
    {
      menuHandler.TransitionToNextScreen(Utils.Menus.IAPShop);
    }
  }
  
  public void SetButtonEnabled(bool enabled)
  {
    if (enabled)
    {
      Button.GetComponent<Image>().sprite = enabledCoinButton;
    }
    else
    {
      Button.GetComponent<Image>().sprite = disabledCoinButton;
    }
    // The Button object's first child must carry the Button component whose interactable state
    // follows the sprite.
    Button.transform.GetChild(0).GetComponent<Button>().interactable = enabled;
  }
}
