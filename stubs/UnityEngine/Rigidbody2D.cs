// Part of the engine stand-in (Unity is not rebuilt): a 2-D rigidbody that holds its state; there is
// no simulation (forces change the velocity as one physics step would, nothing moves).
using System;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePosition = 3,
        FreezeRotation = 4
    }

    public enum RigidbodyInterpolation2D
    {
        Interpolate = 1
    }

    public enum CollisionDetectionMode2D
    {
        Continuous = 1
    }

    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1
    }

    public sealed class Rigidbody2D : Component
    {
        [SerializeField]
        private RigidbodyType2D _bodyType = RigidbodyType2D.Dynamic;
        [SerializeField]
        private float _mass = 1f;
        [SerializeField]
        private float _drag;
        [SerializeField]
        private float _angularDrag = 0.05f;
        [SerializeField]
        private float _gravityScale = 1f;
        [SerializeField]
        private RigidbodyConstraints2D _constraints;
        [SerializeField]
        private RigidbodyInterpolation2D _interpolation;
        [SerializeField]
        private CollisionDetectionMode2D _collisionDetectionMode;
        private Vector2 _velocity;
        private float _angularVelocity;

        public bool isKinematic
        {
            get { return _bodyType == RigidbodyType2D.Kinematic; }
            set { _bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public Vector2 velocity
        {
            get { return _velocity; }
            set { _velocity = value; }
        }

        public float angularVelocity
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

        public float gravityScale
        {
            get { return _gravityScale; }
            set { _gravityScale = value; }
        }

        public RigidbodyConstraints2D constraints
        {
            get { return _constraints; }
            set { _constraints = value; }
        }

        public RigidbodyInterpolation2D interpolation
        {
            get { return _interpolation; }
            set { _interpolation = value; }
        }

        public CollisionDetectionMode2D collisionDetectionMode
        {
            get { return _collisionDetectionMode; }
            set { _collisionDetectionMode = value; }
        }

        /// <summary>
        /// Adds to velocity at once, as one fixedDeltaTime step would, and only for a dynamic body;
        /// Unity applies the force during the next physics step.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (_bodyType != RigidbodyType2D.Dynamic)
                return;
            float m = _mass > 0f ? _mass : 1f;
            _velocity += mode == ForceMode2D.Impulse ? force / m : force * (Time.fixedDeltaTime / m);
        }

        /// <summary>
        /// Divides by mass, where Unity's 2-D physics divides torque by the body's rotational
        /// inertia, so the angular velocity here differs from Unity's for most shapes.
        /// </summary>
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (_bodyType != RigidbodyType2D.Dynamic)
                return;
            float m = _mass > 0f ? _mass : 1f;
            _angularVelocity += mode == ForceMode2D.Impulse ? torque / m : torque * (Time.fixedDeltaTime / m);
        }
    }
}
