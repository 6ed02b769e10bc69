/*
 * Shows classic-mode match feedback while the component is enabled, reacting to BaseScene's static
 * PlayerScored and GameStateChanged events. On each point it lights a score star, shows a
 * localized score, win, tie or mission message, and after a point that does not win it places a
 * spinner on that star. It also sends an analytics event when a game is won. On a network client
 * that is not also the server, Awake swaps every player-1 and player-2 reference (stars, texts,
 * colors, spinners), and the star-index math tests the same condition. Game start resets the stars
 * and their positions; game end plays the MoveStars animation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class ClassicModeUI : MonoBehaviour
{   
    public GameObject sliderPanel;

    /// <summary>
    /// Blanc arrays hold the empty placeholder stars and Score arrays the filled ones. The same
    /// index in both refers to one slot: lighting a slot hides its blank and shows its filled star.
    /// </summary>
    public GameObject[] p1BlancStars;
    public GameObject[] p1ScoreStars;
    public GameObject[] p2BlancStars;
    public GameObject[] p2ScoreStars;

    public GameObject scoreText;
    public GameObject winText;

    public GameObject redSpinner;
    public GameObject blueSpinner;

    private Animator _myAnimator;
    private SliderPanel _sliderPanelScript;

    private LocalizationManager _lman;
    private BaseScene           _sceneScript;

    private GameManager _gman;

    /// <summary>
    /// Anchored positions of P1GrayStars and P2GrayStars, captured in Awake and restored at
    /// GameStarted after the MoveStars animation has moved them.
    /// </summary>
    private Vector2 blueStarOrigAnchors;
    private Vector2 redStarOrigAnchors;

    private string blueWinsText;
    private string blueScoresText;
    private string redWinsText;
    private string redScoresText;

    private Color p1Color;
    private Color p2Color;

    private void OnEnable()
    {
        BaseScene.PlayerScored += PlayerScored;
        BaseScene.GameStateChanged += GameStateChanged;
    }

    private void OnDisable()
    {
        BaseScene.PlayerScored -= PlayerScored;
        BaseScene.GameStateChanged -= GameStateChanged;
    }

    private void Awake()
    {
        blueWinsText = "blue_wins";
        blueScoresText = "blue_scores";
        redWinsText = "red_wins";
        redScoresText = "red_scores";

        // Blue for player 1 and red for player 2. On a client that is not also the server these
        // swap with the texts below.
        p1Color = new Color32(67, 167, 248, 255);
        p2Color = new Color32(255, 44, 51, 255);

        // This is true only on a client that is not also hosting the server. Every reference pair
        // is swapped, so the player-1 fields point at what the scene set up for player 2, and the
        // reverse.
        if (!NetworkServer.active && NetworkClient.active)
        {
            GameObject[] swp = p1BlancStars;
            p1BlancStars = p2BlancStars;
            p2BlancStars = swp;
            swp = p1ScoreStars;
            p1ScoreStars = p2ScoreStars;
            p2ScoreStars = swp;

            string temp = blueWinsText;
            blueWinsText = redWinsText;
            redWinsText = temp;
            temp = blueScoresText;
            blueScoresText = redScoresText;
            redScoresText = temp;

            Color tempColor = p1Color;
            p1Color = p2Color;
            p2Color = tempColor;
            
            GameObject tempSpinner = blueSpinner;
            blueSpinner = redSpinner;
            redSpinner = tempSpinner;
        }

        _myAnimator = GetComponent<Animator>();

        scoreText.SetActive(false);
        winText.SetActive(false);

        ResetScores();

        // Runs after ResetScores. GameObject.Find only finds these objects if they are active in
        // the scene when Awake runs.
        blueStarOrigAnchors = GameObject.Find("P1GrayStars").GetComponent<RectTransform>().anchoredPosition;
        redStarOrigAnchors = GameObject.Find("P2GrayStars").GetComponent<RectTransform>().anchoredPosition;
    }

    private void Start()
    {
        _gman = SingletonBase<GameManager>.Instance;
        _lman = SingletonBase<LocalizationManager>.Instance;
        // The scene controller is found by the name in Loader.SCENE_MANAGER_NAME.
        _sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
    }

    private void GameStateChanged(GameStateEvent gameStateEvent)
    {
        switch (gameStateEvent)
        {
            // Hides the spinners left from the previous point when the next round begins.
            case GameStateEvent.RoundStarted:
                redSpinner.SetActive(false);
                blueSpinner.SetActive(false);
                break;
            case GameStateEvent.RoundEnded:
                break;
            case GameStateEvent.GameStarted:
                // At the start of a new game, every slot goes back to blank, the MoveStars
                // animation is turned off, and both gray star groups return to the positions
                // stored in Awake.
                ResetScores();
                _myAnimator.SetBool("MoveStars", false);
                GameObject.Find("P1GrayStars").GetComponent<RectTransform>().anchoredPosition = blueStarOrigAnchors;
                GameObject.Find("P2GrayStars").GetComponent<RectTransform>().anchoredPosition = redStarOrigAnchors;
                break;
            case GameStateEvent.GameEnded:
                // Both branches below are empty, so only the MoveStars animation runs when the
                // game ends.
                _myAnimator.SetBool("MoveStars", true);
                if(_gman.matchSettings.gameMode == Utils.GameMode.Multiplayer)
                {
                }
                else if (_gman.currentMission != null && _gman.currentMission.completed)
                {

                }
                break;
        }
    }

    /// <summary>
    /// Player 0 means a tie, and 1 or 2 is the player who scored. The score becomes a zero-based
    /// star index, so a score of 1 lights slot 0. A completed mission on a winning point takes
    /// precedence and lights a p1ScoreStars slot without mirroring the index.
    /// </summary>
    private void PlayerScored(int player, int score, bool playerWon)
    {

        // A score of 0 gives -1, which the range checks below skip.
        int index = score - 1;

        Text textMain = scoreText.GetComponent<Text>();
        Text textMainWin = winText.GetComponent<Text>();
        
        if (playerWon && _gman.currentMission != null && _gman.currentMission.active && _gman.currentMission.completed)
        {
            textMain.text = _lman.GetString("mission_complete");
            textMain.color = new Color32(67, 167, 248, 255);
            scoreText.SetActive(true);

            if (index >= 0 && index < p1ScoreStars.Length)
            {
                p1ScoreStars[index].SetActive(true);
                p1BlancStars[index].SetActive(false);
                p1ScoreStars[index].GetComponent<Animator>().SetTrigger("Run");
            }

        }
        else if (player == 0) // Tie
        {
            textMain.text       = _lman.GetString("tie");
            textMain.color      = new Color32(115, 223, 74, 255);
            scoreText.SetActive(true);
        }
        else if (player == 1)
        {
            if (playerWon)
            {
                textMainWin.text    = _lman.GetString(blueWinsText);
                textMainWin.color   = p1Color;
                winText.SetActive(true);
            }
            else
            {
                textMain.text       = _lman.GetString(blueScoresText);
                textMain.color      = p1Color;
                scoreText.SetActive(true);
            }

            if (index >= 0 && index < p1ScoreStars.Length)
            {
                // Player-1 slots fill from index 0 upward on a host or offline, and from the end
                // downward on a pure client. For example, with 3 stars a score of 1 lights index 0
                // on the host and index 2 on the client. Player 2 uses the opposite rule, so after
                // the Awake swap each physical star row fills from the same end on both machines.
                int realIndex = (!NetworkServer.active && NetworkClient.active) ? p1BlancStars.Length - 1 - index : index;
                p1ScoreStars[realIndex].SetActive(true);
                p1BlancStars[realIndex].SetActive(false);

                p1ScoreStars[realIndex].GetComponent<Animator>().SetTrigger("Run");
            }
        }
        else if (player == 2)
        {
            GameManager gm = SingletonBase<GameManager>.Instance;
            // A failed active mission replaces red's message with "whoops", but a star is still
            // lit below.
            if (gm.currentMission != null && gm.currentMission.active && gm.currentMission.Failed())
            {
                textMain.text       = _lman.GetString("whoops");
                textMain.color      = new Color32(255, 44, 51, 255);
                scoreText.SetActive(true);
            }
            else if (playerWon)
            {
                textMainWin.text    = _lman.GetString(redWinsText);
                textMainWin.color   = p2Color;
                winText.SetActive(true);
            }
            else
            {
                textMain.text       = _lman.GetString(redScoresText);
                textMain.color      = p2Color;
                scoreText.SetActive(true);
            }

            if (index >= 0 && index < p2ScoreStars.Length)
            {
                int realIndex = (!NetworkServer.active && NetworkClient.active) ? index : p2BlancStars.Length - 1 - index;
                p2ScoreStars[realIndex].SetActive(true);
                p2BlancStars[realIndex].SetActive(false);

                p2ScoreStars[realIndex].GetComponent<Animator>().SetTrigger("Run");
            }
        }

        // Only points that do not end the game get a spinner.
        if (!playerWon)
        {
            if (_gman.matchSettings.gameMode != Utils.GameMode.Multiplayer)
            {
                Slider.BtnDelegate btnDelegate      = new Slider.BtnDelegate(_sceneScript.PlayReplay);
                Debug.LogError("Round End");
            }
            
            if (player == 1)
            {
                // Recomputes the mirrored index used when the star was lit, so the spinner lands
                // on the star that was just filled.
                int realIndex = (!NetworkServer.active && NetworkClient.active) ? p1BlancStars.Length - 1 - index : index;
                ShowSpinnerAtPosition(blueSpinner, p1ScoreStars[realIndex].transform.position);
            }
            else if (player == 2)
            {
                int realIndex = (!NetworkServer.active && NetworkClient.active) ? index : p2BlancStars.Length - 1 - index;
                ShowSpinnerAtPosition(redSpinner, p2ScoreStars[realIndex].transform.position);
            }
        }

        //Analytic Event
        if (playerWon)
        {
            // When p2AIOn is true the mode is "1p", so the event is named like "1p Classic
            // Completed". The winner is "p1" for player 1 and "p2" for any other value.
            string mode = (_gman.matchSettings.p2AIOn ? "1p" : "2p") + " Classic";
            string winner = player == 1 ? "p1" : "p2";
            AnalyticsController.Event(mode + " Completed", new string[] { "Game" }, new System.Collections.Generic.Dictionary<string, string>() { { "winner", winner } });
        }

    }

    void ShowSpinnerAtPosition(GameObject spinner, Vector3 position)
    {
        spinner.transform.position = position;
        spinner.SetActive(true);
    }
    
    /// <summary>
    /// Works on the arrays as they are after the Awake swap. All four are covered either way, so
    /// the result does not depend on the swap.
    /// </summary>
    private void ResetScores()
    {       
        foreach (GameObject scoreStar in p1ScoreStars)
        {
            scoreStar.SetActive(false);
        }

        foreach (GameObject scoreStar in p2ScoreStars)
        {
            scoreStar.SetActive(false);
        }

        foreach (GameObject starBlank in p1BlancStars)
        {
            starBlank.SetActive(true);
        }

        foreach (GameObject starBlank in p2BlancStars)
        {
            starBlank.SetActive(true);
        }
    }
}
