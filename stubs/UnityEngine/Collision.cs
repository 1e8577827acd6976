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

        public Collider collider
        {
            get { return _collider; }
        }
    }
}
