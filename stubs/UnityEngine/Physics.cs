// Stand-in for Unity's physics components. Colliders are axis-aligned boxes (center and size;
// rotation and scale are ignored) whose overlaps the engine's step reports as trigger and collision
// messages; a CharacterController stands on the ground plane y = 0. Nothing is simulated: a
// Rigidbody only keeps what the scripts set.
using System;

namespace UnityEngine {
    public class Collider : Component {
        public bool enabled = true, isTrigger;
        public Vector3 center, size = Vector3.one;

        internal bool Overlaps(Collider o) {
            Vector3 d = transform.position + center - o.transform.position - o.center;
            return 2 * Math.Abs(d.x) < size.x + o.size.x && 2 * Math.Abs(d.y) < size.y + o.size.y && 2 * Math.Abs(d.z) < size.z + o.size.z;
        }
    }

    public class BoxCollider : Collider { }

    public class CharacterController : Collider {
        public bool isGrounded;

        public void Move(Vector3 motion) {
            Vector3 p = transform.position + motion;
            isGrounded = p.y <= 0;
            if (isGrounded) p.y = 0;
            transform.position = p;
        }
    }

    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

    public class Rigidbody : Component {
        public RigidbodyConstraints constraints;
        public bool useGravity = true, isKinematic;
        public float explosionForce;

        public void AddExplosionForce(float force, Vector3 position, float radius) => explosionForce += force;
    }

    public class Collision {
        public Collider collider;
        public GameObject gameObject;
    }

    public struct ContactPoint {
        public Vector3 normal;
    }
}
