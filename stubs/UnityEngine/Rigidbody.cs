// Part of the engine stand-in (Unity is not rebuilt): a 3-D rigidbody that holds its state; there is
// no simulation (forces change the velocity as one physics step would, nothing moves).
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    public sealed class Rigidbody : Component
    {
        [SerializeField]
        private float _mass = 1f;
        [SerializeField]
        private bool _useGravity = true;
        [SerializeField]
        private bool _isKinematic;
        private Vector3 _velocity;
        private Vector3 _angularVelocity;

        public Vector3 velocity
        {
            get { return _velocity; }
            set { _velocity = value; }
        }

        public Vector3 angularVelocity
        {
            get { return _angularVelocity; }
            set { _angularVelocity = value; }
        }

        public bool useGravity
        {
            get { return _useGravity; }
            set { _useGravity = value; }
        }

        public bool isKinematic
        {
            get { return _isKinematic; }
            set { _isKinematic = value; }
        }

        /// <summary>
        /// Changes velocity at once, as one fixedDeltaTime step would; Unity instead applies added
        /// force during the next physics step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (_isKinematic)
                return;
            float m = _mass > 0f ? _mass : 1f;
            switch (mode)
            {
                case ForceMode.Force:
                    _velocity += force * (Time.fixedDeltaTime / m);
                    break;
                case ForceMode.Acceleration:
                    _velocity += force * Time.fixedDeltaTime;
                    break;
                case ForceMode.Impulse:
                    _velocity += force / m;
                    break;
                default:
                    _velocity += force;
                    break;
            }
        }

        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            AddForce(new Vector3(x, y, z), mode);
        }

        public void ResetCenterOfMass()
        {
        }

        public void ResetInertiaTensor()
        {
        }

        /// <summary>
        /// Empty here; in Unity Sleep and WakeUp put the body to sleep or wake it.
        /// </summary>
        public void Sleep()
        {
        }

        public void WakeUp()
        {
        }
    }
}
