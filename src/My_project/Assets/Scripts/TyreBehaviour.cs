/*
 * Links one wheel to its parent car. Contact with anything that is not part of the same car is
 * reported to the car as the tyre touching or leaving the ground, and it also starts the dust
 * particles once InitTyreDust has added them.
 */
using UnityEngine;

public class TyreBehaviour : MonoBehaviour {

    public bool addWheelJointAutomatically = true;
    public WheelJoint2D wheelJoint;

    private CarBehavior _car;
    private Rigidbody2D _rigidbody;
    private ParticleSystem _dust;

    void Awake() {
        _car = GetComponentInParent<CarBehavior>();
        _rigidbody = GetComponent<Rigidbody2D>();
    }

    public void SetVelocity(float angularVelocity) {
        // The value is negated so that a positive argument spins the wheel clockwise, because
        // Unity's 2D angular velocity is positive counterclockwise.
        _rigidbody.angularVelocity = -angularVelocity;
    }

    public void InitTyreDust(GameObject dustPrefab) {
        GameObject dust = Instantiate(dustPrefab, transform.position, Quaternion.identity);
        dust.transform.parent = transform;
        _dust = dust.GetComponent<ParticleSystem>();
    }

    void OnCollisionEnter2D(Collision2D collision) {
        if (collision.gameObject.GetComponentInParent<CarBehavior>() == _car) {
            return;
        }
        _car.TyreTouchedGround(gameObject);
        if (_dust != null) {
            _dust.Play();
        }
    }

    void OnCollisionExit2D(Collision2D collision) {
        if (collision.gameObject.GetComponentInParent<CarBehavior>() == _car) {
            return;
        }
        _car.TyreLeftGround(gameObject);
    }
}
