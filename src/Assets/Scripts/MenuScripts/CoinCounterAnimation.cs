/*
 * Shows the player's coin total in a Text and animates it toward PlayerData.coins. _state drives
 * Update. In NotStarted the shown value snaps to the real total; in CounterStarted it steps toward
 * it each frame; in ParticlesStarted it holds while the flying-coin particles play. PlayCoins sets
 * the starting value, starts the particles and schedules StartUpdating after 0.7 s, which starts
 * counting and shows the "+amount" text. ReScaleCoinBar widens the background and moves the IAP
 * button according to the total's digit count.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinCounterAnimation : MonoBehaviour {


	private Text _text;
	public Text plusCoinsText;
	/// <summary>
	/// -1 means not yet read. PlayCoins replaces it with the real total if it is still -1.
	/// </summary>
	private int _currentValue = -1;
	private int _frame;

	private int _currencyValue;
	
	private enum CounterState {
		NotStarted,
		ParticlesStarted,
		CounterStarted
	}
	
	private CounterState _state;
	
	private bool _updating;
	private bool _overrideAmount;
	private bool _hasStarted;

	
	public float baseWidth = 30f;
	
	public float coinAmountMultiplier = 1.25f;
	
	public float coinLargeAmountLimiter = 5;


	private bool _isRunning = true;
	
	public Transform _flyingCoins;
	private ParticleSystem _particles;
	private ParticleAttraction _particleAttraction;

	public Transform coinImage;
	public RectTransform bg;
	public Transform IAPButton;

	private int _amount;
	private int _amountFromplayCall;


	/// <summary>
	/// _text is fetched only in Start, so the UpdateText call here writes nothing while _text is
	/// unset.
	/// </summary>
	void Awake() {
		if (_flyingCoins != null) {
			_particles = _flyingCoins.GetComponent<ParticleSystem> ();
			_particleAttraction = _flyingCoins.GetComponent<ParticleAttraction> ();
		}

		if (_state == CounterState.NotStarted) {
			_currentValue = SingletonBase<GameManager>.Instance.PlayerData.coins;
		}

		_currencyValue = SingletonBase<GameManager>.Instance.PlayerData.coins;

		UpdateText ();
	}

	// Use this for initialization
	void Start () {	
		_text = GetComponent <Text>();
		ReScaleCoinBar ();

		if (_state == CounterState.NotStarted) {
			_currentValue = SingletonBase<GameManager>.Instance.PlayerData.coins;
		}

		_currencyValue = SingletonBase<GameManager>.Instance.PlayerData.coins;

		UpdateText ();
	}

	void UpdateText() {
		if (_text != null) {
			_text.text = _currentValue.ToString ();
		}
	}

	/// <summary>
	/// With a nonzero amount the display starts at coins - amount. For example, 500 coins and
	/// amount 120 shows 380 and counts up. With amount 0, the amount becomes the gap between the
	/// real total and the shown value. If the amount is not positive or showCoins is false,
	/// counting starts at once with no particles.
	/// </summary>
	public void PlayCoins (int amount = 0, bool showCoins = true) {
		if (_currentValue == -1) {
			_currentValue = SingletonBase<GameManager>.Instance.PlayerData.coins;
		}

		if(amount != 0) {
			_currentValue = SingletonBase<GameManager>.Instance.PlayerData.coins - amount;
		} else {
			amount = SingletonBase<GameManager>.Instance.PlayerData.coins - _currentValue;
		}
		ReScaleCoinBar ();

		UpdateText ();

		if (amount > 0 && showCoins) {
			plusCoinsText.GetComponent<ShowCoinUpdate>().Reset();


			_amount = amount;

			_amountFromplayCall = _amount;

			Invoke( "StartUpdating" , 0.7f);
			
			_state = CounterState.ParticlesStarted;
			StartCoins(amount);
		} else {
			_state = CounterState.CounterStarted;
		}
	}

	/// <summary>
	/// Step size is max(gap / 26, 1) with integer division. For example, a gap of 260 moves 10 per
	/// frame and a gap of 25 moves 1. Because the step never exceeds the gap, the count never
	/// overshoots.
	/// </summary>
	void Update () {
		_currencyValue = SingletonBase<GameManager>.Instance.PlayerData.coins;

		if(_state == CounterState.CounterStarted) {
			int coinDiff = Mathf.Abs(_currentValue - _currencyValue);
			
			int adjustment = Mathf.Max(coinDiff / 26, 1);

			if(_currencyValue > _currentValue) {
				_currentValue += adjustment;
			} else if (_currencyValue < _currentValue) {
				_currentValue -= adjustment;
			} else {
				_state = CounterState.NotStarted;
			}
			UpdateText ();

		} else if (_state == CounterState.NotStarted) {
			if (_currentValue != _currencyValue) {
				_currentValue = _currencyValue;
				ReScaleCoinBar ();

				UpdateText ();
			}
		}



	}

	/// <summary>
	/// Sizes from the real total, not the shown value. Below 1000 the width is baseWidth (30 by
	/// default) with offset -33. From 1000 it is 40 with offset -43, and each further power of ten
	/// adds 10 more, up to +40 at one million.
	/// </summary>
	private void ReScaleCoinBar() {
		
		if (IAPButton == null || bg == null)
			return;

		float baseOffsetX = -baseWidth - 3;
		Vector3 offset = Vector3.zero;
		Vector2 bgSize = new Vector2(20, 15);
		int coinAmount = SingletonBase<GameManager>.Instance.PlayerData.coins;

		if (coinAmount < 1000) 
		{
			bgSize.x = baseWidth;
			offset.x = baseOffsetX;
			
		}
		else if (coinAmount < 10000)
		{
			bgSize.x = baseWidth + 10f;
			offset.x = baseOffsetX - 10;
		}
		else if (coinAmount < 100000)
		{
			bgSize.x = baseWidth + 20f;
			offset.x = baseOffsetX - 20;
		}
		else if (coinAmount < 1000000)
		{
			bgSize.x = baseWidth + 30f;
			offset.x = baseOffsetX - 30;
		}
		else
		{
			bgSize.x = baseWidth + 40f;
			offset.x = baseOffsetX - 40;
		}
		
		bg.sizeDelta = bgSize;
		IAPButton.localPosition = offset;
	}
	
	private void StopShaking() {
		coinImage.GetComponent<CoinAnimation>().SetShaking(false);

	}
	
	/// <summary>
	/// Runs 0.7 s after PlayCoins. When PlayCoins passed an amount, the first Show is skipped and
	/// the second shows that amount, so the "+" text appears once.
	/// </summary>
	private void StartUpdating() {
		_state = CounterState.CounterStarted;

		if (_amount != 0) {
			
			if (coinImage != null) {
				coinImage.GetComponent<CoinAnimation>().StartShaking();
			}
			
			if (plusCoinsText && _amountFromplayCall == 0) {
				plusCoinsText.GetComponent<ShowCoinUpdate>().Show(_amount);
			}

			_amount = 0;
			
		}

		if (_amountFromplayCall != 0) {
			plusCoinsText.GetComponent<ShowCoinUpdate>().Show(_amountFromplayCall);
		}
		_amountFromplayCall = 0;

		plusCoinsText.color = new Color (1f, 0.9490196f, 0.7176471f);
	}

	/// <summary>
	/// Emission max is amount * coinAmountMultiplier, truncated. For example, 40 coins * 1.25 gives
	/// 50. The sound plays only in the Menu scene.
	/// </summary>
	private void StartCoins(int amount) {
		
		if (_flyingCoins != null) {
			
			if(SingletonBase<GameManager>.Instance.activeScene == Utils.Scenes.Menu) {
				SingletonBase<AudioManager>.Instance.FXPlayOneShot("MoneyBang", true);
			}
			
			int coinAmount = (int) (amount * coinAmountMultiplier);
			
			ParticleSystem.EmissionModule emission = _particles.emission;
			ParticleSystem.MinMaxCurve rate = emission.rate;
			rate.constantMax = coinAmount;
			emission.rate = rate;
			
			_particles.Play();
		}
	}
}
