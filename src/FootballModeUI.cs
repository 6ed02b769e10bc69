using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class FootballModeUI : MonoBehaviour
{
	public GameObject sliderPanel;

	public GameObject[] p1BlancStars;

	public GameObject[] p1ScoreStars;

	public GameObject[] p2BlancStars;

	public GameObject[] p2ScoreStars;

	public GameObject scoreText;

	public GameObject winText;

	public GameObject redSpinner;

	public GameObject blueSpinner;

	public GameObject fadeScreen;

	public GameObject coinMeter;

	private Animator _myAnimator;

	private LocalizationManager _lman;

	private BaseScene _sceneScript;

	private GameManager _gman;

	private Vector2 blueStarOrigAnchors;

	private Vector2 redStarOrigAnchors;

	private GameObject _activeSpinner;

	private bool _fadeOutSpinner;

	private string blueWinsText;

	private string blueScoresText;

	private string redWinsText;

	private string redScoresText;

	private Color p1Color;

	private Color p2Color;

	private void OnEnable()
	{
		BaseScene.PlayerScored += this.PlayerScored;
		BaseScene.GameStateChanged += this.GameStateChanged;
	}

	private void OnDisable()
	{
		BaseScene.PlayerScored -= this.PlayerScored;
		BaseScene.GameStateChanged -= this.GameStateChanged;
	}

	private void Awake()
	{
		blueWinsText = "blue_wins";
		blueScoresText = "blue_scores";
		redWinsText = "red_wins";
		redScoresText = "red_scores";
		p1Color = new Color32(67, 167, 248, 255);
		p2Color = new Color32(255, 44, 51, 255);
		if (!NetworkServer.active && NetworkClient.active)
		{
			GameObject[] sometingElse = p1BlancStars;
			p1BlancStars = p2BlancStars;
			p2BlancStars = sometingElse;
			sometingElse = p1ScoreStars;
			p1ScoreStars = p2ScoreStars;
			p2ScoreStars = sometingElse;
			string somethingElse = blueWinsText;
			blueWinsText = redWinsText;
			redWinsText = somethingElse;
			somethingElse = blueScoresText;
			blueScoresText = redScoresText;
			redScoresText = somethingElse;
			Color sometingElseColor = p1Color;
			p1Color = p2Color;
			p2Color = sometingElseColor;
			GameObject derp = blueSpinner;
			blueSpinner = redSpinner;
			redSpinner = derp;
		}
		_myAnimator = GetComponent<Animator>();
		scoreText.SetActive(false);
		winText.SetActive(false);
		ResetScores();
		blueStarOrigAnchors = GameObject.Find("P1GrayStars").GetComponent<RectTransform>().anchoredPosition;
		redStarOrigAnchors = GameObject.Find("P2GrayStars").GetComponent<RectTransform>().anchoredPosition;
	}

	public void SetCorrectStarAmount()
	{
		if (p1ScoreStars.Length > GameManager.Instance.matchLength)
		{
			for (int j = 0; j < p1ScoreStars.Length; j++)
			{
				if (j > GameManager.Instance.matchLength - 1)
				{
					p1ScoreStars[j].SetActive(false);
					p1BlancStars[j].SetActive(false);
				}
				else
				{
					p1BlancStars[j].SetActive(true);
				}
			}
		}
		if (p2ScoreStars.Length > GameManager.Instance.matchLength)
		{
			for (int i = 0; i < p2ScoreStars.Length; i++)
			{
				if (i < p2ScoreStars.Length - GameManager.Instance.matchLength)
				{
					p2ScoreStars[i].SetActive(false);
					p2BlancStars[i].SetActive(false);
				}
				else
				{
					p2BlancStars[i].SetActive(true);
				}
			}
		}
	}

	private void Start()
	{
		_lman = LocalizationManager.Instance;
		_gman = GameManager.Instance;
		_sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
	}

	public void hideRewardDronesAndShowEndGameMenu()
	{
		DroneMenuHandler droneMenuHandler = UnityEngine.Object.FindObjectOfType<DroneMenuHandler>();
		droneMenuHandler.HideAllMenuItems();
		if (GameManager.Instance.PlayerData.gamePhase <= 1)
		{
			droneMenuHandler.SetLayoutIndex(0);
			droneMenuHandler.GetDroneObject(DroneMenuHandler.DroneType.Casino).GetComponent<DroneMenuItem>().hideDirection = DroneMenuItem.Direction.Right;
			droneMenuHandler.EnterMenuItem(DroneMenuHandler.DroneType.Casino, 0);
		}
		else
		{
			droneMenuHandler.SetLayoutIndex(1);
			if (GameManager.Instance.EveryplayManager.IsEnabled)
			{
				droneMenuHandler.GetDroneObject(DroneMenuHandler.DroneType.Replay).GetComponent<DroneMenuItem>().hideDirection = DroneMenuItem.Direction.Left;
				droneMenuHandler.EnterMenuItem(DroneMenuHandler.DroneType.Replay, 0);
			}
			else
			{
				droneMenuHandler.GetDroneObject(DroneMenuHandler.DroneType.IAP).GetComponent<DroneMenuItem>().hideDirection = DroneMenuItem.Direction.Left;
				droneMenuHandler.EnterMenuItem(DroneMenuHandler.DroneType.IAP, 0);
			}
			droneMenuHandler.GetDroneObject(DroneMenuHandler.DroneType.Casino).GetComponent<DroneMenuItem>().hideDirection = DroneMenuItem.Direction.Right;
			droneMenuHandler.EnterMenuItem(DroneMenuHandler.DroneType.Casino, 1);
		}
	}

	public void OnIAP()
	{
		DroneMenuHandler droneMenuHandler = UnityEngine.Object.FindObjectOfType<DroneMenuHandler>();
		droneMenuHandler.HideAllMenuItems();
		droneMenuHandler.GetDroneObject(DroneMenuHandler.DroneType.IAP).GetComponent<DroneMenuItem>().hideDirection = DroneMenuItem.Direction.Left;
		droneMenuHandler.EnterMenuItem(DroneMenuHandler.DroneType.IAP, 0);
		droneMenuHandler.GetDroneObject(DroneMenuHandler.DroneType.Casino).GetComponent<DroneMenuItem>().hideDirection = DroneMenuItem.Direction.Right;
		droneMenuHandler.EnterMenuItem(DroneMenuHandler.DroneType.Casino, 1);
	}

	private void GameStateChanged(GameStateEvent gameStateEvent)
	{
		switch (gameStateEvent)
		{
		case GameStateEvent.RoundStarted:
			fadeScreen.SetActive(false);
			redSpinner.SetActive(false);
			blueSpinner.SetActive(false);
			break;
		case GameStateEvent.RoundEnded:
			break;
		case GameStateEvent.GameStarted:
			ResetScores();
			fadeScreen.SetActive(false);
			_myAnimator.SetBool("MoveStars", false);
			GameObject.Find("P1GrayStars").GetComponent<RectTransform>().anchoredPosition = blueStarOrigAnchors;
			GameObject.Find("P2GrayStars").GetComponent<RectTransform>().anchoredPosition = redStarOrigAnchors;
			break;
		case GameStateEvent.GameEnded:
			fadeScreen.SetActive(true);
			_myAnimator.SetBool("MoveStars", true);
			StartCoroutine(ShowChestDronesWithDelay(0.7f));
			break;
		}
	}

	private IEnumerator ShowChestDronesWithDelay(float delay)
	{
		yield return new WaitForSeconds(delay);
		DroneMenuHandler dh = UnityEngine.Object.FindObjectOfType<DroneMenuHandler>();
		if (AdsHelper.Instance.IsAdReady())
		{
			dh.SetLayoutIndex(1);
		}
		else
		{
			dh.SetLayoutIndex(0);
		}
		dh.EnterMenuItem(DroneMenuHandler.DroneType.RewardNormal, 0);
		if (AdsHelper.Instance.IsAdReady())
		{
			dh.EnterMenuItem(DroneMenuHandler.DroneType.RewardBig, 1);
		}
	}

	private void PlayerScored(int player, int score, bool playerWon)
	{
		int num = score - 1;
		Text text = scoreText.GetComponent<Text>();
		Text text2 = winText.GetComponent<Text>();
		if (player == 1)
		{
			if (playerWon)
			{
				text2.text = _lman.GetString(blueWinsText);
				text2.color = p1Color;
				winText.SetActive(true);
			}
			else
			{
				text.text = _lman.GetString(blueScoresText);
				text.color = p1Color;
				scoreText.SetActive(true);
			}
			if (num >= 0 && num < p1ScoreStars.Length)
			{
				int num2 = ((!NetworkServer.active && NetworkClient.active) ? (p1BlancStars.Length - 1 - num) : num);
				p1ScoreStars[num2].SetActive(true);
				p1ScoreStars[num2].GetComponent<Animator>().SetTrigger("Run");
			}
		}
		else if (player == 2)
		{
			GameManager instance = GameManager.Instance;
			if (instance.currentMission != null && instance.currentMission.active && instance.currentMission.Failed())
			{
				text.text = _lman.GetString("whoops");
				text.color = p2Color;
				scoreText.SetActive(true);
			}
			else if (playerWon)
			{
				text2.text = _lman.GetString(redWinsText);
				text2.color = p2Color;
				winText.SetActive(true);
			}
			else
			{
				text.text = _lman.GetString(redScoresText);
				text.color = p2Color;
				scoreText.SetActive(true);
			}
			if (num >= 0 && num < p2ScoreStars.Length)
			{
				int num3 = ((!NetworkServer.active && NetworkClient.active) ? num : (p2BlancStars.Length - 1 - num));
				p2ScoreStars[num3].SetActive(true);
				p2ScoreStars[num3].GetComponent<Animator>().SetTrigger("Run");
			}
		}
		Invoke("HideScoreText", 2f);
		if (!playerWon)
		{
			if (player == 1)
			{
				int num4 = ((!NetworkServer.active && NetworkClient.active) ? (p1BlancStars.Length - 1 - num) : num);
				ShowSpinnerAtPosition(blueSpinner, p1ScoreStars[num4].transform.position);
			}
			else if (player == 2)
			{
				int num5 = ((!NetworkServer.active && NetworkClient.active) ? num : (p2BlancStars.Length - 1 - num));
				ShowSpinnerAtPosition(redSpinner, p2ScoreStars[num5].transform.position);
			}
		}
		if (!playerWon)
		{
			return;
		}
		string empty = string.Empty;
		if (NetworkServer.active)
		{
			empty = "Wifi Soccer";
		}
		else if (!NetworkClient.active)
		{
			empty = ((!_gman.matchSettings.p2AIOn) ? "2p Soccer" : "1p Soccer");
		}
		if (!empty.Equals(string.Empty))
		{
			string value = ((player != 1) ? "p2" : "p1");
			AnalyticsController.Event(empty + " Completed", new string[] { "Game" }, new System.Collections.Generic.Dictionary<string, string>
			{
				{ "winner", value }
			});
		}
		if (player == 1)
		{
			GameManager.Instance.PlayerData.statistics.footballMatchesWon++;
			GameManager.Instance.SaveGame();
			GameManager.Instance.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.WinSoccerGames, GameManager.Instance.PlayerData.statistics.footballMatchesWon);
		}
		if (!_gman.matchSettings.p2AIOn)
		{
			GameManager.Instance.PlayerData.statistics.football2PMatchesPlayed++;
			GameManager.Instance.SaveGame();
			GameManager.Instance.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.PlayMultiplayerMatches, GameManager.Instance.PlayerData.statistics.football2PMatchesPlayed);
		}
	}

	private void ShowSpinnerAtPosition(GameObject spinner, Vector3 position)
	{
		spinner.transform.position = position;
		spinner.SetActive(true);
		_activeSpinner = spinner;
		Image component = _activeSpinner.GetComponent<Image>();
		component.color = new Color(1f, 1f, 1f, 1f);
		_fadeOutSpinner = true;
	}

	private void HideScoreText()
	{
		scoreText.SetActive(false);
	}

	private void Update()
	{
		if (_fadeOutSpinner)
		{
			Image component = _activeSpinner.GetComponent<Image>();
			if (component != null)
			{
				component.color = new Color(1f, 1f, 1f, component.color.a - 0.005f);
				if (component.color.a <= 0f)
				{
					_activeSpinner.SetActive(false);
					_fadeOutSpinner = false;
				}
			}
		}
	}

	private void ResetScores()
	{
		GameObject[] array = p1ScoreStars;
		foreach (GameObject gameObject in array)
		{
			gameObject.SetActive(false);
		}
		array = p2ScoreStars;
		foreach (GameObject gameObject2 in array)
		{
			gameObject2.SetActive(false);
		}
	}
}
