// Part of the engine stand-in (Unity is not rebuilt): what OnCollision*2D handlers receive. Nothing
// simulates collisions; a host or test may build one and send it.
namespace UnityEngine
{
    public class Collision2D
    {
        private readonly Collider2D _collider;
        private readonly Collider2D _otherCollider;

        public Collision2D()
        {
        }

        public Collision2D(Collider2D collider, Collider2D otherCollider = null)
        {
            _collider = collider;
            _otherCollider = otherCollider;
        }

        public Collider2D collider
        {
            get { return _collider; }
        }

        public Collider2D otherCollider
        {
            get { return _otherCollider; }
        }

        public GameObject gameObject
        {
            get { return _collider == null ? null : _collider.gameObject; }
        }

        public Transform transform
        {
            get { return _collider == null ? null : _collider.transform; }
        }

        public Rigidbody2D rigidbody
        {
            get { return _collider == null ? null : _collider.attachedRigidbody; }
        }

        public Vector2 relativeVelocity { get; set; }
    }
}
