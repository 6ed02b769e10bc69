/*
 * Shows a floating +N or -N coin change that grows and fades out. Show ignores zero, sets the text
 * and restarts the ShowCounter coroutine. The coroutine makes the text and its CircleOutline
 * opaque and scales the text from 1 toward maxSize over secondsToScaleSize seconds. Both alphas
 * start to fade once the scale passes startFadingAtSize. Reset stops the coroutine and leaves the
 * label invisible at scale 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShowCoinUpdate : MonoBehaviour 
{
    public float maxSize = 2.0f;
    public float secondsToScaleSize = 2.0f;
    public float secondsToFade = 1.0f;
    public float startFadingAtSize = 1.5f;

    private Text _text;
    private CircleOutline _circleOutline;
    private Color _color;
    private Color _outlineColor;

    public ShowCoinUpdate()
    {
    }

    void Awake()
    {
        _text = GetComponent<Text>();
        _circleOutline = GetComponent<CircleOutline>();
        _color = _text.color;
        _outlineColor = _circleOutline.effectColor;
    }

    public void Show(int amount = 0)
    {
        if (amount == 0)
        {
            return;
        }
        if (amount > 0)
        {
            _text.text = "+" + amount;
        }
        else
        {
            // Negative amounts already carry their minus sign from the integer's string form.
            _text.text = "" + amount;
        }
        
        // The coroutine is started by name so that StopCoroutine with the same name can cancel a
        // running one; every Show restarts the animation from scale 1.
        StopCoroutine("ShowCounter");
        StartCoroutine("ShowCounter");
    }

    public void Reset()
    {
        StopCoroutine("ShowCounter");
        _text.rectTransform.localScale = Vector3.one;
        _color.a = 0.0f;
        _outlineColor.a = 0.0f;
        _text.color = _color;
        _circleOutline.effectColor = _outlineColor;
    }

    private IEnumerator ShowCounter()
    {
        _color = _text.color;
        _outlineColor = _circleOutline.effectColor;
        _color.a = 1.0f;
        _outlineColor.a = 1.0f;
        _text.color = _color;
        _circleOutline.effectColor = _outlineColor;
        float size = _text.transform.localScale.x;
        Vector3 scale = Vector3.one;
        _text.rectTransform.localScale = scale;
        size = 1.0f;
        while (size < maxSize)
        {
            // Example with the defaults: the scale rises by 0.5 per second and passes 1.5 after 1
            // s. The alpha then falls by 1 per second and is near 0 when the scale reaches 2 at 2
            // s.
            size += Time.deltaTime * (1 / secondsToScaleSize);
            scale.x = scale.y = scale.z = size;
            _text.rectTransform.localScale = scale;

            if (size > startFadingAtSize)
            {
                _color = _text.color;
                _outlineColor = _circleOutline.effectColor;
                _color.a -= Time.deltaTime * (1 / secondsToFade);
                _outlineColor.a -= Time.deltaTime * (1 / secondsToFade);
                _text.color = _color;
                _circleOutline.effectColor = _outlineColor;
            }
            
            yield return null;
        }
        // These values are forced when the loop ends, so the label finishes exactly at maxSize and
        // fully transparent, whatever the frame timing.
        scale.x = scale.y = scale.z = maxSize;
        _text.rectTransform.localScale = scale;
        _color.a = 0;
        _outlineColor.a = 0;
        _text.color = _color;
        _circleOutline.effectColor = _outlineColor;
    }
}
