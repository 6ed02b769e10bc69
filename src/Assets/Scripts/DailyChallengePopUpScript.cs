/*
 * Shows the daily sports challenge popup with its title and progress, and hides it after a delay
 * measured in unscaled time. Restarting the delay replaces the running hide coroutine.
 */
using System.Collections;
using Serializer;
using UnityEngine;
using UnityEngine.UI;

public class DailyChallengePopUpScript : MonoBehaviour
{
	public GameObject panel;
	public Text titleText;
	public Text progressText;
	public GameObject completedMark;
	public float showTime = 3f;

	private Animator _animator;
	/// <summary>
	/// The pending hide, kept so that a new show can cancel it.
	/// </summary>
	private Coroutine _hideRoutine;

	void Awake()
	{
		_animator = GetComponent<Animator>();
	}

	public void beginPopUp()
	{
		GameManager gameManager = SingletonBase<GameManager>.Instance;
		DailySportsChallenge challenge = gameManager.PlayerData.dailySportsChallenge;
		if (challenge == null)
		{
			// With no challenge, the popup stays as it is.
			return;
		}
		LocalizationManager lman = SingletonBase<LocalizationManager>.Instance;
		// Uses the formatted string only when replace strings exist.
		titleText.text = challenge.descriptionReplaceStrings != null
			? lman.GetFormattedString(challenge.descriptionKey, challenge.descriptionReplaceStrings)
			: lman.GetString(challenge.descriptionKey);
		// Shows the first end condition only, as complete/required, such as 3/5.
		progressText.text = challenge.endConditions[0].amountComplete + "/" + challenge.endConditions[0].amountRequired;
		completedMark.SetActive(gameManager.PlayerData.waitingForNewLevel);
		panel.SetActive(true);
		_animator.SetBool("show", true);
	}

	public void hidePopUp()
	{
		panel.SetActive(false);
		_animator.SetBool("show", false);
	}

	public void beginAndHidePopUp()
	{
		beginPopUp();
		HideAfterDelay();
	}

	public void ShowCompleted()
	{
		DailySportsChallenge challenge = SingletonBase<GameManager>.Instance.PlayerData.dailySportsChallenge;
		// Shows required over required, such as 5/5, regardless of the stored progress.
		progressText.text = challenge.endConditions[0].amountRequired + "/" + challenge.endConditions[0].amountRequired;
		completedMark.SetActive(true);
		_animator.SetTrigger("Completed");
		HideAfterDelay();
	}

	private void HideAfterDelay()
	{
		if (_hideRoutine != null)
		{
			StopCoroutine(_hideRoutine);
		}
		// Cancelling first means the popup stays up the full showTime after the latest call.
		_hideRoutine = StartCoroutine(HideAfter(showTime));
	}

	private IEnumerator HideAfter(float delay)
	{
		float time = 0f;
		while (time < delay)
		{
			// Unscaled time keeps the countdown running while the time scale is 0.
			time += Time.unscaledDeltaTime;
			yield return null;
		}
		hidePopUp();
	}
}
