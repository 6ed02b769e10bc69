/*
 * Runs the game-over panel. On enable it refreshes the coin count, clears the info line, chooses
 * which buttons show and listens for the opponent's rematch request. On disable it stops listening
 * and moves the button panel off screen. Its buttons forward to the parent GameUI, and Back first
 * tells a network peer that this side is leaving.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class GameOverPanel : MonoBehaviour
{
	public GameObject buttonSetupObj;

	public GameObject buttonBackObj;

	public GameObject coinCountObj;

	public GameObject buttonPanelObj;

	public GameObject shineObj;

	public Text infoText;

	private Text coinCountLabel;

	/// <summary>
	/// Static, so the count carries across panel instances. Starting at 2 makes the first wifi
	/// football game-over trigger, then every second one: 2 resets to 0 then becomes 1, 1 becomes
	/// 2, and 2 triggers again.
	/// </summary>
	private static int adCounter = 2;

	private void Awake()
	{
		coinCountLabel = coinCountObj.GetComponent<Text>();
		shineObj.SetActive(false);
		buttonPanelObj.SetActive(false);
	}

	private void Update()
	{
		// Pulse is only ever set true, and is set every frame while gamePhase is at most 1.
		if (GameManager.Instance.PlayerData.gamePhase <= 1)
		{
			buttonBackObj.GetComponent<Animator>().SetBool("Pulse", true);
		}
	}

	private void OnEnable()
	{
		Multiplayer.OpponentReady += OpponentReady;
		if (GameManager.Instance.matchSettings.gameMode == Utils.GameMode.Multiplayer)
		{
			buttonSetupObj.SetActive(false);
			if (GameManager.Instance.multiplayerSettings.multiplayerMode == GameManager.MultiplayerMode.Football)
			{
				if (adCounter >= 2)
				{
					adCounter = 0;
					StartCoroutine(ShowInterstitialDelayed(0.5f, "wifi soccer"));
				}
				adCounter++;
			}
		}
		// The button panel shows unless the current mission is completed. During an active mission
		// the Setup button is hidden.
		if (GameManager.Instance.currentMission == null || !GameManager.Instance.currentMission.completed)
		{
			buttonPanelObj.SetActive(true);
			GameObject setupButton = buttonPanelObj.transform.Find("Setup").gameObject;
			if (GameManager.Instance.currentMission != null && GameManager.Instance.currentMission.active)
			{
				setupButton.SetActive(false);
			}
		}
		coinCountLabel.text = GameManager.Instance.PlayerData.coins.ToString();
		infoText.text = string.Empty;
	}

	private IEnumerator ShowInterstitialDelayed(float delay, string from)
	{
		yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(delay));
	}

	private void OnDisable()
	{
		Multiplayer.OpponentReady -= OpponentReady;
		shineObj.SetActive(false);
		buttonPanelObj.SetActive(false);
		RectTransform buttonPanelRect = buttonPanelObj.GetComponent<RectTransform>();
		// The anchors span the band one parent-height below the bottom edge, which places the
		// panel off screen.
		buttonPanelRect.anchorMin = new Vector2(0f, -1f);
		buttonPanelRect.anchorMax = new Vector2(1f, 0f);
	}

	public void OnClickBack()
	{
		// A host notifies the client by RPC and a client notifies the host by command. Stopping
		// follows 0.5 seconds after that call, and disconnectedMyself marks the disconnect as
		// local.
		if (NetworkServer.active)
		{
			MyNetworkManager.disconnectionInfo.disconnectedMyself = true;
			GameManager.Instance.multiplayerSettings.player.CallRpcOpponentLeft(true);
			NetworkManager.singleton.Invoke("StopHost", 0.5f);
		}
		else if (NetworkClient.active)
		{
			MyNetworkManager.disconnectionInfo.disconnectedMyself = true;
			GameManager.Instance.multiplayerSettings.player.CallCmdOpponentLeft(true);
			NetworkManager.singleton.Invoke("StopClient", 0.5f);
		}
		GetComponentInParent<GameUI>().OnClickBack();
	}

	public void OnClickWatchReplay()
	{
		GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>().PlayReplay();
	}

	public void OnClickRetry()
	{
		GetComponentInParent<GameUI>().OnClickRetry();
	}

	public void OnClickSetup()
	{
		GetComponentInParent<GameUI>().OnClickSetup();
	}

	private void OpponentReady()
	{
		infoText.text = LocalizationManager.Instance.GetString("opponent_wants_rematch");
	}
}
