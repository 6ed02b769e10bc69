/*
 * Drives the daily challenge pop-up. It reads the current daily challenge from the GameManager
 * singleton, fills the title, description, prize and progress labels, and shows or hides the
 * pop-up through one Animator bool. When the challenge is met, the prize and progress are hidden
 * and the description label shows a countdown to the deadline instead. UpdateTimeField refreshes
 * that countdown each second until SetTimerLabel finds the deadline has passed, asks GameManager
 * to update the challenge and redraws. ShowCompleted is a separate path: it shows the finished
 * challenge with full progress and hides the pop-up again after 4.5 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class DailyChallengeUI : MonoBehaviour
{
    public Animator popUpAnimator;
    /// <summary>
    /// Hash of the "show" Animator parameter, so every SetBool call uses the int overload. It is
    /// set in Awake and must exist before Start or any Show method runs.
    /// </summary>
    private int _showParam;
    public Text progressText;
    public LocalizedLabel challengeTitleText;
    public LocalizedLabel challengeNameText;
    public LocalizedLabel challengeDescriptionText;
    public Text prizeText;
    public GameObject prizeImage;

    public float timeToShow = 2.0f;

    void Awake()
    {
        _showParam = Animator.StringToHash("show");
    }

    void Start()
    {
        // Start shows the pop-up without calling RefreshContent, so the labels stay as they are
        // until ShowDailyChallengePopUp or ShowPopup fills them.
        popUpAnimator.SetBool(_showParam, true);
    }

    public void ShowDailyChallengePopUp()
    {
        GameManager gManager = SingletonBase<GameManager>.Instance;
        // The challenge counts as completed once status reaches the requirement. For example 5/5
        // and 6/5 are completed, and 4/5 is not.
        bool challengeCompleted = (gManager.CurrentDailyChallenge.status >= gManager.CurrentDailyChallenge.requirement);
        RefreshContent(challengeCompleted);

        popUpAnimator.SetBool(_showParam, true);
    }

    /// <summary>
    /// Picks one of two layouts. Completed shows a countdown and hides the prize and progress.
    /// Ongoing shows the description, the coin prize and the progress.
    /// </summary>
    private void RefreshContent(bool challengeCompleted)
    {
        if (challengeCompleted)
        {
            challengeTitleText.SetKey("daily_challenge_complete");
            prizeText.gameObject.SetActive(false);
            prizeImage.SetActive(false);
            progressText.gameObject.SetActive(false);

            // SetTimerLabel returns true when the deadline has already passed, and by then it has
            // redrawn the content itself. Otherwise the countdown coroutine is restarted. Stopping
            // it by name first keeps a single countdown when RefreshContent runs repeatedly.
            // StopCoroutine with a string only stops coroutines that were started with a string,
            // so both calls use the name.
            if (!SetTimerLabel())
            {
                StopCoroutine("UpdateTimeField");
                StartCoroutine("UpdateTimeField");
            }
        }
        else
        {
            challengeTitleText.SetKey("daily_challenge");

            // The replace strings are localization keys. Each one is translated here and then
            // passed as a format argument to the description key.
            if(SingletonBase<GameManager>.Instance.CurrentDailyChallenge.descriptionReplaceStrings != null)
            {
                string[] localizedReplaceStrings = new string[SingletonBase<GameManager>.Instance.CurrentDailyChallenge.descriptionReplaceStrings.Length];
                for (int i = 0; i < SingletonBase<GameManager>.Instance.CurrentDailyChallenge.descriptionReplaceStrings.Length; ++i)
                {
                    string toLocalize = SingletonBase<GameManager>.Instance.CurrentDailyChallenge.descriptionReplaceStrings[i];
                    localizedReplaceStrings[i] = SingletonBase<LocalizationManager>.Instance.GetString(toLocalize);
                }
                challengeDescriptionText.SetKey(SingletonBase<GameManager>.Instance.CurrentDailyChallenge.descriptionKey, localizedReplaceStrings);
            }
            else
            {
                challengeDescriptionText.SetKey(SingletonBase<GameManager>.Instance.CurrentDailyChallenge.descriptionKey);
            }
            prizeText.text      = SingletonBase<GameManager>.Instance.CurrentDailyChallenge.CoinRewardAmount().ToString();
            prizeText.gameObject.SetActive(true);
            prizeImage.SetActive(true);

            // Shows the raw status over the requirement, for example "3/5".
            progressText.text = SingletonBase<GameManager>.Instance.CurrentDailyChallenge.status + "/" + SingletonBase<GameManager>.Instance.CurrentDailyChallenge.requirement;
            progressText.gameObject.SetActive(true);


        }
    }

    public void ShowCompleted()
    {
        // Unlike the completed branch of RefreshContent, this keeps the prize and progress visible
        // and shows no countdown.
        challengeTitleText.SetKey("daily_challenge_complete");

        if(SingletonBase<GameManager>.Instance.CurrentDailyChallenge.descriptionReplaceStrings != null)
        {
            // Array.ConvertAll does the same key-by-key translation as the loop in RefreshContent.
            challengeDescriptionText.SetKey(SingletonBase<GameManager>.Instance.CurrentDailyChallenge.descriptionKey, Array.ConvertAll(SingletonBase<GameManager>.Instance.CurrentDailyChallenge.descriptionReplaceStrings, SingletonBase<LocalizationManager>.Instance.GetString));
        }
        else
        {
            challengeDescriptionText.SetKey(SingletonBase<GameManager>.Instance.CurrentDailyChallenge.descriptionKey);
        }
        prizeText.text      = SingletonBase<GameManager>.Instance.CurrentDailyChallenge.CoinRewardAmount().ToString();
        prizeText.gameObject.SetActive(true);
        prizeImage.SetActive(true);

        // Progress is printed as requirement over requirement, for example "5/5", whatever the
        // stored status is.
        progressText.text = SingletonBase<GameManager>.Instance.CurrentDailyChallenge.requirement + "/" + SingletonBase<GameManager>.Instance.CurrentDailyChallenge.requirement;
        progressText.gameObject.SetActive(true);

        popUpAnimator.SetBool(_showParam, true);

        // Each call starts its own hide timer, and each timer sets show to false when it ends.
        StartCoroutine(HideMissionPopUp(4.5f));  
    }
    /// <summary>
    /// Does the same as ShowDailyChallengePopUp.
    /// </summary>
    public void ShowPopup()
    {
        GameManager gManager = SingletonBase<GameManager>.Instance;
        bool challengeCompleted = (gManager.CurrentDailyChallenge.status >= gManager.CurrentDailyChallenge.requirement);
        RefreshContent(challengeCompleted);

        popUpAnimator.SetBool(_showParam, true);
    }
    public void HidePopup()
    {
        popUpAnimator.SetBool(_showParam, false);
    }

    IEnumerator HideMissionPopUp(float delay)
    {
        // Sums unscaled delta time, so the 4.5 second delay still elapses while Time.timeScale is
        // zero.
        float timeElapsed = 0.0f;

        while (timeElapsed < delay)
        {
            timeElapsed += Time.unscaledDeltaTime;

            yield return new WaitForEndOfFrame();
        }

        popUpAnimator.SetBool(_showParam, false);
    }

    IEnumerator UpdateTimeField()
    {
        for (; ; )
        {
            // A true result means the deadline has passed and the content was already redrawn, so
            // the loop ends. Otherwise it waits one second and draws the label again.
            if (SetTimerLabel())
            {
                break;
            }
            yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(1));
        }
    }

    bool SetTimerLabel()
    {
        DateTime startTime = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();

        TimeSpan timeLeft;
        // The deadline is earlier than now, so GameManager is asked to update the challenge
        // (passing false). The view is then redrawn from the resulting status.
        if (DateTime.Compare(SingletonBase<GameManager>.Instance.CurrentDailyChallenge.deadline, startTime) < 0)
        {
            timeLeft = TimeSpan.Zero;
            GameManager gm = SingletonBase<GameManager>.Instance;
            gm.UpdateDailyChallenge(false);
            bool challengeCompleted = (gm.CurrentDailyChallenge.status >= gm.CurrentDailyChallenge.requirement);
            RefreshContent(challengeCompleted);

            return true;
        }
        else
        {
            timeLeft = SingletonBase<GameManager>.Instance.CurrentDailyChallenge.deadline - startTime;
        }

        // The remaining span is formatted by treating its ticks as a DateTime, so 2h 5m 9s becomes
        // "02:05:09". The HH field wraps at 24 hours, so 25 hours shows as "01:00:00".
        string time = new DateTime(timeLeft.Ticks).ToString("HH:mm:ss");
        string finalString = SingletonBase<LocalizationManager>.Instance.GetFormattedString("new_daily_challenge_in", new string[] { time });
        // Writes directly to the Text component on the LocalizedLabel's object, so the
        // already-formatted string is shown as it is.
        challengeDescriptionText.gameObject.GetComponent<Text>().text = finalString;
        return false;
    }
}
