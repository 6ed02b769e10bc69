/*
 * After waitTime seconds, fades the SpriteRenderer's alpha in a straight line from 1 to 0 over
 * fadeTime, then removes only this component, leaving the sprite invisible. A fadeTime of zero or
 * less drops alpha to 0 at once.
 */
using UnityEngine;

public class SpriteRendererAlphaFade : MonoBehaviour {

    public enum Mode {
        FadeOut
    }

    public float waitTime;
    public float fadeTime;
    public Mode FadeMode;

    private SpriteRenderer _renderer;
    private float _time;

    void Awake() {
        _renderer = GetComponent<SpriteRenderer>();
    }

    void Update() {
        _time += Time.deltaTime;
        if (_time < waitTime) {
            return;
        }

        // Example: waitTime 1 and fadeTime 2 give alpha 0.5 at 2 seconds.
        float alpha = fadeTime > 0f ? Mathf.Clamp01(1f - (_time - waitTime) / fadeTime) : 0f;
        Color color = _renderer.color;
        color.a = alpha;
        _renderer.color = color;

        if (alpha <= 0f) {
            Destroy(this);
        }
    }
}
