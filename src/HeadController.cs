using System;
using UnityEngine;

/// <summary>
/// Turns an animal's head bone toward what it looks at: the camera by default, or a target
/// (a dragged object, a TV screen, a card). Serialized inline in its owner and driven by it: Init
/// once, then LateUpdate every frame, after the animator has posed the head. The turn is kept
/// within maxYaw/maxPitch of the head's rest pose and eased at turnSpeed. While the rotation is
/// free (an animation such as a head shake moves the head) or the controller is disabled, the head
/// is left to the animation.
/// </summary>
[Serializable]
public class HeadController
{
    [SerializeField]
    private Transform head;

    [SerializeField]
    private float maxYaw = 60f;

    [SerializeField]
    private float maxPitch = 30f;

    [SerializeField]
    private float turnSpeed = 6f;

    private Camera _camera;
    private Transform _target;
    private bool _enabled;
    private bool _headRotationFree;
    private Quaternion _restLocalRotation;
    private Vector3 _restLocalEuler;

    public bool Initialized { get; private set; }

    public void Init(bool enabled, Camera camera)
    {
        _enabled = enabled;
        _camera = camera;
        _headRotationFree = false;
        if (head != null && !Initialized)
        {
            _restLocalRotation = head.localRotation;
            _restLocalEuler = _restLocalRotation.eulerAngles;
        }
        Initialized = true;
        FollowCamera();
    }

    /// <summary>
    /// Stops following anything and puts the head back in its rest pose; Init must run again
    /// before the head follows anything.
    /// </summary>
    public void Reset()
    {
        if (Initialized && head != null)
        {
            head.localRotation = _restLocalRotation;
        }
        _target = null;
        _headRotationFree = false;
        Initialized = false;
    }

    public void SetEnabled(bool enabled)
    {
        _enabled = enabled;
    }

    public void SetHeadRotationFree(bool free)
    {
        _headRotationFree = free;
    }

    public void FollowCamera()
    {
        _target = _camera != null ? _camera.transform : null;
    }

    public void FollowTarget(Transform target)
    {
        _target = target;
    }

    public void LateUpdate()
    {
        if (!Initialized || head == null || _headRotationFree || !_enabled)
        {
            return;
        }

        Vector3 desiredEuler = _restLocalEuler;
        // A destroyed target counts as none: the head eases back to its rest pose.
        if (_target)
        {
            Vector3 direction = head.parent != null
                ? head.parent.InverseTransformPoint(_target.position) - head.localPosition
                : _target.position - head.position;

            float horizontal = Mathf.Sqrt(direction.x * direction.x + direction.z * direction.z);
            if (horizontal > 0.0001f || Mathf.Abs(direction.y) > 0.0001f)
            {
                float yaw = (float)(Math.Atan2(direction.x, direction.z) * 180.0 / Math.PI);
                float pitch = (float)(-Math.Atan2(direction.y, horizontal) * 180.0 / Math.PI);
                yaw = Mathf.Clamp(Mathf.DeltaAngle(_restLocalEuler.y, yaw), -maxYaw, maxYaw);
                pitch = Mathf.Clamp(Mathf.DeltaAngle(_restLocalEuler.x, pitch), -maxPitch, maxPitch);
                desiredEuler = new Vector3(_restLocalEuler.x + pitch, _restLocalEuler.y + yaw, _restLocalEuler.z);
            }
        }

        Quaternion desired = Quaternion.Euler(desiredEuler);
        head.localRotation = Quaternion.Lerp(head.localRotation, desired, Mathf.Clamp01(turnSpeed * Time.deltaTime));
    }
}
