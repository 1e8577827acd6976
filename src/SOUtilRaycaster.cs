using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Casts a ray straight down from a point at a fixed interval, against one layer, and reports each
/// result (hit or not, and the hit) while it is active. A bottle uses it to find the cup under it.
/// </summary>
public class SOUtilRaycaster
{
    private const float MaxDistance = 10f;

    private readonly int _layerMask;
    private readonly float _intervalDuration;
    private readonly Transform _raycastPoint;
    private readonly Action<bool, RaycastHit> _onRaycasted;
    private Task _raycastTask;

    /// <param name="layer">The layer's index (LayerMask.NameToLayer), not a mask.</param>
    public SOUtilRaycaster(int layer, float intervalDuration, Transform raycastPoint, Action<bool, RaycastHit> onRaycasted)
    {
        _layerMask = 1 << layer;
        _intervalDuration = intervalDuration;
        _raycastPoint = raycastPoint;
        _onRaycasted = onRaycasted;
    }

    public void ActivateRaycast()
    {
        DeactivateRaycast();
        _raycastTask = new Task(RaycastCoroutine(), true);
    }

    public void DeactivateRaycast()
    {
        if (_raycastTask != null)
        {
            _raycastTask.Stop();
            _raycastTask = null;
        }
    }

    private IEnumerator RaycastCoroutine()
    {
        while (_raycastPoint != null)
        {
            RaycastHit hit;
            bool raycasted = Physics.Raycast(_raycastPoint.position, Vector3.down, out hit, MaxDistance, _layerMask);
            if (_onRaycasted != null)
            {
                _onRaycasted(raycasted, hit);
            }

            yield return new WaitForSeconds(_intervalDuration);
        }
    }
}
