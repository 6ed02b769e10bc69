// Stand-in for UnityEngine's 2D joints (Unity engine): joint settings kept as state, no simulation.
using System;

namespace UnityEngine {
    [Serializable]
    public struct JointSuspension2D {
        public float dampingRatio { get; set; }
        public float frequency { get; set; }
        public float angle { get; set; }
    }

    [Serializable]
    public struct JointAngleLimits2D {
        public float min { get; set; }
        public float max { get; set; }
    }

    public class Joint2D : Behaviour {
        public Rigidbody2D connectedBody;
    }

    public class AnchoredJoint2D : Joint2D {
        public Vector2 anchor;
        public Vector2 connectedAnchor;
    }

    public sealed class WheelJoint2D : AnchoredJoint2D {
        public JointSuspension2D suspension = new JointSuspension2D { dampingRatio = 0.7f, frequency = 2f, angle = 90f };
    }

    public sealed class HingeJoint2D : AnchoredJoint2D {
        public JointAngleLimits2D limits;
        public bool useLimits;

        /// <summary>
        /// Recomputed from the bodies' current rotations on each read; Unity fixes this angle when
        /// the joint is created.
        /// </summary>
        public float referenceAngle {
            get {
                Rigidbody2D own = GetComponent<Rigidbody2D>();
                return connectedBody != null && own != null ? connectedBody.rotation - own.rotation : 0f;
            }
        }
    }
}
