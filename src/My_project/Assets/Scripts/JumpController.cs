/*
 * Shows the blue or red jump stream chosen by SetRedStream for showTime seconds after each
 * ShowJumpAnimation, and a new jump restarts the timer. SetRedStream must run before the first
 * ShowJumpAnimation.
 */
using UnityEngine;

public class JumpController : MonoBehaviour {

    public GameObject blueStream;
    public GameObject redStream;
    public float showTime = 0.5f;

    private GameObject _stream;
    private float _timeLeft;

    public void SetRedStream(bool red) {
        _stream = red ? redStream : blueStream;
    }

    public void ShowJumpAnimation() {
        _stream.SetActive(true);
        _timeLeft = showTime;
    }

    void Update() {
        // Zero or less means no stream is showing, so nothing is done.
        if (_timeLeft <= 0f) {
            return;
        }
        _timeLeft -= Time.deltaTime;
        if (_timeLeft <= 0f) {
            _stream.SetActive(false);
        }
    }
}
