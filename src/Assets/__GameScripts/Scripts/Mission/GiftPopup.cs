/*
 * Turns a Popup into a gift reveal. Start caches the sibling Popup, so GiftButtonSelected needs
 * Start to have run. That method plays a sound, hides the gift button and description, then shows
 * the particles, first button, image and extra text, with a localized title.
 */
using UnityEngine;
using UnityEngine.UI;
using Serializer;

public class GiftPopup : MonoBehaviour {

    Popup _popup;
    public GameObject particles;
    public GameObject giftButton;

    // Use this for initialization
    void Start () {
        _popup = GetComponent<Popup>();
	}

    public void GiftButtonSelected() {
        SingletonBase<AudioManager>.Instance.FXPlayOneShot("win1", false);
        giftButton.SetActive(false);
        _popup.descriptionObj.SetActive(false);
        particles.SetActive(true);
        _popup.button1Obj.SetActive(true);
        _popup.imageObj.SetActive(true);
        _popup.extraText1.SetActive(true);
        _popup.titleObj.GetComponent<Text>().text = SingletonBase<LocalizationManager>.Instance.GetString("you_got");
    }
}
