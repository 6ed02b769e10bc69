/*
 * Drives the football-mode score display. It listens to the static BaseScene score and game-state
 * events, lights a star for each goal per side, and shows a localized "scores" or "wins" label. It
 * also shows a fading spinner over the newest star. When the game ends it moves the stars aside
 * and brings in the reward drones. On a client-only instance Awake swaps every per-side array,
 * text key, color and spinner, and PlayerScored mirrors its star indices to match.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class FootballModeUI : MonoBehaviour
{
	public GameObject sliderPanel;

	/// <summary>
	/// Gray placeholder stars and lit stars per side, indexed in parallel. On a host, p1 fills from
	/// index 0 upward and p2 from the last index downward.
	/// </summary>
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

	/// <summary>
	/// Anchored positions of P1GrayStars and P2GrayStars captured in Awake. GameStarted puts them
	/// back after the MoveStars animation has run.
	/// </summary>
	private Vector2 blueStarOrigAnchors;

	private Vector2 redStarOrigAnchors;

	/// <summary>
	/// Only the most recent spinner is tracked. _fadeOutSpinner tells Update whether to keep fading
	/// it.
	/// </summary>
	private GameObject _activeSpinner;

	private bool _fadeOutSpinner;

	private string blueWinsText;

	private string blueScoresText;

	private string redWinsText;

	private string redScoresText;

	private Color p1Color;

	private Color p2Color;

	/// <summary>
	/// Subscribes to static events. OnDisable removes the same handlers so a disabled or destroyed
	/// panel gets no callbacks.
	/// </summary>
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
		// Client without server: swap every p1/p2 visual so the other side's set is used for each
		// player. A host keeps the inspector assignment.
		if (!NetworkServer.active && NetworkClient.active)
		{
			GameObject[] stars = p1BlancStars;
			p1BlancStars = p2BlancStars;
			p2BlancStars = stars;
			stars = p1ScoreStars;
			p1ScoreStars = p2ScoreStars;
			p2ScoreStars = stars;
			string textKey = blueWinsText;
			blueWinsText = redWinsText;
			redWinsText = textKey;
			textKey = blueScoresText;
			blueScoresText = redScoresText;
			redScoresText = textKey;
			Color color = p1Color;
			p1Color = p2Color;
			p2Color = color;
			GameObject spinner = blueSpinner;
			blueSpinner = redSpinner;
			redSpinner = spinner;
		}
		_myAnimator = GetComponent<Animator>();
		scoreText.SetActive(false);
		winText.SetActive(false);
		ResetScores();
		blueStarOrigAnchors = GameObject.Find("P1GrayStars").GetComponent<RectTransform>().anchoredPosition;
		redStarOrigAnchors = GameObject.Find("P2GrayStars").GetComponent<RectTransform>().anchoredPosition;
	}

	/// <summary>
	/// Leaves matchLength placeholder stars visible per side. p1 keeps the first matchLength and
	/// hides the rest, while p2 hides the leading ones and keeps the last matchLength. With 5 stars
	/// and matchLength 3, p1 shows indices 0–2 and p2 shows 2–4. A side whose array is not longer
	/// than matchLength is left untouched.
	/// </summary>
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

	/// <summary>
	/// With gamePhase at most 1, uses layout 0 with Casino alone in slot 0. Otherwise uses layout 1
	/// with Casino in slot 1 and, in slot 0, Replay when Everyplay is enabled or IAP when it is
	/// not. Each drone gets its hide direction before it enters.
	/// </summary>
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

	/// <summary>
	/// Same two-slot arrangement as the later-phase branch above, always with IAP, and without
	/// calling SetLayoutIndex.
	/// </summary>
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
		// A new round clears the fade overlay and hides both spinners, including one that is still
		// fading.
		case GameStateEvent.RoundStarted:
			fadeScreen.SetActive(false);
			redSpinner.SetActive(false);
			blueSpinner.SetActive(false);
			break;
		case GameStateEvent.RoundEnded:
			break;
		// Restart: clear the lit stars, turn MoveStars off and return both star groups to the
		// positions saved in Awake.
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
			// The reward drones enter 0.7 seconds after the end of the game.
			StartCoroutine(ShowChestDronesWithDelay(0.7f));
			break;
		}
	}

	/// <summary>
	/// When an ad is ready, uses layout 1 with RewardNormal in slot 0 and RewardBig in slot 1.
	/// Otherwise uses layout 0 with RewardNormal alone.
	/// </summary>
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
		// score is the scoring side's new total, so its star index is one less: score 1 maps to
		// index 0.
		int scoreIndex = score - 1;
		Text scoreLabel = scoreText.GetComponent<Text>();
		Text winLabel = winText.GetComponent<Text>();
		if (player == 1)
		{
			if (playerWon)
			{
				winLabel.text = _lman.GetString(blueWinsText);
				winLabel.color = p1Color;
				winText.SetActive(true);
			}
			else
			{
				scoreLabel.text = _lman.GetString(blueScoresText);
				scoreLabel.color = p1Color;
				scoreText.SetActive(true);
			}
			// A host lights p1 stars from the start: score 2 uses index 1. On a client the arrays
			// are swapped, so the index is mirrored: with 5 stars, score 2 uses index 3.
			if (scoreIndex >= 0 && scoreIndex < p1ScoreStars.Length)
			{
				int starIndex = ((!NetworkServer.active && NetworkClient.active) ? (p1BlancStars.Length - 1 - scoreIndex) : scoreIndex);
				p1ScoreStars[starIndex].SetActive(true);
				p1ScoreStars[starIndex].GetComponent<Animator>().SetTrigger("Run");
			}
		}
		else if (player == 2)
		{
			GameManager gameManager = GameManager.Instance;
			// An active mission that has failed replaces p2's message with the "whoops" key, even
			// when p2 won.
			if (gameManager.currentMission != null && gameManager.currentMission.active && gameManager.currentMission.Failed())
			{
				scoreLabel.text = _lman.GetString("whoops");
				scoreLabel.color = p2Color;
				scoreText.SetActive(true);
			}
			else if (playerWon)
			{
				winLabel.text = _lman.GetString(redWinsText);
				winLabel.color = p2Color;
				winText.SetActive(true);
			}
			else
			{
				scoreLabel.text = _lman.GetString(redScoresText);
				scoreLabel.color = p2Color;
				scoreText.SetActive(true);
			}
			if (scoreIndex >= 0 && scoreIndex < p2ScoreStars.Length)
			{
				// Mirror of the p1 rule. With 5 stars on a host, score 1 uses index 4; on a
				// client, score 1 uses index 0.
				int starIndex = ((!NetworkServer.active && NetworkClient.active) ? scoreIndex : (p2BlancStars.Length - 1 - scoreIndex));
				p2ScoreStars[starIndex].SetActive(true);
				p2ScoreStars[starIndex].GetComponent<Animator>().SetTrigger("Run");
			}
		}
		// Only the score label is hidden after 2 seconds. The win label is not hidden here.
		Invoke("HideScoreText", 2f);
		// The spinner is placed on the star just lit, using the same index rule. A match-winning
		// goal gets no spinner.
		if (!playerWon)
		{
			if (player == 1)
			{
				int starIndex = ((!NetworkServer.active && NetworkClient.active) ? (p1BlancStars.Length - 1 - scoreIndex) : scoreIndex);
				ShowSpinnerAtPosition(blueSpinner, p1ScoreStars[starIndex].transform.position);
			}
			else if (player == 2)
			{
				int starIndex = ((!NetworkServer.active && NetworkClient.active) ? scoreIndex : (p2BlancStars.Length - 1 - scoreIndex));
				ShowSpinnerAtPosition(redSpinner, p2ScoreStars[starIndex].transform.position);
			}
		}
		if (!playerWon)
		{
			return;
		}
		// The host reports Wifi Soccer. Local play reports 1p or 2p depending on whether the AI is
		// on. A client-only instance leaves mode empty and sends no event, so a network match is
		// reported once, by the host.
		string mode = string.Empty;
		if (NetworkServer.active)
		{
			mode = "Wifi Soccer";
		}
		else if (!NetworkClient.active)
		{
			mode = ((!_gman.matchSettings.p2AIOn) ? "2p Soccer" : "1p Soccer");
		}
		if (!mode.Equals(string.Empty))
		{
			string winner = ((player != 1) ? "p2" : "p1");
			AnalyticsController.Event(mode + " Completed", new string[] { "Game" }, new System.Collections.Generic.Dictionary<string, string>
			{
				{ "winner", winner }
			});
		}
		// Runs only on the match-winning goal. A p1 win updates WinSoccerGames, and any win with
		// the AI off counts one 2-player match. Each change is saved at once.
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

	/// <summary>
	/// Resets the spinner to opaque white before handing it to Update for fading.
	/// </summary>
	private void ShowSpinnerAtPosition(GameObject spinner, Vector3 position)
	{
		spinner.transform.position = position;
		spinner.SetActive(true);
		_activeSpinner = spinner;
		Image spinnerImage = _activeSpinner.GetComponent<Image>();
		spinnerImage.color = new Color(1f, 1f, 1f, 1f);
		_fadeOutSpinner = true;
	}

	private void HideScoreText()
	{
		scoreText.SetActive(false);
	}

	/// <summary>
	/// Lowers alpha by 0.005 per frame, so about 200 frames from opaque to hidden whatever the
	/// frame time. It then deactivates the spinner and stops.
	/// </summary>
	private void Update()
	{
		if (_fadeOutSpinner)
		{
			Image spinnerImage = _activeSpinner.GetComponent<Image>();
			if (spinnerImage != null)
			{
				spinnerImage.color = new Color(1f, 1f, 1f, spinnerImage.color.a - 0.005f);
				if (spinnerImage.color.a <= 0f)
				{
					_activeSpinner.SetActive(false);
					_fadeOutSpinner = false;
				}
			}
		}
	}

	/// <summary>
	/// Hides only the lit stars; placeholder stars keep their state.
	/// </summary>
	private void ResetScores()
	{
		foreach (GameObject star in p1ScoreStars)
		{
			star.SetActive(false);
		}
		foreach (GameObject star in p2ScoreStars)
		{
			star.SetActive(false);
		}
	}
}
