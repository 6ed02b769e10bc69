/*
 * Shows the consecutive-day count and the next reward time as year-month-day with 24-hour hour and
 * minute.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardPopup : MonoBehaviour {
    public Text daysText;
    public Text nextRewardText;

    public void Init(int consecutiveDays, DateTime nextRewardTime) {
        daysText.text = consecutiveDays.ToString();
        nextRewardText.text = nextRewardTime.ToString("yyyy-MM-dd HH:mm");
    }
}
