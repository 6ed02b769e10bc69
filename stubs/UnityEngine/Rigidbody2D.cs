// Stand-in for UnityEngine.Rigidbody2D (Unity engine): body state only, no simulation; pose lives in the Transform.
namespace UnityEngine {
    public enum ForceMode2D {
        Force = 0
    }

    public sealed class Rigidbody2D : Component {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1f;

        float m_rotation;

        public float rotation {
            get {
                float d = ((transform.eulerAngles.z - m_rotation) % 360f + 540f) % 360f - 180f;
                m_rotation += d;
                return m_rotation;
            }
            set {
                m_rotation = value;
                transform.rotation = Quaternion.Euler(0, 0, value);
            }
        }

        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }

        public void AddForce(Vector2 force, ForceMode2D mode) {
            // Velocity changes at once here and mode is ignored; Unity applies the force in the
            // next physics step.
            velocity += force / mass * Time.fixedDeltaTime;
        }

        public void AddTorque(float torque) { angularVelocity += torque / mass * Time.fixedDeltaTime; }
    }
}
