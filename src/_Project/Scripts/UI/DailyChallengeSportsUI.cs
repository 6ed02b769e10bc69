/*
 * Displays the daily sports challenge panel. Start starts a countdown coroutine, fills the details
 * and chooses between the "waiting" and "ongoing" groups from PlayerData.waitingForNewLevel. While
 * the player waits, UpdateTimeField ticks once per second and shows the time left until
 * PlayerData.newSportsChallengeTime. When that time passes, SetTimerLabel asks GameManager to
 * update the sports challenge, reopens the details and marks the current box. The runningTimer
 * flag is shared between the coroutine and showDetailObjects so the latter does not start a second
 * countdown. The box methods swap sprites and child images, and SetCompleted also updates
 * statistics, achievements and the save.
 */
using System.Collections;
using System;

using UnityEngine;
using UnityEngine.UI;

public class DailyChallengeSportsUI : MonoBehaviour
{
    public GameObject   currentBox;
    public GameObject   nextBox;
    
    public Image        CoinIcon;
    public Image        UpgradeIcon;

    public GameObject   challengeDetails;
    public GameObject   challengeDetailsOnGoing;
    public GameObject   challengeDetialsWaiting;
    public GameObject   challengeDetailsTitle;
    public GameObject   challengeDetailsTime;
    public GameObject   challengeDetailsReward;
    public GameObject   challengeDetailsStatus;
    public GameObject   challengeDetailsTimeText;

    public GameObject   tempBoxes;

    public Sprite       completedSprite;
    public Sprite       currentSprite;
    public Sprite       lockedSprite;
    public Sprite       padlockSprite;
   
    /// <summary>
    /// Becomes true only at the end of Start. Until then OnClickShowChallengeDetails shows the
    /// panel without refreshing its details.
    /// </summary>
    private bool        isEnabled = false;
    private Vector2     origPos;

    /// <summary>
    /// Set true when UpdateTimeField begins and false when its loop exits. OnDisable and OnDestroy
    /// also clear it, so a later showDetailObjects call can start a fresh countdown.
    /// </summary>
    private bool runningTimer;

    /// <summary>
    /// Empty, so each countdown first clears the time label.
    /// </summary>
    private string initialTimeText = string.Empty;

    private void Start ()
    {
        origPos = currentBox.transform.parent.GetComponent<RectTransform>().anchoredPosition;

        UpdateColors();
        StartCoroutine(UpdateTimeField());
        UpdateChallengeDetails();
        showDetailObjects(SingletonBase<GameManager>.Instance.PlayerData.waitingForNewLevel);

        UpdateBoxes();
        isEnabled = true;
    }

    void OnDisable()
    {
        runningTimer = false;
    }

    void OnDestroy()
    {
        runningTimer = false;
    }

    public void UpdateBoxes()
    {
    }

    public void UpdateColors()
    {
     
    }

    public void OnClickShowChallengeDetails()
    {
        if (isEnabled)
        {
            UpdateChallengeDetails();
        }

        challengeDetails.SetActive(true);
        showDetailObjects(SingletonBase<GameManager>.Instance.PlayerData.waitingForNewLevel);
    }

    public void showDetailObjects(bool waitingForNewLevel)
    {
        if (waitingForNewLevel)
        {
            challengeDetialsWaiting.SetActive(true);
            challengeDetailsOnGoing.SetActive(false);
            // A coroutine's first step runs inside StartCoroutine, so runningTimer is already true
            // when the call returns, and calling this again while waiting does not start another
            // loop here.
            if (!runningTimer)
            {
                StartCoroutine(UpdateTimeField());
            }
        }
        else
        {
            challengeDetialsWaiting.SetActive(false);
            challengeDetailsOnGoing.SetActive(true);
        }
    }

    public void UpdateChallengeDetails()
    {

        if (!SingletonBase<GameManager>.Instance.PlayerData.waitingForNewLevel)
        {
            
            // Reads only the first end condition and the first reward, so the challenge is
            // expected to have at least one of each.
            challengeDetailsTitle.GetComponent<LocalizedLabel>().SetKey(SingletonBase<GameManager>.Instance.PlayerData.dailySportsChallenge.descriptionKey,
                                                                 SingletonBase<GameManager>.Instance.PlayerData.dailySportsChallenge.descriptionReplaceStrings);

            // Progress is shown as amount complete over amount required, for example "2/5".
            challengeDetailsStatus.GetComponent<Text>().text = SingletonBase<GameManager>.Instance.PlayerData.dailySportsChallenge.endConditions[0].amountComplete.ToString() + "/" + SingletonBase<GameManager>.Instance.PlayerData.dailySportsChallenge.endConditions[0].amountRequired.ToString();

            CoinIcon.enabled = true;

            UpgradeIcon.GetComponent<UpgradeImageSelector>().SetImage(SingletonBase<GameManager>.Instance.PlayerData.dailySportsChallenge.rewards[0].characterId);

        }
        else
        {
            StartCoroutine(UpdateTimeField());
        }
        
    }

    public void SetCompleted()
    {
        nextBox.GetComponent<Image>().sprite = lockedSprite;
        currentBox.GetComponent<Image>().sprite = completedSprite;

        currentBox.transform.GetChild(0).GetComponent<Image>().enabled = false;
        GetComponent<Animator>().ResetTrigger("Completed");
        currentBox.transform.GetChild(1).GetComponent<Image>().enabled = false;

        // Each call adds one completed challenge, passes the new total to the CompleteMissions
        // achievement and saves the game.
        SingletonBase<GameManager>.Instance.PlayerData.statistics.dailySportsChallengesCompleted++;
        SingletonBase<GameManager>.Instance.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.CompleteMissions, SingletonBase<GameManager>.Instance.PlayerData.statistics.dailySportsChallengesCompleted);
        SingletonBase<GameManager>.Instance.SaveGame();
    }

    public void SetCurrent()
    {
        currentBox.GetComponent<Image>().sprite = currentSprite;
        currentBox.transform.GetChild(0).GetComponent<Image>().enabled = true;    
    }

    public void SetLocked()
    {
        currentBox.GetComponent<Image>().sprite = lockedSprite;
        currentBox.transform.GetChild(0).GetComponent<Image>().enabled = false;
    }

    public void Swap()
    { 
        SetLocked();
        nextBox.GetComponent<Image>().sprite = padlockSprite;

        // The parent's third child image serves as the marker. If it is already visible, the
        // parent's second child and the current box's second child are shown as well. Otherwise
        // only the third child is shown.
        if (currentBox.transform.parent.GetChild(2).GetComponent<Image>().enabled)
        {
            currentBox.transform.parent.GetChild(1).GetComponent<Image>().enabled = true;
            currentBox.transform.GetChild(1).GetComponent<Image>().enabled = true; 
        }
        else
        {
            currentBox.transform.parent.GetChild(2).GetComponent<Image>().enabled = true;  
        }
    }

    IEnumerator UpdateTimeField()
    {
        challengeDetailsTimeText.GetComponent<Text>().text = initialTimeText;

        runningTimer = true;

        // The loop continues while waitingForNewLevel is true and ignores SetTimerLabel's result.
        // WaitForSeconds uses scaled time, so the countdown stalls while Time.timeScale is zero.
        while(SingletonBase<GameManager>.Instance.PlayerData.waitingForNewLevel)
        {
            SetTimerLabel();
            {
                yield return new WaitForSeconds(1);
            }
        }
        runningTimer = false;
    }

    bool SetTimerLabel()
    {
        DateTime startTime = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
        // The new challenge time has passed. GameManager is asked to update the sports challenge
        // (passing false), the details are refreshed, and the box is shown as current.
        if (DateTime.Compare(SingletonBase<GameManager>.Instance.PlayerData.newSportsChallengeTime, startTime) < 0)
        {
            GameManager gm = SingletonBase<GameManager>.Instance;
            gm.UpdateDailySportsChallenge(false);
            OnClickShowChallengeDetails();
            SetCurrent();
            return true;
        }

        if (SingletonBase<GameManager>.Instance.PlayerData.waitingForNewLevel)
        {
            DateTime endTime = SingletonBase<GameManager>.Instance.PlayerData.newSportsChallengeTime;

            TimeSpan timeLeft = endTime - startTime;
            // The ticks are formatted as a DateTime, so 1h 2m 3s shows "01:02:03", and spans of 24
            // hours or more wrap in the HH field.
            string time = new DateTime(timeLeft.Ticks).ToString("HH:mm:ss");

            // The time goes into the LocalizedLabel as the format argument of the
            // "new_challenge_opens_in" key.
            challengeDetailsTimeText.GetComponent<LocalizedLabel>().SetKey("new_challenge_opens_in", new string[] { time });
        }

        return false;
    }
}
