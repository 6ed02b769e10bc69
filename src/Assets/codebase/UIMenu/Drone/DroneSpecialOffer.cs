/*
 * Wires the special-offer drone's two buttons in Start. Each button forwards to the matching
 * GameUI handler and then hides the drone. Hide waits half a second in a coroutine before
 * deactivating the GameObject, so Start needs a GameUI to exist in the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class DroneSpecialOffer : MonoBehaviour
{
    public Button WatchAd;
    public Button Close;
    public DroneSpecialOffer()
    {

    }
    public void Start()
    {
        GameUI gameUI = Object.FindObjectOfType<GameUI>();
        WatchAd.onClick.AddListener(gameUI.OnClickSpecialOffer);
        WatchAd.GetComponent<Button>().onClick.AddListener(Hide);
        Close.onClick.AddListener(gameUI.OnClickSpecialOfferClose);
        Close.onClick.AddListener(Hide);
    }
    public void Show()
    {
        gameObject.SetActive(true);
    }
    public void Hide()
    {
        StartCoroutine(DelayDisable());
    }
    private IEnumerator DelayDisable()
    {
        yield return new WaitForSeconds(0.5f);
        gameObject.SetActive(false);
    }
}
