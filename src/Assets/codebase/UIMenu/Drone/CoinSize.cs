/*
 * Makes a coin image pulse. Each IncreaseSize call adds sizeIncreasePerCoin to a scale factor.
 * Every frame the factor shrinks at sizeDecreasePerSecond, is clamped to the range minSize to
 * maxSize, and multiplies the size captured in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinSize : MonoBehaviour
{
    public float minSize = 1.0f;
    public float maxSize = 2.0f;
    public float sizeIncreasePerCoin = 0.1f;
    public float sizeDecreasePerSecond = 1f;

    private RectTransform _transform;
    private Vector2 _origSize;
    private float _size = 1.0f;

    public CoinSize() { }

    void Start()
    {
        _transform = GetComponent<RectTransform>();
        _size = minSize;
        _origSize = _transform.rect.size;
    }

    void Update()
    {
        // Unscaled time keeps the shrink going even while the game's timeScale is reduced or zero.
        _size -= sizeDecreasePerSecond * Time.unscaledDeltaTime;
        _size = Mathf.Clamp(_size, minSize, maxSize);
        _transform.sizeDelta = _origSize * _size;
    }

    public void IncreaseSize()
    {
        _size += sizeIncreasePerCoin;
    }
}
