/*
 * Wiggles a RectTransform around its starting local position and rotation. X and y each ease
 * toward a new random target inside a rectSize square every movementTime seconds. Z rotation
 * swings between start - maxRotation and start + maxRotation over rotationTime. Both are shaped by
 * curve. Reset takes the current pose as the centre, so call it again after moving the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConstantWiggleMovement : MonoBehaviour {
	
	public float rectSize = 10.0f;
	public float maxRotation = 3.0f;
	
	public float movementTime = 3.0f;
	public float rotationTime = 3.5f;
	
	public AnimationCurve curve;
	
	private float _startRotation;
	private Vector2 _startPosition;
	
	private float _timer1;
	private float _timer2;
	
	private float _rotationTimer;
	
	private float _move1Target;
	private float _move2Target;
	
	private float _previous1Target;
	private float _previous2Target;

	private RectTransform _rt;
	

	
	// Use this for initialization
	void Start () {
		Reset ();
	
	}
	
	public void Reset () {
		_timer1 = 0;
		// The y and rotation timers start half a period ahead, so x and y pick new targets at
		// different moments.
		_timer2 = movementTime / 2;
		_rotationTimer = rotationTime / 2;
		_rt = GetComponent<RectTransform> ();
		_startRotation = _rt.localEulerAngles.z;
		_startPosition = _rt.localPosition;
		NewMovementTarget (1);
		NewMovementTarget (2);
		// Overrides the previous targets set by NewMovementTarget so the first moves start from
		// the start position.
		_previous1Target = _startPosition.x;
		_previous2Target = _startPosition.y;
	}
	
	void Update () {
		float deltaTime = Time.deltaTime;
		_timer1 += deltaTime;
		_timer2 += deltaTime;
		
		_rotationTimer += deltaTime;

		if(_timer1 > movementTime) {
			_timer1 -= movementTime;
			NewMovementTarget(1);
		}
		
		if(_timer2 > movementTime) {
			_timer2 -= movementTime;
			NewMovementTarget(2);
		}
		
		float newMove1 = _previous1Target + (_move1Target - _previous1Target) * curve.Evaluate(_timer1 / movementTime);
		float newMove2 = _previous2Target + (_move2Target - _previous2Target) * curve.Evaluate(_timer2 / movementTime);

		_rt.localPosition = new Vector2(newMove1, newMove2);
		
		// PingPong runs 0 to 1 to 0 over two rotationTime periods. For example, with maxRotation 3
		// a curve value of 0.5 gives the start angle, and 0 gives start - 3.
		_rt.localEulerAngles = new Vector3 (0, 0, _startRotation - maxRotation + maxRotation * 2 * curve.Evaluate (Mathf.PingPong(_rotationTimer / rotationTime, 1)));
	}
	
	void NewMovementTarget(int axis) {
		if (axis == 1) {
			_previous1Target = _move1Target;
			// Target lies within start ± rectSize / 2. For example, rectSize 10 gives ±5.
			_move1Target = _startPosition.x - rectSize / 2 + rectSize * UnityEngine.Random.Range (0f, 1f);
		}
		
		if (axis == 2) {
			_previous2Target = _move2Target;
			_move2Target = _startPosition.y - rectSize / 2 + rectSize * UnityEngine.Random.Range (0f, 1f);
		}
	}
}
