/*
 * Shows or hides the pause text object on request.
 */
using UnityEngine;

public class HudUI : MonoBehaviour
{
	public GameObject pauseText;

	public void ShowPauseText()
	{
		pauseText.SetActive(true);
	}

	public void HidePauseText()
	{
		pauseText.SetActive(false);
	}
}
