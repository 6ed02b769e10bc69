/*
 * Configurable dialog: Init fills the title, description, optional extra text and image, and up to
 * two buttons whose callbacks are kept and run by OnClickButton1 and OnClickButton2. Hide
 * deactivates it, and SetButtonImage gives a button new normal and pressed sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup : MonoBehaviour
{
    public delegate void BtnDelegate();

    public Utils.Popups popupType;
    public GameObject titleObj;
    public GameObject descriptionObj;
    public GameObject extraText1;
    public GameObject imageObj;
    public GameObject button1Obj;
    public GameObject button2Obj;

    private BtnDelegate _button1;
    private BtnDelegate _button2;

    public void Init(string title, string description, string extraText, string button1Text, string button2Text,
        Sprite image, Vector2 imageScale, BtnDelegate button1, BtnDelegate button2 = null)
    {
        titleObj.GetComponent<Text>().text = title;
        descriptionObj.GetComponent<Text>().text = description;
        extraText1.GetComponent<Text>().text = extraText;
        // The extra line is hidden only when extraText equals the empty string.
        extraText1.SetActive(extraText != string.Empty);

        imageObj.SetActive(image != null);
        if (image != null)
        {
            imageObj.GetComponent<Image>().sprite = image;
            // z scale stays 1, so only the 2D size of the image changes.
            imageObj.transform.localScale = new Vector3(imageScale.x, imageScale.y, 1f);
        }

        _button1 = button1;
        _button2 = button2;
        button1Obj.SetActive(true);
        // Button 1 is always shown; button 2 only when a callback for it is given.
        button2Obj.SetActive(button2 != null);
        // An empty label leaves the button's existing text as it was.
        SetButtonText(button1Obj, button1Text);
        SetButtonText(button2Obj, button2Text);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetButtonImage(GameObject button, Sprite up, Sprite down)
    {
        button.GetComponent<Image>().sprite = up;
        // A new SpriteState replaces the old one, so any earlier highlighted or disabled sprites
        // are cleared and only the pressed sprite is set.
        SpriteState spriteState = new SpriteState();
        spriteState.pressedSprite = down;
        button.GetComponent<Button>().spriteState = spriteState;
    }

    public void OnClickButton1()
    {
        // Init may store a null callback, so a click then does nothing.
        if (_button1 != null)
        {
            _button1();
        }
    }

    public void OnClickButton2()
    {
        if (_button2 != null)
        {
            _button2();
        }
    }

    private void SetButtonText(GameObject button, string text)
    {
        if (text != string.Empty)
        {
            button.GetComponentInChildren<Text>().text = text;
        }
    }
}
