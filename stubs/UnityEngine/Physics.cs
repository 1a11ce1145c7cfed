// Stand-in of the Unity engine: physics components. Nothing is simulated: bodies hold their values,
// AddForce changes velocity, and contacts are reported by the host through Engine.
namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;
        public float gravityScale = 1;
        public float angularDrag = 0.05f;
        public bool freezeRotation;

        public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }

        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, value); }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            // Velocity changes at once, scaled by fixedDeltaTime for Force, whereas Unity applies
            // the force during the next physics step.
            velocity = velocity + force / mass * (mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime);
        }
    }

    public class PhysicsMaterial2D : Object { }

    public class Collider2D : Behaviour
    {
        public PhysicsMaterial2D sharedMaterial;
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D { }

    public class CircleCollider2D : Collider2D { }

    public class PolygonCollider2D : Collider2D { }

    public class Collision2D
    {
        public Collision2D(GameObject other, Vector2 relativeVelocity) { gameObject = other; this.relativeVelocity = relativeVelocity; }
        public GameObject gameObject { get; }
        public Vector2 relativeVelocity { get; }
    }

    public class HingeJoint : Component { }

    public class HingeJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }
}
