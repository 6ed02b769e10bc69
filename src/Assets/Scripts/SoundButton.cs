/*
 * Button that plays its clickSound through the audio manager on every click.
 */
using UnityEngine.UI;

public class SoundButton : Button
{
	public string clickSound = "ButtonUp";

	protected override void Awake()
	{
		base.Awake();
		onClick.AddListener(PlayClickSound);
	}

	private void PlayClickSound()
	{
		SingletonBase<AudioManager>.Instance.FXPlayOneShot(clickSound);
	}
}
