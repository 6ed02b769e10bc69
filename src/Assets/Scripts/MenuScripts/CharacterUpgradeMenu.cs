/*
 * Shows and edits the mass, acceleration and handling upgrade levels of the GameManager's active
 * character, and spends that character's upgrade points. InitCharacterData loads the stored levels
 * into _mass, _acceleration and _handling and fills the labels. SetBarValues turns those levels
 * into bar widths using the StaticDataObjects.Cars entry. Update watches activeCharacter and
 * reloads when it changes, so the scroll view and the next/previous buttons only have to change
 * activeCharacter. The increase handlers bump the cached level, then IncreaseStat updates the
 * stored level, spends a point, saves and redraws. Character ids start at 1, so every lookup uses
 * activeCharacter - 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class CharacterUpgradeMenu : MenuScreenBase
{
	public GameObject popUp;

	//ENTIRE UI
	//Label
	public Text massLevel;
	public Text accelerationLevel;
	public Text handlingLevel;
	public Text points;
	//Bars
	public Image massBar;
	public Image massBgBar;
	
	public Image velocityBar;
	public Image velocityBgBar;
	
	public Image handlingBar;
	public Image handlingBgBar;

	private int _mass;
	private int _acceleration;
	private int _handling;

	/// <summary>
	/// Mirrors whether the tutorial popup is showing. WillEnterMenu sets it, and the first upgrade
	/// attempt in IncreaseStat clears it.
	/// </summary>
	private bool popUpActive;

	//CURRENT CHARACTER DATA
	private int selectedCharacterId = 0;

	public GameObject scrollViewPortrait;

	/// <summary>
	/// Refreshes the portrait scroll view after the base show so its items match the current data.
	/// </summary>
	public override void Show() {
		base.Show ();
		scrollViewPortrait.GetComponent<PortraitScrollView> ().Refresh ();
	}

	/// <summary>
	/// Reactivates the portrait scroll view and turns its touch and input handling back on each
	/// time this menu is enabled.
	/// </summary>
	protected override void OnEnable() {
		base.OnEnable ();
		scrollViewPortrait.SetActive (true);
		ScrollViewBehavior scroll = scrollViewPortrait.GetComponent<ScrollViewBehavior> ();
		scroll.touchEnabled = true;
		scroll.inputControlEnabled = true;
	}

	/// <summary>
	/// The popup shows only while gamePhase is below 2 (phase 0 or 1). IncreaseStat dismisses it
	/// and advances gamePhase, so it stops appearing once the phase reaches 2.
	/// </summary>
	public override void WillEnterMenu() {
		if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase < 2) {
			popUp.SetActive (true);
			popUpActive = true;
		} else {
			popUp.SetActive (false);
			popUpActive = false;
		}
	}

	/// <summary>
	/// objectId of the scroll item that DidEnterMenu scrolls to on entry.
	/// </summary>
	int startingCharacterId = 5;

	public override void DidEnterMenu() {
		base.DidEnterMenu ();

		AnalyticsController.Event ("Enter Mode Select", new string[1] { "Menu" });

		LocalizationManager localizationManager = SingletonBase<LocalizationManager>.Instance;

		InitCharacterData ();
		SetBarValues ();

		// Linear search for the item whose objectId equals startingCharacterId. For example, items
		// with ids 3, 5, 7 give index 1. If no item matches, the index ends equal to ItemCount and
		// is passed to GoToItem as is.
		int startingItemIndex = 0;
		for (int i = 0; i < scrollViewPortrait.GetComponent<PortraitScrollView> ().ItemCount; i++) {
			if (scrollViewPortrait.GetComponent<PortraitScrollView> ().ObjectAtIndex (i).GetComponent<CarSelectionScrollViewItem>().objectId == startingCharacterId) {
				break;
			}
			startingItemIndex += 1;
		}
		scrollViewPortrait.GetComponent<PortraitScrollView> ().GoToItem (startingItemIndex);
	}

	/// <summary>
	/// selectedCharacterId starts at 0, so the first frame reloads whenever activeCharacter is 1 or
	/// more. The next/previous handlers call only InitCharacterData, and their bars are redrawn
	/// here on the next frame.
	/// </summary>
	void Update() {
		base.Update ();
		if (selectedCharacterId != SingletonBase<GameManager>.Instance.activeCharacter) {
			selectedCharacterId = SingletonBase<GameManager>.Instance.activeCharacter;
			InitCharacterData ();
			SetBarValues ();
		}
	}

	/// <summary>
	/// InitializeStat runs first so each dictionary has an entry for this character. Later
	/// TryGetValue calls then find it, and the ++ in IncreaseStat has a key to work on. Labels read
	/// "level/max", for example "2/5".
	/// </summary>
	private void InitCharacterData() {
		GameManager manager = SingletonBase<GameManager>.Instance;

		InitializeStat (manager.PlayerData.massLevels);
		InitializeStat (manager.PlayerData.accelerationLevels);
		InitializeStat (manager.PlayerData.handlingLevels);

		manager.PlayerData.massLevels.TryGetValue (manager.activeCharacter - 1, out _mass);
		manager.PlayerData.accelerationLevels.TryGetValue (manager.activeCharacter - 1, out _acceleration);
		manager.PlayerData.handlingLevels.TryGetValue (manager.activeCharacter - 1, out _handling);

		massLevel.text = _mass + "/" + StaticDataObjects.Cars [manager.activeCharacter - 1].maxDensityLevel;
		accelerationLevel.text = _acceleration + "/" + StaticDataObjects.Cars [manager.activeCharacter - 1].maxVelocityLevel;
		handlingLevel.text = _handling + "/" + StaticDataObjects.Cars [manager.activeCharacter - 1].maxHandlingLevel;
		points.text = "" + manager.PlayerData.characterUpgradePoints[manager.activeCharacter - 1];

		Debug.Log ("Active character: " + manager.activeCharacter);
	}

	/// <summary>
	/// Background bar width is 1.6 times the stat's max level. The filled bar is that width times
	/// (value(level) - value(1)) / (value(max) - value(1)). Example: with max level 10 the
	/// background is 16 units wide. A level whose value lies halfway between those of levels 1 and
	/// 10 fills 8 units, level 1 fills 0, and level 10 fills all 16.
	/// </summary>
	private void SetBarValues() {
		GameManager manager = SingletonBase<GameManager>.Instance;

		float pixelPerIncrement = 1.6f;

		RectTransform massBarRect = massBar.GetComponent<RectTransform> ();

		float currentMassValue = StaticDataObjects.Cars [manager.activeCharacter - 1].GetCurrentDensityValue(_mass);
		float minMassValue = StaticDataObjects.Cars [manager.activeCharacter - 1].GetCurrentDensityValue(1);
		float maxMassValue = StaticDataObjects.Cars [manager.activeCharacter - 1].GetCurrentDensityValue(StaticDataObjects.Cars [manager.activeCharacter - 1].maxDensityLevel);
		float massScaleX = (currentMassValue - minMassValue) / (maxMassValue - minMassValue);

		massBarRect.sizeDelta = new Vector2 (massScaleX * pixelPerIncrement * StaticDataObjects.Cars [manager.activeCharacter - 1].maxDensityLevel, massBarRect.sizeDelta.y);

		RectTransform massBgBarRect = massBgBar.GetComponent<RectTransform> ();
		massBgBarRect.sizeDelta = new Vector2 (pixelPerIncrement * StaticDataObjects.Cars [manager.activeCharacter - 1].maxDensityLevel, massBgBarRect.sizeDelta.y);
		
		
		RectTransform velocityBarRect = velocityBar.GetComponent<RectTransform> ();

		float currentVelocityValue = StaticDataObjects.Cars [manager.activeCharacter - 1].GetCurrentVelocityValue(_acceleration);
		float minVelocityValue = StaticDataObjects.Cars [manager.activeCharacter - 1].GetCurrentVelocityValue(1);
		float maxVelocityValue = StaticDataObjects.Cars [manager.activeCharacter - 1].GetCurrentVelocityValue(StaticDataObjects.Cars [manager.activeCharacter - 1].maxVelocityLevel);
		float velocityScaleX = (currentVelocityValue - minVelocityValue) / (maxVelocityValue - minVelocityValue);
		
		velocityBarRect.sizeDelta = new Vector2 (velocityScaleX * pixelPerIncrement * StaticDataObjects.Cars [manager.activeCharacter - 1].maxVelocityLevel, velocityBarRect.sizeDelta.y);
		
		RectTransform velocityBgBarRect = velocityBgBar.GetComponent<RectTransform> ();
		velocityBgBarRect.sizeDelta = new Vector2 (pixelPerIncrement * StaticDataObjects.Cars [manager.activeCharacter - 1].maxVelocityLevel, velocityBgBarRect.sizeDelta.y);


		RectTransform handlingBarRect = handlingBar.GetComponent<RectTransform>();

		float currentAirTorqueValue = StaticDataObjects.Cars [manager.activeCharacter - 1].GetCurrentAirTorqueValue (_handling);
		float minAirTorqueValue = StaticDataObjects.Cars [manager.activeCharacter - 1].GetCurrentAirTorqueValue (1);
		float maxAirTorqueValue = StaticDataObjects.Cars [manager.activeCharacter - 1].GetCurrentAirTorqueValue(StaticDataObjects.Cars [manager.activeCharacter - 1].maxHandlingLevel);
		float handlingScaleX = (currentAirTorqueValue - minAirTorqueValue) / (maxAirTorqueValue - minAirTorqueValue);

		handlingBarRect.sizeDelta = new Vector2 (handlingScaleX * pixelPerIncrement * StaticDataObjects.Cars [manager.activeCharacter - 1].maxHandlingLevel, handlingBarRect.sizeDelta.y);

		RectTransform handlingBgBarRect = handlingBgBar.GetComponent<RectTransform> ();
		handlingBgBarRect.sizeDelta = new Vector2 (pixelPerIncrement * StaticDataObjects.Cars [manager.activeCharacter - 1].maxHandlingLevel, handlingBgBarRect.sizeDelta.y);
	}

	/// <summary>
	/// Adds a level of 0 for the active character only when no entry exists; existing levels are
	/// left untouched.
	/// </summary>
	void InitializeStat(Utils.SerializableDictionary<int,int> dict) {
		GameManager manager = SingletonBase<GameManager>.Instance;

		if (!dict.ContainsKey(manager.activeCharacter - 1)) { //Finns ej...
			dict.Add (manager.activeCharacter - 1, 0);
		}
	}

	/// <summary>
	/// The first call while the popup shows dismisses it, advances gamePhase and saves, even when
	/// no points are left. Without points it then returns. Otherwise it counts the point in
	/// statistics and reports the UseUpgradePoints achievement. It then raises the stored level,
	/// spends one point, saves, refreshes both labels and redraws the bars. It does not check
	/// maxValue; the callers do that.
	/// </summary>
	void IncreaseStat(Text label, Utils.SerializableDictionary<int,int> dict, int maxValue) {
		GameManager manager = SingletonBase<GameManager>.Instance;

		if (popUpActive) {
			popUp.SetActive (false);
			popUpActive = false;
			SingletonBase<GameManager>.Instance.PlayerData.gamePhase++;
			SingletonBase<GameManager>.Instance.SaveGame ();
		}

		if (manager.PlayerData.characterUpgradePoints [manager.activeCharacter - 1] < 1) {
			return;
		}
		SingletonBase<GameManager>.Instance.PlayerData.statistics.upgradePointsUsed++;
		SingletonBase<GameManager>.Instance.SaveGame ();
		SingletonBase<GameManager>.Instance.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.UseUpgradePoints, SingletonBase<GameManager>.Instance.PlayerData.statistics.upgradePointsUsed);

		InitializeStat (dict);
		dict[manager.activeCharacter - 1] ++;
		manager.PlayerData.characterUpgradePoints [manager.activeCharacter - 1]--;
		SingletonBase<GameManager>.Instance.SaveGame ();
		label.text = dict[manager.activeCharacter - 1] + "/" + maxValue;
		points.text = "" + manager.PlayerData.characterUpgradePoints[manager.activeCharacter - 1];

		SetBarValues ();
	}


	/// <summary>
	/// Returns at the cap using the cached _mass. The cache is raised only when a point is
	/// available, the same condition IncreaseStat checks, so cache and stored level stay in step.
	/// IncreaseStat is still called without points so the popup can be dismissed.
	/// </summary>
	public void OnClickIncreseMass() {
		GameManager manager = SingletonBase<GameManager>.Instance;

		if (_mass >= StaticDataObjects.Cars[manager.activeCharacter - 1].maxDensityLevel) {
			return;
		}

		if(manager.PlayerData.characterUpgradePoints [manager.activeCharacter - 1] > 0) {
			_mass++;
		}

		IncreaseStat (massLevel, manager.PlayerData.massLevels, StaticDataObjects.Cars[manager.activeCharacter - 1].maxDensityLevel );
	}
	/// <summary>
	/// Same flow as OnClickIncreseMass, for the acceleration level and maxVelocityLevel.
	/// </summary>
	public void OnClickIncreseAccelertion() {
		GameManager manager = SingletonBase<GameManager>.Instance;

		if (_acceleration >= StaticDataObjects.Cars[manager.activeCharacter - 1].maxVelocityLevel) {
			return;
		}
		
		if(manager.PlayerData.characterUpgradePoints [manager.activeCharacter - 1] > 0) {
			_acceleration++;
		}
		
		IncreaseStat (accelerationLevel, manager.PlayerData.accelerationLevels, StaticDataObjects.Cars[manager.activeCharacter - 1].maxVelocityLevel );

	}
	/// <summary>
	/// Same flow as OnClickIncreseMass, for the handling level and maxHandlingLevel.
	/// </summary>
	public void OnClickIncreseHandling() {
		GameManager manager = SingletonBase<GameManager>.Instance;
		
		if (_handling >= StaticDataObjects.Cars[manager.activeCharacter - 1].maxHandlingLevel) {
			return;
		}
		
		if(manager.PlayerData.characterUpgradePoints [manager.activeCharacter - 1] > 0) {
			_handling++;
		}
		
		IncreaseStat (handlingLevel, manager.PlayerData.handlingLevels, StaticDataObjects.Cars[manager.activeCharacter - 1].maxHandlingLevel );

	}

	/// <summary>
	/// Wraps past the last character back to 1. For example, with 4 characters, 4 goes to 1.
	/// </summary>
	public void OnClickNextCharacter() {
		SingletonBase<GameManager>.Instance.activeCharacter++;
		
		if (SingletonBase<GameManager>.Instance.activeCharacter > SingletonBase<GameManager>.Instance.numberOfCharacters) {
			SingletonBase<GameManager>.Instance.activeCharacter = 1;
		}
		
		InitCharacterData ();
	}
	/// <summary>
	/// Wraps below 1 to the last character. For example, with 4 characters, 1 goes to 4.
	/// </summary>
	public void OnClickPreviousCharacter() {
		SingletonBase<GameManager>.Instance.activeCharacter--;
		
		if (SingletonBase<GameManager>.Instance.activeCharacter < 1) {
			SingletonBase<GameManager>.Instance.activeCharacter = SingletonBase<GameManager>.Instance.numberOfCharacters;
		}
		
		InitCharacterData ();
		
	}

}
