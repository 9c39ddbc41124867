// Stand-in for the Unity engine's 2D physics components: a body with a velocity that Engine moves
// each fixed step, box and circle colliders sized in the object's local units, and the collision
// record handed to OnCollisionEnter2D.
namespace UnityEngine {
    public class Rigidbody2D : Component {
        /// <summary>World units per second.</summary>
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D {
        public Vector2 size = new Vector2(1, 1);
    }

    public class CircleCollider2D : Collider2D {
        public float radius = 0.5f;
    }

    public class Collision2D {
        public Collision2D(Collider2D other) { collider = other; }
        public Collider2D collider { get; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }
}
