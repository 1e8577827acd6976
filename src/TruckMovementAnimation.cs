/*
 * Moves one truck in a straight line from its stored start pose. Init must run first to record
 * that pose. Each StartAnimation resets the truck there and reports arrival through
 * OnReachDestination.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class TruckMovementAnimation : MonoBehaviour
{
    [SerializeField] private float speed = 8;

    private Vector3 defaultPosition;
    private Quaternion defaultRotation;

    public Action OnReachDestination;

    #region PUBLIC METHODS
    public void Init()
    {
        defaultPosition = transform.position;
        defaultRotation = transform.rotation;
    }

    public void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    public void StartAnimation(float distanceToRun)
    {
        transform.position = defaultPosition;
        transform.rotation = defaultRotation;

        // The duration comes from a constant speed: 40 units at speed 8 takes 5 seconds.
        float animationTime = distanceToRun / speed;
        DoMovement(distanceToRun, animationTime);
    }
    #endregion

    #region PRIVATE METHODS
    private void DoMovement(float distanceToRun, float animationTime)
    {
        Vector3 targetPosition = transform.position + transform.forward * distanceToRun;
        transform.DOMove(targetPosition, animationTime).SetEase(Ease.Linear).OnComplete(OnDestinationReached);
    }

    void OnDestinationReached()
    {
        if(OnReachDestination != null)
        {
            OnReachDestination();
        }
    }

    #endregion

    #region UNITY METHODS
    void OnDestroy()
    {
        // Passing false kills the tweens without completing them, so the arrival callback does not
        // fire for a destroyed truck.
        transform.DOKill(false);
    }
    #endregion
}
