using UnityEngine;

public class HelmetBehavior : MonoBehaviour {

    public bool addJointAutomatically = true;
    public Vector2 jointPosition;
    public int helmetID;

    private CarBehavior _car;
    private BaseScene _scene;

    void Awake() {
        _car = GetComponentInParent<CarBehavior>();
        _scene = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
    }

    // Only a part of another living car or the sudden-death hazard smashes the helmet; helmets bumping each other do not.
    void OnCollisionEnter2D(Collision2D collision) {
        GameObject other = collision.gameObject;
        if (_car.alive && other == _scene.mapScript.suddenDeath) {
            _scene.HelmetHit(this);
            return;
        }
        CarBehavior otherCar = other.GetComponentInParent<CarBehavior>();
        if (otherCar == null || otherCar == _car || !otherCar.alive || !_car.alive || other.CompareTag("Helmet")) {
            return;
        }
        _scene.HelmetHit(this);
    }
}
