// Part of the engine stand-in (Unity is not rebuilt): what OnCollision* handlers receive. Nothing
// simulates collisions; a host or test may build one and send it.
namespace UnityEngine
{
    public class Collision
    {
        private readonly Collider _collider;

        public Collision()
        {
        }

        public Collision(Collider other)
        {
            _collider = other;
        }

        public Collider collider
        {
            get { return _collider; }
        }

        public GameObject gameObject
        {
            get { return _collider == null ? null : _collider.gameObject; }
        }

        public Transform transform
        {
            get { return _collider == null ? null : _collider.transform; }
        }

        public Rigidbody rigidbody
        {
            get { return _collider == null ? null : _collider.attachedRigidbody; }
        }

        public Vector3 relativeVelocity { get; set; }
    }
}
