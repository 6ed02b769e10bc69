using UnityEngine;

public class MultiplayerInfoScreen : MonoBehaviour
{
	public GameObject searchingPanel;
	public GameObject versionMismatchPanel;

	public void ShowVersionMismatchScreen()
	{
		searchingPanel.SetActive(false);
		versionMismatchPanel.SetActive(true);
	}
}
