/*
 * Swaps the searching panel for a version-mismatch panel, and on Back stops matchmaking and the
 * client before the game UI goes back.
 */
using UnityEngine;
using UnityEngine.Networking;

public class MultiplayerInfoScreen : MonoBehaviour
{
	public GameObject searchingPanel;
	public GameObject versionMismatchPanel;

	public void ShowVersionMismatchScreen()
	{
		searchingPanel.SetActive(false);
		versionMismatchPanel.SetActive(true);
	}

	public void OnClickBack()
	{
		FindObjectOfType<NetworkConnector>().StopMatchmaking(true);
		NetworkManager.singleton.StopClient();
		GetComponentInParent<GameUI>().OnClickBack();
	}
}
