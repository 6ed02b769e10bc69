using UnityEngine;
using UnityEngine.UI;

public class ChangePlatformSpecificButtonGraphics : MonoBehaviour {

	public string iosButtonUpSpriteName = "";
	public string iosButtonDownSpriteName = "";
	public string androidButtonUpSpriteName = "";
	public string androidButtonDownSpriteName = "";

	// Use this for initialization
	void Start () {
		Button button = GetComponent<Button> ();
		Image buttonImage = GetComponent<Image> ();
		SpriteState spriteState = button.spriteState;

		#if UNITY_ANDROID
		buttonImage.sprite = AssetManager.Instance.GetSprite(androidButtonUpSpriteName);
		spriteState.pressedSprite = AssetManager.Instance.GetSprite(androidButtonDownSpriteName);
		#elif UNITY_IOS
		buttonImage.sprite = AssetManager.Instance.GetSprite(iosButtonUpSpriteName);
		spriteState.pressedSprite = AssetManager.Instance.GetSprite(iosButtonDownSpriteName);
		#endif

		button.spriteState = spriteState;
	}

}
