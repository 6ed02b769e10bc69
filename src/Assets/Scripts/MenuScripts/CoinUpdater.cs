/*
 * Animates a coin Text from its shown number toward PlayerData.coins, parsing the Text's own
 * content each frame as the current value. When the target first differs, an increase starts
 * flying-coin particles and schedules counting after 0.7 s; a decrease starts counting at once.
 * While counting it shows "+diff" once and steps the number. At the target it resets its flags and
 * restores the particle position after 3 s. runGetAnimation runs a separate sequence that pauses
 * counting: _getState 1 waits, 2 flies an item to the counter, and 3 pops the item's image.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinUpdater : MonoBehaviour {


	private Text _text;
	public Text plusCoinsText;
	private int _frame;

	private bool _updating;
	
	public Utils.Currency currency;

	private bool _runningGetAnimation;
	public GameObject itemToGet;
	public GameObject itemImage;
	private float _getTimer;
	private int _getState;
	
	private float _getWaitTime = 0.2f;
	private float _getRunTime = 0.5f;
	private float _itemPopAnimationTime = 0.3f;
	private float _itemStartScale = 1;
	
	[HideInInspector]
	public int getAmount = 1;
	
	private Vector2 _getItemStartPosition;
	
	private bool _overrideAmount;
	
	public Transform _flyingCoins;
	private ParticleSystem _particles;
	private ParticleAttraction _particleAttraction;

	public Transform coinImage;
	public RectTransform bg;
	public Transform IAPButton;
	
	public float baseWidth = 50f;
	
	public float coinAmountMultiplier = 2.5f;
	
	public float coinLargeAmountLimiter = 5;
	
	private bool _hasShownPlusCoins;
	private bool _hasStarted;

	/// <summary>
	/// If coinsAwardedFromMission is nonzero, the text starts at coins minus that award so Update
	/// counts up to the real total. The award is then cleared so it is used once. This is skipped
	/// when runGetAnimation has already set the text.
	/// </summary>
	void Start () {
		
		ReScaleCoinBar ();

		if (_flyingCoins != null) {
			_particles = _flyingCoins.GetComponent<ParticleSystem>();
			_particleAttraction = _flyingCoins.GetComponent<ParticleAttraction>();
		}

		if (!_overrideAmount) {
			_text = GetComponent <Text>();

			if (currency == Utils.Currency.Coins) {
				if(SingletonBase<GameManager>.Instance.coinsAwardedFromMission != 0) {
					_text.text = (SingletonBase<GameManager>.Instance.PlayerData.coins - SingletonBase<GameManager>.Instance.coinsAwardedFromMission).ToString ();
					SingletonBase<GameManager>.Instance.coinsAwardedFromMission = 0;
				} else {
					_text.text = SingletonBase<GameManager>.Instance.PlayerData.coins.ToString ();
				}
			}
			
		} 

	}

	void Update () {
		if ( SingletonBase<GameManager>.Instance.PlayerData == null)
			return;
		
		if (_text == null) {
			return;
		}
		
		if(!_runningGetAnimation) {
			// The Text must hold a plain integer; int.Parse throws otherwise.
			int currentValue = int.Parse (_text.text);

			int targetValue = 0;

			if (currency == Utils.Currency.Coins) {
				targetValue = SingletonBase<GameManager>.Instance.PlayerData.coins;
			}

			if (targetValue != currentValue) {
				if (!_updating) {
					// _hasStarted makes the particles and the delayed start happen once per count.
					// It is cleared when the target is reached.
					if (!_hasStarted) {
						ReScaleCoinBar();
						
						_hasStarted = true;
						
						if(targetValue > currentValue) {
							Invoke( "StartUpdating" , 0.7f);
							
							if (_flyingCoins != null) {
								// Example: a gap of 20 gives 50 particles. A gap of 200 gives 500,
								// which becomes 100 + sqrt(400) * 5 = 200. A gap of 1 gives 2,
								// which the clamp raises to 5. The clamp caps at 400.
								int diff = targetValue - currentValue;
								int coinAmount = (int) (diff * coinAmountMultiplier);
								if(coinAmount > 100) {
									coinAmount = (int) (100 + Mathf.Sqrt(coinAmount - 100) * coinLargeAmountLimiter);
								}
								coinAmount = Mathf.Clamp(coinAmount, 5, 400);
								print(coinAmount);
								
								
								
								_particles.Play();
								
								ParticleSystem.EmissionModule emission = _particles.emission;
								ParticleSystem.MinMaxCurve rate = emission.rate;
								rate.constantMax = coinAmount;
								emission.rate = rate;
								
								if(SingletonBase<GameManager>.Instance.activeScene == Utils.Scenes.Menu) {
									SingletonBase<AudioManager>.Instance.FXPlayOneShot("MoneyBang", true);
								}
							}
						} else {
							StartUpdating();
						}
						

						
					}
				}
			}

			
			// Keys counting starts without the delayed start, and their target stays 0.
			if (currency == Utils.Currency.Keys) {
				if(!_updating){
					_updating = true;
				}
			}
			
			if (_updating){
				if(plusCoinsText != null && !_hasShownPlusCoins) {
					int diff = targetValue - currentValue;
					if (diff > 0) {
						
						
						if (coinImage != null) {
							coinImage.GetComponent<CoinAnimation>().StartShaking();
						}
						
						if (plusCoinsText) {
							plusCoinsText.GetComponent<ShowCoinUpdate>().Show(diff);
						}
					}
					
					_hasShownPlusCoins = true;
				}


				int coinDiff = Mathf.Abs (currentValue - targetValue);

				// Same step rule as the coin counter: max(gap / 26, 1), so it never overshoots.
				int adjustment = Mathf.Max (coinDiff / 26, 1);
			
					
				if (targetValue > currentValue) {
					_text.text = (currentValue + adjustment).ToString();
				}
				else if(targetValue < currentValue) {
					_text.text = (currentValue - adjustment).ToString();
				} else {
					_updating = false;
					_hasShownPlusCoins = false;
					_hasStarted = false;
					Invoke("RestoreParticleSystem", 3f);
				}
			}
			
			_frame++;
			
			// Pop phase: the scale rises from 1x to 1.5x at 0.15 s and falls back to 1x at 0.3 s,
			// then the state returns to 0.
			if (_getState == 3) {
				_getTimer += Time.deltaTime;
				
				if (_getTimer >= _itemPopAnimationTime) {
					_getTimer = _itemPopAnimationTime;
					_getState = 0;
				}
				
				
				float scaler = 1 + Mathf.PingPong(_getTimer, _itemPopAnimationTime * 0.5f) / (_itemPopAnimationTime * 0.5f) * 0.5f;
				
				itemImage.transform.localScale = new Vector3(scaler * _itemStartScale, scaler * _itemStartScale, 1);
			}
			
		}
		else {
			// State 1 waits _getWaitTime (1.2 s when set by runGetAnimation), then state 2 moves
			// the item for _getRunTime (0.5 s).
			if(_getState == 1) {
				_getTimer -= Time.deltaTime;
				
				if(_getTimer <= 0) {
					_getTimer = _getRunTime;
					_getState = 2;
				}
			}
			else if (_getState == 2) {
				_getTimer -= Time.deltaTime;
				
				// On arrival it hides the item, resumes counting and records the image's current
				// scale as the base for the pop.
				if(_getTimer <= 0) {
					_getState = 3;
					
					_runningGetAnimation = false;
					
					_getTimer = 0;
					
					_itemStartScale = itemImage.transform.localScale.x;
					
					
					itemToGet.SetActive(false);
				}
				
				Vector2 endPosition = GetComponent<RectTransform>().position;
				float t = 1 - (_getTimer / _getRunTime);
				
				// Cosine easing: t = 0.5 maps to 0.5, and motion is slow at both ends.
				t = 0.5f - Mathf.Cos (t * Mathf.PI) * 0.5f; 
				
				itemToGet.GetComponent<RectTransform>().position = new Vector2(Mathf.Lerp(_getItemStartPosition.x, endPosition.x, t), Mathf.Lerp(_getItemStartPosition.y, endPosition.y, t));
			}
		}

	}

	/// <summary>
	/// Same thresholds as the coin counter, with baseWidth 50. For example, below 1000 the width is
	/// 50 with offset -53.
	/// </summary>
	private void ReScaleCoinBar() {
		
		if (IAPButton == null || bg == null)
			return;

		float baseOffsetX = -baseWidth - 3;
		Vector3 offset = Vector3.zero;
		Vector2 bgSize = new Vector2(60, 15);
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

	
	private void RestoreParticleSystem() {
		if (_flyingCoins) {
			_particleAttraction.RestoreDefaultPosition();
		}
	}
	
	private void StartUpdating() {
		_updating = true;

	}

	/// <summary>
	/// Sets the text to coins - getAmount so that, once the item lands, the counter counts up by
	/// getAmount. _overrideAmount stops Start from overwriting that text if Start runs afterward.
	/// </summary>
	public void runGetAnimation(Vector2 startPosition) {
		_runningGetAnimation = true;
		_getRunTime = 0.5f;
		_getWaitTime = 1.2f;
		_getTimer = _getWaitTime;
		_getState = 1;
		itemToGet.GetComponent<RectTransform>().position = startPosition;
		_getItemStartPosition = itemToGet.GetComponent<RectTransform>().position;
		itemToGet.SetActive(true);
		
		if (_text == null) {
			_text = GetComponent <Text>();
		}
		
		if (currency == Utils.Currency.Coins) {
			_text.text = (SingletonBase<GameManager>.Instance.PlayerData.coins - getAmount).ToString();
		}

		_overrideAmount = true;
	}
}
