// Part of the engine stand-in (Unity is not rebuilt): a 3-D rigidbody that holds its state; there is
// no simulation (forces change the velocity as one physics step would, nothing moves).
using System;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezePosition = 14,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public sealed class Rigidbody : Component
    {
        [SerializeField]
        private float _mass = 1f;
        [SerializeField]
        private float _drag;
        [SerializeField]
        private float _angularDrag = 0.05f;
        [SerializeField]
        private bool _useGravity = true;
        [SerializeField]
        private bool _isKinematic;
        [SerializeField]
        private RigidbodyConstraints _constraints;
        private Vector3 _velocity;
        private Vector3 _angularVelocity;
        private bool _sleeping;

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

        public float mass
        {
            get { return _mass; }
            set { _mass = value; }
        }

        public float drag
        {
            get { return _drag; }
            set { _drag = value; }
        }

        public float angularDrag
        {
            get { return _angularDrag; }
            set { _angularDrag = value; }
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

        public RigidbodyConstraints constraints
        {
            get { return _constraints; }
            set { _constraints = value; }
        }

        public bool detectCollisions { get; set; } = true;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (_isKinematic)
                return;
            _sleeping = false;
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

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (_isKinematic)
                return;
            _angularVelocity += mode == ForceMode.VelocityChange || mode == ForceMode.Impulse ? torque : torque * Time.fixedDeltaTime;
        }

        public void ResetCenterOfMass()
        {
        }

        public void ResetInertiaTensor()
        {
        }

        public void Sleep()
        {
            _sleeping = true;
        }

        public void WakeUp()
        {
            _sleeping = false;
        }

        public bool IsSleeping()
        {
            return _sleeping;
        }
    }
}
