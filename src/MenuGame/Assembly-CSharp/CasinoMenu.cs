/*
 * Runs a slot-machine screen. A start press charges the bet, rolls a weighted prize, grants it to
 * the player data and saves, then spins three reel animators that all stop on that prize before a
 * win popup appears. Control goes from OnStartButtonClick to Lottery and GiveRandomPrize, then to
 * the RunSlots coroutine, which sets showPopUp to release the waiting ShowWinPopUpAfterDelay
 * coroutine; that coroutine then starts the timed hide. _isSlotAnimRunning, prizeItemId,
 * _cashAmount and addCoinAnimation carry state between these steps, and currentCoinAmount lets
 * Update notice a coin rise so the buttons come back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;
public class CasinoMenu : MonoBehaviour {

	private const bool DISABLE_IAP_MENU = false; 

	public Text coinsTotalText;
	public Text startButtonText;
	public GameObject tutorialPopUp;
	public GameObject winPopup;
	public Text winPopupText;
	public Image winPopupImage;
	public Sprite disabledSprite;
	public Sprite pressedDownSprite;
	public Sprite normalSprite;
    public bool DisableBackButton;
    /// <summary>
    /// Activated when a paid spin starts and deactivated when the win popup is hidden or closed.
    /// </summary>
    public GameObject ButtonDisabler;

	public Button startButton;
	
	public Animator startButtonAnim;

	public Animator slot1Anim;
	public Animator slot2Anim;
	public Animator slot3Anim;
	public Image startButtonImage;
	/// <summary>
	/// Animator bool parameter to get pressed buttondown animation.
	/// </summary>
	private int _isPressedParam;
	/// <summary>
	/// Animator bool parameter to show bet screen.
	/// </summary>
	private int _showBetScreenParam;
	/// <summary>
	/// Animator trigger parameter to run slot animation.
	/// </summary>
	private int _runSlotParam;
	/// <summary>
	/// Animator bool parameter to animate led lights.
	/// </summary>
	private int _animateLedsParam;
	/// <summary>
	/// Set by Lottery when a spin starts and cleared by RunSlots when it picks a result branch;
	/// OnStartButtonClick starts no new spin while it is set.
	/// </summary>
	private bool _isSlotAnimRunning;

	/// <summary>
	/// Coins125 and Coins250 pay 50 and 75 coins in GiveRandomPrize and use the coins50 and coins75
	/// sprites in GetThumbSprite.
	/// </summary>
	public enum Prize{Car, Level, UpgradePoint1, UpgradePoint2, UpgradePoint3, UpgradePoint10, Coins125, Coins250};
	/// <summary>
	/// Gap between starting successive reels in RunSlots; OnStartButtonDown sets 0.25 on a normal
	/// press and 0.05 on a press during a spin.
	/// </summary>
	public float slotAnimDelay = 0.25f ;
	
	private float chanceToWin;
	/// <summary>
	/// Spin cost; CheckCost compares it with the coin total and WhatIsChanceToWin uses it to pick
	/// its curve.
	/// </summary>
	private int _bet = 100;
	private float _betPitch = 1;

	public AudioSource _buttonSound;
	
	private bool _backButtonEnabled = true;
    /// <summary>
    /// Coins paid by the last coin prize, used in the coin win popup text.
    /// </summary>
    private int _cashAmount;

    /// <summary>
    /// Set by pressing the start button while it is not interactable; Update then runs reel 2 at
    /// five times speed and passes the flag to the win popup.
    /// </summary>
    private bool speedUp;

	/// <summary>
	/// Handshake flag: RunSlots sets it after reel 2 stops, and ShowWinPopUpAfterDelay waits for
	/// it, then clears it.
	/// </summary>
	private bool showPopUp;
    /// <summary>
    /// Coin amount RunSlots hands to _gman.AddCoins at the end of a spin, then zeroes.
    /// </summary>
    private int addCoinAnimation;
    /// <summary>
    /// Id of the item won; for upgrade prizes GiveRandomPrize stores a car id (array index plus
    /// one), which Lottery uses to index characterUpgradePoints.
    /// </summary>
    private int prizeItemId;

    public float DUMMY_CHANCE;
    public bool DUMMY_USE_DUMMY_CHANCE;
    public bool DUMMY_USE_DUMMY_PRIZE;
    public bool DUMMY_USE_DUMMY_CASH_PRIZE;

	/// <summary>
	/// One reel symbol: a prize type plus the id used to pick its thumbnail, which is a car id, a
	/// level id or, for upgrade points, the car id.
	/// </summary>
	public class SlotEntry
	{
		public Prize prizeType;
		public int id;
		
		public SlotEntry(Prize prizeType, int id)
		{
			this.prizeType = prizeType;
			this.id = id;
		}
	}
	
	private LocalizationManager _lman;
	private GameManager _gman;

	/// <summary>
	/// Hashes the animator parameter names once so later SetBool and SetTrigger calls use ints;
	/// _gman is cached here because Unity runs Awake before OnEnable, whose UpdateInfoScreen reads
	/// it.
	/// </summary>
	protected void Awake()
	{
		_isPressedParam = Animator.StringToHash("isPressed");
		_showBetScreenParam = Animator.StringToHash("showBetScreen");
		_runSlotParam = Animator.StringToHash("runSlot");
		_animateLedsParam = Animator.StringToHash("animate");
		_gman = GameManager.Instance;
	}

	// Use this for initialization
	protected void Start () {
		UpdateButton();
		
		_lman = LocalizationManager.Instance;
	}

	/// <summary>
	/// Refreshes the coin text and button state each time the menu is shown, and resets
	/// currentCoinAmount so the rise check in Update starts from the current total.
	/// </summary>
	protected void OnEnable()
	{
        UpdateInfoScreen();
        UpdateButton();
		
		SetCasinoButtonsInteractable(true);

		currentCoinAmount = GameManager.Instance.PlayerData.coins;
		
	}
	
	#region IAP METHODS
	public void UpdateButton()
	{
        
	}
	#endregion

	// Update is called once per frame
	public void Update()
	{
		// While reel 2 is in its spin state, the speed-up choice sets its playback speed; the
		// other reels keep their own speed.
		if(slot2Anim.GetCurrentAnimatorStateInfo(0).IsName("CasinoSlotAnimation"))
		{
			if(speedUp)
			{
				slot2Anim.speed = 5;
			}
			else
			{
				slot2Anim.speed = 1f;
			}
		}
		else
		{
			// Outside the spin state, a coin total above the tracked amount means coins were
			// gained, so the tracked amount catches up and the buttons are re-enabled.
			if(GameManager.Instance.PlayerData.coins > currentCoinAmount)
			{
				currentCoinAmount = GameManager.Instance.PlayerData.coins;
				SetCasinoButtonsInteractable(true);
			}
		}

		// The popup's script gets the speed-up choice every frame, whether or not the popup is
		// showing.
		winPopup.GetComponent<WinPopUpScript>().SpeedUp(speedUp);
	}
	
	#region BUTTON METHODS

	public void DidEnterMenu()
	{
		AnalyticsController.Event("Casino Entered", new string[]{"Menu"});
	}

	public void TransitionToPreviousScreen()
	{
		
		if(_backButtonEnabled)
		{
		}
	}
	
	public bool isStartButtonInteractable()
	{
		return startButton.IsInteractable();
	}
	/// <summary>
	/// A disabled button with at least 100 coins shows the pressed sprite (busy but affordable);
	/// below 100 coins it shows the disabled sprite.
	/// </summary>
	public void SetStartButtonInteractable(bool interactable)
	{
		startButton.interactable = interactable;
		if(interactable == false)
		{
            if (GameManager.Instance.PlayerData.coins >= 100)
            {
                startButtonImage.sprite = pressedDownSprite;
            }
            else
            {
                startButtonImage.sprite = disabledSprite;
            }
		}
		else
		{
			startButtonImage.sprite = normalSprite;
		}
	}
	
	
	
	/// <summary>
	/// A press while the button is not interactable, as it is during a spin, switches to fast mode:
	/// speedUp becomes true and the reel gap 0.05 seconds.
	/// </summary>
	public void OnStartButtonDown()
	{
		if(isStartButtonInteractable())
		{
			AudioManager.Instance.FXPlayOneShot("ButtonDown");
			startButtonAnim.SetBool(_isPressedParam, true);
            slotAnimDelay = 0.25f ;
			speedUp = false;
		}
		else
		{
			speedUp = true;
			slotAnimDelay = 0.05f ;
		}
		
	}
	
	public void OnStartButtonUp()
	{
		if(isStartButtonInteractable())
		{
			AudioManager.Instance.FXPlayOneShot("ButtonUp");
			startButtonAnim.SetBool(_isPressedParam, false);
		}
	}
	
	public void OnStartButtonClick()
	{

		// The first click ever moves gamePhase from 0 to 1 and saves.
		if(GameManager.Instance.PlayerData.gamePhase == 0)
		{
			GameManager.Instance.PlayerData.gamePhase++;
			GameManager.Instance.SaveGame();
		}

		// Buttons are disabled before the running check, so a click during a spin leaves them
		// disabled until Update sees the coins rise.
		SetCasinoButtonsInteractable(false);
		if (!_isSlotAnimRunning)
		{
			if (CheckCost())
			{
                ButtonDisabler.SetActive(true);
                AnalyticsController.Event("Slot Machine Played", new string[] { "Menu" });
                // The bet comes off both totals so currentCoinAmount stays equal to the coin
                // count; otherwise 300 coins less a 100 bet, plus a 50 coin win, gives 250 against
                // a tracked 300, and Update would not re-enable the buttons.
                SingletonBase<GameManager>.Instance.PlayerData.coins -= _bet;
				currentCoinAmount -= _bet;
				Lottery();
			}
			else
			{
				CasinoMenuPopUps(Utils.Popups.NoCoins);
			}
		}
	}

    #endregion
    #region IAP METHODS
    
    public void IapButtonOnClick()
    {
	    
    }
    #endregion


    private void UpdateInfoScreen()
	{
		coinsTotalText.text = _gman.PlayerData.coins.ToString();
	}


	/// <summary>
	/// Below 100 coins the start button is forced off whatever the argument.
	/// </summary>
	public void SetCasinoButtonsInteractable(bool isInteractable)
	{
        if (GameManager.Instance.PlayerData.coins < 100)
        {
            SetStartButtonInteractable(false);
        }
        else
        {
            SetStartButtonInteractable(isInteractable);
        }
		
	}

	public void CasinoMenuPopUps(Utils.Popups popup)
	{
		if (popup == Utils.Popups.NoCoins)
		{
		}
		else if (popup == Utils.Popups.ZeroWinChance)
		{
		}

	}
	/// <summary>
	/// Starts the popup coroutine, which shows nothing until RunSlots sets showPopUp.
	/// </summary>
	private void ShowWinPopUp(string prizeName, Sprite image, Vector2 imageScale)
    {
		StartCoroutine(ShowWinPopUpAfterDelay(1, prizeName, image, imageScale));
        DisableBackButton = false;
	}

    /// <summary>
    /// Counts closeTimer down each frame so CloseWinPopup can cut the wait short by zeroing it,
    /// then starts the 0.3 second closing step.
    /// </summary>
    private IEnumerator HideWinPopupAfterDelay(float time)
    {
        closeTimer = time;
        while (closeTimer > 0)
        {
            yield return null;
            closeTimer -= Time.deltaTime;
        }
        StartCoroutine(HideWinPopupAfterDelayNew(0.3f));
    }

    private IEnumerator HideWinPopupAfterDelayNew(float time)
    {
        // Animator state 2 plays the closing animation; the popup and the input blocker are turned
        // off once the time has passed.
        winPopup.GetComponent<Animator>().SetInteger("state", 2);
        while (time > 0)
        {
            time -= Time.deltaTime;
            yield return null;
        }
        ButtonDisabler.SetActive(false);
        winPopup.SetActive(false);
    }

	/// <summary>
	/// Waits for showPopUp and clears it at once so the next spin must set it again, then fills and
	/// opens the popup with animator state 1 and schedules the hide after 3.5 seconds.
	/// </summary>
	private IEnumerator ShowWinPopUpAfterDelay(float seconds, string prizeName, Sprite image, Vector2 imageScale)
	{
		while(!showPopUp)
		{
			yield return null;
		}
		showPopUp = false;
        Debug.Log("prize name " + prizeName);
        SingletonBase<AudioManager>.Instance.FXPlayOneShot("slot_machine_victory", true);
		winPopup.SetActive(true);
        winPopup.GetComponent<Animator>().SetInteger("state", 1);
        winPopup.GetComponent<Image>().color = new Vector4(1, 1, 1, 1);
		winPopupImage.sprite = image;
        winPopupImage.SetNativeSize();
        winPopupText.text = prizeName + "!";
        winPopupText.font = SingletonBase<LocalizationManager>.Instance.GetCurrentFontFamily();

        StartCoroutine(HideWinPopupAfterDelay(3.5f));
    }

	/// <summary>
	/// Zeroing closeTimer ends the running HideWinPopupAfterDelay loop on its next frame, so the
	/// closing step still runs after a manual close.
	/// </summary>
	public void CloseWinPopup()
	{
        ButtonDisabler.SetActive(false);
		closeTimer = 0;
		winPopup.SetActive(false);
    }

	/// <summary>
	/// Equal amounts pass, so 100 coins pay for a bet of 100.
	/// </summary>
	private bool CheckCost()
	{
		if(_bet <= _gman.PlayerData.coins)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	
	private float closeTimer;
	/// <summary>
	/// Calculates win chance based on how many unlockable items are unlocked/available
	/// </summary>
	private float WhatIsChanceToWin()
	{
        _gman = SingletonBase<GameManager>.Instance;

		// max counts the slot-machine unlockables of three item types minus the starter items of
		// each; remaining counts those still locked.
		var max = _gman.GetAllUnlockableItems(Utils.ItemType.Car, Utils.UnlockedBy.SlotMachine).Count 
			- _gman.starterCarCount
			+ _gman.GetAllUnlockableItems(Utils.ItemType.Helmet, Utils.UnlockedBy.SlotMachine).Count
			- _gman.starterHelmetCount
			+ _gman.GetAllUnlockableItems(Utils.ItemType.Level, Utils.UnlockedBy.SlotMachine).Count
			- _gman.starterLevelCount;

		var remaining = _gman.GetLockedItems(Utils.ItemType.Car, Utils.UnlockedBy.SlotMachine).Count
			+ _gman.GetLockedItems(Utils.ItemType.Helmet, Utils.UnlockedBy.SlotMachine).Count
			+ _gman.GetLockedItems(Utils.ItemType.Level, Utils.UnlockedBy.SlotMachine).Count;

		Debug.Log("players cars" + (_gman.PlayerData.openCarIds.Count - _gman.starterCarCount));
		Debug.Log("players levels" + (_gman.PlayerData.openLevelIds.Count - _gman.starterLevelCount));
		Debug.Log("total amount" + max);
		Debug.Log("locked items" + remaining);

		float chance = 1;

		// With nothing left to unlock the chance is 0.
		if(remaining <= 0)
		{
			return 0;
		}

		// Each higher bet raises the locked fraction to a smaller power with a higher floor. With
		// 10 of 40 left the fraction is 0.25, giving 0.0625 at 100, 0.125 at 200, 0.25 at 300, 0.5
		// at 400 and about 0.63 at 500; any other bet returns 1.
		switch (_bet)
		{ 
			case 100:
				chance = Mathf.Pow((float)(remaining)/max, 2);
				chance = Mathf.Clamp(chance, 0.01f, 1f);
				return chance;
				
			case 200:
				chance = Mathf.Pow((float)(remaining)/max, 1.5f);
				chance = Mathf.Clamp(chance, 0.02f, 1f);
				return chance;	
				
			case 300:
				chance = Mathf.Pow((float)(remaining)/max, 1f);
				chance = Mathf.Clamp(chance, 0.03f, 1f);
				return chance;
				
			case 400:
				chance = Mathf.Pow((float)(remaining)/max, 0.5f);
				chance = Mathf.Clamp(chance, 0.04f, 1f);
				return chance;
				
			case 500:
				chance = Mathf.Pow((float)(remaining)/max, 0.33333f);
				chance = Mathf.Clamp(chance, 0.05f, 1f);
				return chance;
				
			default: 
				return 1;
		}

	}

	/// <summary>
	/// Picks the prize from weights that sum to 80; coin prizes are paid and saved here, and
	/// Lottery grants every other type.
	/// </summary>
	private Prize GiveRandomPrize()
	{
		int carChance = 3;
		int levelChance = 12;
		int upgradePointChance1 = 35;
		int upgradePointChance2 = 15;
		int upgradePointChance3 = 5;
		int upgradePointChance10 = 2;
		int coins50Chance = 6;
		int coins75Chance = 2 ;
		
		int totalWeight = carChance + levelChance + upgradePointChance1 + upgradePointChance2
			+ upgradePointChance3 + upgradePointChance10 + coins50Chance + coins75Chance ;
		
		List<Prize> possiblePrizes = new List<Prize>();
		_cashAmount = 0;

		bool found = false;

		// A car is upgradeable when it is open (ids are index plus one) and its upgrade points
		// plus its three stat levels sum to less than its three stat maxima; a missing dictionary
		// entry counts as 0.
		List<int> upgradeableCarIds = new List<int>();

        for (int i = 0; i < StaticDataObjects.Cars.Length; i++)
        {
            var maxLevel = StaticDataObjects.Cars[i].maxDensityLevel
                                        + StaticDataObjects.Cars[i].maxHandlingLevel
                                        + StaticDataObjects.Cars[i].maxVelocityLevel;

			int accelerationUpgrade = 0;
			SingletonBase<GameManager>.Instance.PlayerData.accelerationLevels.TryGetValue(i, out accelerationUpgrade);

			int densityUpgrade = 0;
			SingletonBase<GameManager>.Instance.PlayerData.massLevels.TryGetValue(i, out densityUpgrade);

			int handlingUpgrade = 0;
			SingletonBase<GameManager>.Instance.PlayerData.handlingLevels.TryGetValue(i, out handlingUpgrade);

			int currentOverallLevel = SingletonBase<GameManager>.Instance.PlayerData.characterUpgradePoints[i] + accelerationUpgrade + densityUpgrade + handlingUpgrade;

			if(currentOverallLevel < maxLevel && SingletonBase<GameManager>.Instance.PlayerData.openCarIds.Contains(i+1))
			{
				upgradeableCarIds.Add(i+1);
			}
        }
		
		// Rolls until a branch returns; car and level rolls roll again when nothing of that kind
		// is locked, and the two coin branches always return.
		while (!found == true)
		{
			// Roll ranges: 1 to 3 car, 4 to 15 level, 16 to 50, 51 to 65, 66 to 70 and 71 to 72
			// for 1, 2, 3 and 10 upgrade points, 73 to 78 fifty coins, 79 to 80 seventy-five
			// coins.
			int prizeRoll = UnityEngine.Random.Range(1, totalWeight + 1 );

			// The first spin forces a roll of 70, the top of the three-point range; with no
			// upgradeable car it falls to the 50 coin branch. The flag is saved whatever is won.
			if(!SingletonBase<GameManager>.Instance.PlayerData.firstUpgradePointWon)
			{
				prizeRoll = carChance+levelChance+upgradePointChance1+upgradePointChance2+upgradePointChance3;
				SingletonBase<GameManager>.Instance.PlayerData.firstUpgradePointWon = true;
				SingletonBase<GameManager>.Instance.SaveGame();
			}
			else if(!SingletonBase<GameManager>.Instance.PlayerData.firstLevelWon && _gman.GetLockedItems(Utils.ItemType.Level, Utils.UnlockedBy.SlotMachine).Count > 0)
			{
				// Until the first level is won, and while a slot-machine level is still locked,
				// the roll is forced to 15, the top of the level range; Lottery then awards a
				// fixed level id and sets the flag.
				prizeRoll = carChance + levelChance;
			}

			if (prizeRoll <= carChance)
			{
				if (_gman.GetLockedItems(Utils.ItemType.Car, Utils.UnlockedBy.SlotMachine).Count > 0)
				{
					possiblePrizes.Add (Prize.Car);
					return possiblePrizes[UnityEngine.Random.Range(0, possiblePrizes.Count)];
				}									
			}
			//Level
			else if (prizeRoll <= carChance + levelChance)
			{
				if (_gman.GetLockedItems(Utils.ItemType.Level, Utils.UnlockedBy.SlotMachine).Count > 0)
				{
					possiblePrizes.Add (Prize.Level);
					return possiblePrizes[UnityEngine.Random.Range(0, possiblePrizes.Count)];
				}
			}
			//UpgardePoints
			else
			{
				// Each upgrade range needs an upgradeable car; without one, rolls 16 to 72 reach
				// the 50 coin branch, whose bound of 78 is above them.
				if(prizeRoll <= carChance + levelChance + upgradePointChance1 && upgradeableCarIds.Count > 0)
				{
					// The chosen car id stays in prizeItemId for Lottery.
					prizeItemId = upgradeableCarIds[UnityEngine.Random.Range(0, upgradeableCarIds.Count)];
					return Prize.UpgradePoint1;
				}	
				else if(prizeRoll <= carChance + levelChance + upgradePointChance1 + upgradePointChance2 && upgradeableCarIds.Count > 0)
				{
					prizeItemId = upgradeableCarIds[UnityEngine.Random.Range(0, upgradeableCarIds.Count)];
					return Prize.UpgradePoint2;
				}	
				else if(prizeRoll <= carChance + levelChance + upgradePointChance1 + upgradePointChance2 + upgradePointChance3 && upgradeableCarIds.Count > 0)
				{
					prizeItemId = upgradeableCarIds[UnityEngine.Random.Range(0, upgradeableCarIds.Count)];
					return Prize.UpgradePoint3;
				}	
				else if(prizeRoll <= carChance + levelChance + upgradePointChance1 + upgradePointChance2 + upgradePointChance3 + upgradePointChance10 && upgradeableCarIds.Count > 0)
				{
					prizeItemId = upgradeableCarIds[UnityEngine.Random.Range(0, upgradeableCarIds.Count)];

					return Prize.UpgradePoint10;
				}
				else if(prizeRoll <= carChance + levelChance + upgradePointChance1 + upgradePointChance2 + upgradePointChance3 + upgradePointChance10 + coins50Chance)
				{
					// Coins are added and saved here, before any reel moves; addCoinAnimation
					// carries the same amount to the end of RunSlots.
					SingletonBase<GameManager>.Instance.PlayerData.coins += 50;
					_cashAmount = 50;
                    GameManager.Instance.GotIncomeFromSource(_cashAmount, "casino");
                    _gman.SaveGame();
					addCoinAnimation = 50;
					return Prize.Coins125;
					
				}
				else
				{
					SingletonBase<GameManager>.Instance.PlayerData.coins += 75;
					_cashAmount = 75;
                    GameManager.Instance.GotIncomeFromSource(_cashAmount, "casino");
                    _gman.SaveGame();
					addCoinAnimation = 75;
					return Prize.Coins250;
				}	
			}
		}

		Debug.LogError("Casino prize bug!");
		return Prize.Coins125;
	}

	/// <summary>
	/// Builds an AssetManager sprite key from the prize type and id; a car id with no match in
	/// StaticDataObjects.Cars, or a type with no case, gives null.
	/// </summary>
	public static Sprite GetThumbSprite(Prize prizeType, int id)
	{
		Sprite thumbSprite = null;
		StringBuilder spriteBuilder = new StringBuilder();
		
		switch(prizeType)
		{
		    case Prize.Car:
                foreach (var car in StaticDataObjects.Cars)
                {
                    if (car.id == id)
                    {
                        spriteBuilder.Append(car.nameKey);
                        spriteBuilder.Append("_red_built");
                        thumbSprite = SingletonBase<AssetManager>.Instance.GetSprite(spriteBuilder.ToString());
                    }
                }
                break;

		    case Prize.Level:
			    spriteBuilder.Append("level");
			    spriteBuilder.Append(id);
				thumbSprite = SingletonBase<AssetManager>.Instance.GetSprite(spriteBuilder.ToString());
			    break;
			
			case Prize.UpgradePoint1:
				spriteBuilder.Append("upgradepoint1_");
				spriteBuilder.Append(id);
				thumbSprite = SingletonBase<AssetManager>.Instance.GetSprite(spriteBuilder.ToString());
				break;
				
			case Prize.UpgradePoint2:
				spriteBuilder.Append("upgradepoint2_");
				spriteBuilder.Append(id);
				thumbSprite = SingletonBase<AssetManager>.Instance.GetSprite(spriteBuilder.ToString());
				break;
				
			case Prize.UpgradePoint3:
				spriteBuilder.Append("upgradepoint3_");
				spriteBuilder.Append(id);
				thumbSprite = SingletonBase<AssetManager>.Instance.GetSprite(spriteBuilder.ToString());
				break;
				
			case Prize.UpgradePoint10:
				spriteBuilder.Append("upgradepoint10_");
				spriteBuilder.Append(id);
				thumbSprite = SingletonBase<AssetManager>.Instance.GetSprite(spriteBuilder.ToString());
				break;
				
			case Prize.Coins125:
				thumbSprite = SingletonBase<AssetManager>.Instance.GetSprite("coins50");
				break;
				
			case Prize.Coins250:
				thumbSprite = SingletonBase<AssetManager>.Instance.GetSprite("coins75");
				break;
		}

		return thumbSprite;
	}

	/// <summary>
	/// Copies the set so an element can be picked by random index; the order follows the set's
	/// enumeration.
	/// </summary>
	private int[] HashSetToIntArray(HashSet<int> hashSet)
	{
		int[] intArray = new int[hashSet.Count];
		hashSet.CopyTo(intArray);
		return intArray;
	}

	void Lottery()
	{
		AnalyticsController.Event("Slot Machine Played", new string[]{"Menu"});

		_isSlotAnimRunning = true;
		UpdateInfoScreen();

		// Locked ids are copied to arrays before the prize is chosen, and the car and level
		// branches below pick from them.
		var unlockableCars = _gman.GetLockedItems(Utils.ItemType.Car, Utils.UnlockedBy.SlotMachine);
		var unlockableHelmets = _gman.GetLockedItems(Utils.ItemType.Helmet, Utils.UnlockedBy.SlotMachine);
		var unlockableTracks = _gman.GetLockedItems(Utils.ItemType.Level, Utils.UnlockedBy.SlotMachine);

		int[] unlockableCarIds = HashSetToIntArray(unlockableCars);
		int[] unlockableHelmetIds = HashSetToIntArray(unlockableHelmets);
		int[] unlockableTrackIds = HashSetToIntArray(unlockableTracks);

		
		Prize prize = GiveRandomPrize();
		Debug.Log("prize won: " + prize);
		var openCarIds = _gman.PlayerData.openCarIds;
		var openCarIdArray = new int[openCarIds.Count];
		openCarIds.CopyTo(openCarIdArray);

		switch (prize)
		{
			case Prize.Car:
				prizeItemId = unlockableCarIds[UnityEngine.Random.Range(0, unlockableCarIds.Length)];
				_gman.AddItemToPlayersCollection(Utils.ItemType.Car, prizeItemId, true);
				Debug.Log("car added with id " + prizeItemId);
				// The won id leaves the set and the array is rebuilt, so the decoy pool built
				// below leaves out the item just won.
				unlockableCars.Remove(prizeItemId);
				unlockableCarIds = HashSetToIntArray(unlockableCars);

				// Counts the unlock in statistics and passes the new total to the achievement.
				_gman.PlayerData.statistics.charactersUnlocked ++;
				_gman.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.UnlockCharacters, _gman.PlayerData.statistics.charactersUnlocked);
				_gman.SaveGame();

				break;
			
			case Prize.Level:
				// if the first ever track is won, make sure it does not repeat in the future
				if(!GameManager.Instance.PlayerData.firstLevelWon)
				{
					// A first level win uses a fixed id and sets the flag, matching the forced
					// roll in GiveRandomPrize.
					prizeItemId = 95;
					GameManager.Instance.PlayerData.firstLevelWon = true;
					GameManager.Instance.SaveGame();
				}
				else
				{
					prizeItemId = unlockableTrackIds[UnityEngine.Random.Range(0, unlockableTrackIds.Length)];
				}

				_gman.AddItemToPlayersCollection(Utils.ItemType.Level, prizeItemId, true);
				Debug.Log("level added with id " + prizeItemId);
				unlockableTracks.Remove(prizeItemId);
				unlockableTrackIds = HashSetToIntArray(unlockableTracks);
				_gman.SaveGame();
				break;
			case Prize.UpgradePoint1:
				// prizeItemId is a car id, one more than the index into characterUpgradePoints.
				_gman.PlayerData.characterUpgradePoints[prizeItemId -1] += 1;
				_gman.SaveGame();
				break;
			case Prize.UpgradePoint2:
				_gman.PlayerData.characterUpgradePoints[prizeItemId -1] += 2;
				_gman.SaveGame();
				break;
			case Prize.UpgradePoint3:
				_gman.PlayerData.characterUpgradePoints[prizeItemId -1] += 3;
				_gman.SaveGame();
				break;
			case Prize.UpgradePoint10:
				_gman.PlayerData.characterUpgradePoints[prizeItemId -1] += 10;
				_gman.SaveGame();
				break;
			// Coin prizes were already paid in GiveRandomPrize.
			default:
				
				break;
			
		}

		int unlockedPrizes = _gman.GetUnlockedItems(Utils.ItemType.Level, Utils.UnlockedBy.SlotMachine).Count - _gman.starterLevelCount
			+ _gman.GetUnlockedItems(Utils.ItemType.Helmet, Utils.UnlockedBy.SlotMachine).Count - _gman.starterHelmetCount
			+ _gman.GetUnlockedItems(Utils.ItemType.Car, Utils.UnlockedBy.SlotMachine).Count - _gman.starterCarCount;

		// Decoy pool for the reels: the still-locked cars and levels; helmets are not included.
		List<SlotEntry> lockedContent = new List<SlotEntry>();
		for (int i = 0; i < unlockableCarIds.Length; i++) {
			lockedContent.Add(new SlotEntry(Prize.Car, unlockableCarIds[i]));
		}
		for (int i = 0; i < unlockableTrackIds.Length; i++) {
			lockedContent.Add(new SlotEntry(Prize.Level, unlockableTrackIds[i]));
		}
		
		Image[] slot1Images = slot1Anim.gameObject.GetComponentsInChildren<Image>();
		Image[] slot2Images = slot2Anim.gameObject.GetComponentsInChildren<Image>();
		Image[] slot3Images = slot3Anim.gameObject.GetComponentsInChildren<Image>();
		
		SetRandomSpritesToSlot(slot1Images, lockedContent);
		SetRandomSpritesToSlot(slot2Images, lockedContent);
		SetRandomSpritesToSlot(slot3Images, lockedContent);
		
		// All three reels get the same entry, so every spin started here ends on a match.
		SlotEntry[] results = new SlotEntry[3];
		for (int i = 0; i < 3; i++) {
			results[i] = new SlotEntry(prize, prizeItemId);
		}
		AudioManager.Instance.FXPlayOneShot("slot_machine_running", true);
		StartCoroutine(RunSlots(results));
	}
	
	/// <summary>
	/// Fills reel images with decoys, skipping index 0 and the last index. Range(0, 10) above 2 (7
	/// in 10) shows a random locked item, or a Coins250 or three-point thumbnail if none remain;
	/// otherwise (3 in 10) a Coins250 or two-point thumbnail, each chosen by Range(0, 2).
	/// </summary>
	void SetRandomSpritesToSlot(Image[] images, List<SlotEntry> lockedContent) {

		var openCarIds = _gman.PlayerData.openCarIds;
		var openCarIdArray = new int[openCarIds.Count];
		openCarIds.CopyTo(openCarIdArray);

		for (int i = 1; i < images.Length - 1; i++) {
			int rand = UnityEngine.Random.Range(0, 10);
			if( rand > 2)
			{
				if (lockedContent.Count > 0)
				{
					SlotEntry random = lockedContent[UnityEngine.Random.Range(0, lockedContent.Count)];
					SetSprite(random.prizeType, random.id, images[i]);
				}
				else{
					int randCoin = UnityEngine.Random.Range(0, 2);

					if(randCoin == 0)
					{
						images[i].sprite = GetThumbSprite(Prize.Coins250, 0);
					}
					else
					{
						// Upgrade thumbnails are keyed by a random open car id.
						images[i].sprite = GetThumbSprite(Prize.UpgradePoint3, openCarIdArray[UnityEngine.Random.Range(0, GameManager.Instance.PlayerData.openCarIds.Count)]);
					}
				
					images[i].SetNativeSize();
				}
			}
			
			else
			{
				int randUp = UnityEngine.Random.Range(0, 2);
				
				if(randUp == 0)
				{
					images[i].sprite = GetThumbSprite(Prize.Coins250, 0);
				}
				else
				{
					images[i].sprite = GetThumbSprite(Prize.UpgradePoint2, openCarIdArray[UnityEngine.Random.Range(0, GameManager.Instance.PlayerData.openCarIds.Count)]);
				}
				images[i].SetNativeSize();
			}
		}
	}

	/// <summary>
	/// Sets the thumbnail for the prize and id, then resizes the image to the sprite's native size.
	/// </summary>
	void SetSprite(Prize prize, int prizeID, Image image) {
		
		if (prize == Prize.Car) {
			image.sprite = GetThumbSprite(Prize.Car, prizeID);
			image.SetNativeSize();
		}

		else if (prize == Prize.Level) {
			image.sprite = GetThumbSprite(Prize.Level, prizeID);
			image.SetNativeSize();
		}
		else if(prize == Prize.UpgradePoint1)
		{
			image.sprite = GetThumbSprite(Prize.UpgradePoint1, prizeID);
			image.SetNativeSize();
		}
		else if(prize == Prize.UpgradePoint2)
		{
			image.sprite = GetThumbSprite(Prize.UpgradePoint2, prizeID);
			image.SetNativeSize();
		}
		else if(prize == Prize.UpgradePoint3)
		{
			image.sprite = GetThumbSprite(Prize.UpgradePoint3, prizeID);
			image.SetNativeSize();
		}
		else if(prize == Prize.UpgradePoint10)
		{
			image.sprite = GetThumbSprite(Prize.UpgradePoint10, prizeID);
			image.SetNativeSize();
		}
		else if(prize == Prize.Coins125)
		{
			image.sprite = GetThumbSprite(Prize.Coins125, prizeID);
			image.SetNativeSize();
		}
		else if(prize == Prize.Coins250)
		{
			image.sprite = GetThumbSprite(Prize.Coins250, prizeID);
			image.SetNativeSize();
		}
	}

	/// <summary>
	/// Returns a localization key that RunSlots passes to _lman.GetString; only Car and Level look
	/// one up, and other types or unmatched ids keep the initial value.
	/// </summary>
	public static string GetPrizeName(Prize prizeType, int id)
	{
		string prizeName = String.Empty;
		switch(prizeType)
		{
			case Prize.Car:
				foreach(var car in StaticDataObjects.Cars)
				{
					if(car.id == id)
					{
						prizeName = car.localizationKey;
						break;
					}
				}
				break;
			
			case Prize.Level:
				foreach(var level in StaticDataObjects.Levels)
				{
					if( level.id == id)
					{
						prizeName = level.nameKey;
						break;
					}
				}
				break;
		}
		
		return prizeName;
	}

	/// <summary>
	/// Coin total the menu last accounted for; Update compares the live total against it.
	/// </summary>
	private int currentCoinAmount;

	/// <summary>
	/// Starts the three reels slotAnimDelay apart and writes each result into the reel's last child
	/// image a frame after its trigger.
	/// </summary>
	private IEnumerator RunSlots(SlotEntry[] finalRow) {
	
		GameObject slot1GO = slot1Anim.gameObject;
		
		slot1Anim.SetTrigger(_runSlotParam);
		yield return new WaitForEndOfFrame();
		
		SetSprite(finalRow[0].prizeType, finalRow[0].id, 
			slot1GO.transform.GetChild(slot1GO.transform.childCount-1).GetComponent<Image>());
		yield return new WaitForSeconds(slotAnimDelay);
		GameObject slot2GO = slot2Anim.gameObject;

		slot2Anim.SetTrigger(_runSlotParam);
		yield return new WaitForEndOfFrame();
		
		SetSprite(finalRow[1].prizeType, finalRow[1].id, 
			slot2GO.transform.GetChild(slot2GO.transform.childCount-1).GetComponent<Image>());
		yield return new WaitForSeconds(slotAnimDelay);
		
		GameObject slot3GO = slot3Anim.gameObject;
		slot3Anim.SetTrigger(_runSlotParam);
		yield return new WaitForEndOfFrame();

        SetSprite(finalRow[2].prizeType, finalRow[2].id, 
			slot3GO.transform.GetChild(slot3GO.transform.childCount-1).GetComponent<Image>());
		yield return new WaitForSeconds(slotAnimDelay);
		
		// Waits until the third reel leaves its spin state before placing the result in the first
		// child images and picking the popup.
		while(slot3Anim.GetCurrentAnimatorStateInfo(0).IsName("CasinoSlotAnimation"))
		{
			yield return new WaitForEndOfFrame();
		}


		
		SetSprite(finalRow[0].prizeType, finalRow[0].id, 
			slot1GO.transform.GetChild(0).GetComponent<Image>());
		SetSprite(finalRow[1].prizeType, finalRow[1].id, 
			slot2GO.transform.GetChild(0).GetComponent<Image>());
		SetSprite(finalRow[2].prizeType, finalRow[2].id, 
			slot3GO.transform.GetChild(0).GetComponent<Image>());
		
		//Cash
		if(
		       (finalRow[0].prizeType == Prize.Coins125
		        && finalRow[1].prizeType == Prize.Coins125
		        && finalRow[2].prizeType == Prize.Coins125)
		   	|| (finalRow[0].prizeType == Prize.Coins250
		        && finalRow[1].prizeType == Prize.Coins250
		        && finalRow[2].prizeType == Prize.Coins250)
		   )
		{
				// Coin match: the popup text comes from the x_coins format with _cashAmount.
				ShowWinPopUp(_lman.GetFormattedString("x_coins", new string[]{_cashAmount.ToString()}), 
					GetThumbSprite(finalRow[0].prizeType, finalRow[0].id), new Vector2(2, 2));
			_isSlotAnimRunning = false;
		}
		
		//UpgradePoints
		else if((finalRow[0].prizeType == Prize.UpgradePoint1
		         && finalRow[1].prizeType == Prize.UpgradePoint1
		         && finalRow[2].prizeType == Prize.UpgradePoint1)
		        || (finalRow[0].prizeType == Prize.UpgradePoint2
		            && finalRow[1].prizeType == Prize.UpgradePoint2
		            && finalRow[2].prizeType == Prize.UpgradePoint2)
		        || (finalRow[0].prizeType == Prize.UpgradePoint3
		            && finalRow[1].prizeType == Prize.UpgradePoint3
		            && finalRow[2].prizeType == Prize.UpgradePoint3)
		        || (finalRow[0].prizeType == Prize.UpgradePoint10
		            && finalRow[1].prizeType == Prize.UpgradePoint10
		            && finalRow[2].prizeType == Prize.UpgradePoint10))
			
			{
			// The amount only feeds the popup text; the points were added in Lottery.
			int upgradePointAmount = 0;
			if(finalRow[0].prizeType == Prize.UpgradePoint1)
			{
				upgradePointAmount = 1;
			}
			if(finalRow[0].prizeType == Prize.UpgradePoint2)
			{
				upgradePointAmount = 2;
			}
			if(finalRow[0].prizeType == Prize.UpgradePoint3)
			{
				upgradePointAmount = 3;
			}
			if(finalRow[0].prizeType == Prize.UpgradePoint10)
			{
				upgradePointAmount = 10;
			}
			ShowWinPopUp(_lman.GetFormattedString("x_upgrade_points", new string[] {upgradePointAmount.ToString()}), 
					GetThumbSprite(finalRow[0].prizeType, finalRow[0].id), new Vector2(2, 2));
			_isSlotAnimRunning = false;
			}
			
			//Car or Level
			else if(finalRow[0].prizeType == finalRow[1].prizeType && finalRow[0].prizeType == finalRow[2].prizeType)
			{
				// Car or level match; both branches show the localized name and thumbnail.
				if(finalRow[0].prizeType == Prize.Level)
				{
					ShowWinPopUp(_lman.GetString(GetPrizeName(finalRow[0].prizeType, finalRow[0].id)), 
						GetThumbSprite(finalRow[0].prizeType, finalRow[0].id), new Vector2(2, 2));
				}
				else{
					ShowWinPopUp(_lman.GetString(GetPrizeName(finalRow[0].prizeType, finalRow[0].id)), 
						GetThumbSprite(finalRow[0].prizeType, finalRow[0].id), new Vector2(2, 2));
				}
				_isSlotAnimRunning = false;
				
				int totalAmountOfItems = _gman.GetAllUnlockableItems(Utils.ItemType.Car, Utils.UnlockedBy.SlotMachine).Count 
				- _gman.starterCarCount
				+ _gman.GetAllUnlockableItems(Utils.ItemType.Helmet, Utils.UnlockedBy.SlotMachine).Count
				- _gman.starterHelmetCount
				+ _gman.GetAllUnlockableItems(Utils.ItemType.Level, Utils.UnlockedBy.SlotMachine).Count
				- _gman.starterLevelCount;
				int lockedItems = _gman.GetLockedItems(Utils.ItemType.Car, Utils.UnlockedBy.SlotMachine).Count
				+ _gman.GetLockedItems(Utils.ItemType.Helmet, Utils.UnlockedBy.SlotMachine).Count
				+ _gman.GetLockedItems(Utils.ItemType.Level, Utils.UnlockedBy.SlotMachine).Count;
				float unlockedPercent = 1 - lockedItems/totalAmountOfItems;
			   
                AnalyticsController.Event("Slot Machine Prize Won", new string[]{"Menu"});
			
			}
			else
			{
				_isSlotAnimRunning = false;
			}
		
		// The popup is released only after reel 2 also leaves its spin state; setting showPopUp
		// lets ShowWinPopUpAfterDelay go on.
		while(slot2Anim.GetCurrentAnimatorStateInfo(0).IsName("CasinoSlotAnimation"))
		{
			yield return new WaitForEndOfFrame();
		}
		
		showPopUp = true;
		
		UpdateInfoScreen();

		// addCoinAnimation is zeroed after use so a later spin without a coin prize does not pass
		// it again.
		if(addCoinAnimation > 0)
		{
			_gman.AddCoins(addCoinAnimation);
			addCoinAnimation = 0;
		}
	}
	
}
