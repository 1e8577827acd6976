// Part of the engine stand-in (Unity is not rebuilt): what OnCollision*2D handlers receive. Nothing
// simulates collisions; a host or test may build one and send it.
namespace UnityEngine
{
    public class Collision2D
    {
        private readonly Collider2D _collider;

        public Collision2D()
        {
        }

        public GameObject gameObject
        {
            get { return _collider == null ? null : _collider.gameObject; }
        }
    }
}
