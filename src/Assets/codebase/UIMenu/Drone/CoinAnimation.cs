/*
 * Holds the on/off state of a coin image's shake and puts the image back at its resting local
 * position when the shake ends. Awake records that resting position. SetShaking(false) and
 * StopShaking both snap the image back to it. StartShaking sets the flag and schedules StopShaking
 * after shakeTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinAnimation : MonoBehaviour 
{
  public float shakeSpeed = 10f;
  public float jumpSize = 50f;
  public float shakeTime = 2.5f;
  public bool isAnimating = true;
  public AnimationCurve scaleEasing;

  private RectTransform _transform;
  private Image _image;
  private Vector2 _origSize;
  private Vector3 _defaultPosition;
  private Vector3 _animationPosition;

  public CoinAnimation()
  {

  }

  void Awake()
  {
    _transform = GetComponent<RectTransform>();
    _defaultPosition = _transform.localPosition;
    _image = GetComponent<Image>();
    _origSize = _transform.rect.size;
  }

  public void SetShaking(bool toggle)
  {
    isAnimating = toggle;
    if (!isAnimating)
    {
      _transform.localPosition = _defaultPosition;
    }
  }

  public void StartShaking()
  {
    isAnimating = true;
    // Invoke finds the method by its name string, so renaming StopShaking silently breaks this
    // timer.
    Invoke("StopShaking", shakeTime);
  }

  public void StopShaking()
  {
    isAnimating = false;
    _transform.localPosition = _defaultPosition;
  }
}
