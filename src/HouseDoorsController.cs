/*
 * Swings two door pivots open or shut with DOTween rotations and tracks the door state. Only the
 * left door's tween carries the completion callback. Both tweens use the same duration, so that
 * callback marks the end of the whole animation. Each call kills any running tweens first, so a
 * new open or close replaces one already in progress.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class HouseDoorsController : MonoBehaviour
{
    [SerializeField]
    private Transform leftDoorAnchor;
    [SerializeField]
    private Transform rightDoorAnchor;
    [SerializeField]
    private float animationTime = 1.5f;

    private Tweener leftDoorTweener;
    private Tweener rightDoorTweener;

    /// <summary>
    /// Opening while the open tween runs and Opened after it; a close sets Closed both at call time
    /// and on completion.
    /// </summary>
    private HouseDoorsControllerState currentState;
    public HouseDoorsControllerState CurrentState
    {
        get { return currentState; }
    }

    public void OpenDoors(Action actionWhenFinished = null)
    {
        KillTweeners();

        // The left door turns to +90 degrees on local Y and the right door to -90, so they swing
        // apart; closing returns both to zero.
        leftDoorTweener = leftDoorAnchor.DOLocalRotate(new Vector3(0, 90, 0), animationTime, RotateMode.Fast);
        leftDoorTweener.OnComplete(() =>
        {
            OnDoorsOpenAnimationFinished(actionWhenFinished);
        });

        rightDoorTweener = rightDoorAnchor.DOLocalRotate(new Vector3(0, -90, 0), animationTime, RotateMode.Fast);

        // Set after the tweens start; the open callback later moves the state to Opened.
        currentState = HouseDoorsControllerState.Opening;

        if(HouseController.Instance != null)
        {
            HouseController.Instance.PlayOneShotForHouse("SO_UI_doorOpens");
        }
    }

    public void CloseDoors(Action actionWhenFinished = null)
    {
        KillTweeners();

        leftDoorTweener = leftDoorAnchor.DOLocalRotate(new Vector3(0, 0, 0), animationTime, RotateMode.Fast);
        leftDoorTweener.OnComplete(() =>
        {
            OnDoorsCloseAnimationFinished(actionWhenFinished);
        });

        rightDoorTweener = rightDoorAnchor.DOLocalRotate(new Vector3(0, 0, 0), animationTime, RotateMode.Fast);

        if(HouseController.Instance != null)
        {
            HouseController.Instance.PlayOneShotForHouse("SO_UI_doorCloses");
        }

        currentState = HouseDoorsControllerState.Closed;
    }

    private void OnDoorsOpenAnimationFinished(Action callback)
    {
        currentState = HouseDoorsControllerState.Opened;
        if (callback != null)
        {
            callback();
        }
    }

    private void OnDoorsCloseAnimationFinished(Action callback)
    {
        currentState = HouseDoorsControllerState.Closed;
        if (callback != null)
        {
            callback();
        }
    }

    private void KillTweeners()
    {
        if (leftDoorTweener != null)
        {
            leftDoorTweener.Kill();
        }

        if (rightDoorTweener != null)
        {
            rightDoorTweener.Kill();
        }
    }

    /// <summary>
    /// Stops the tweens so nothing keeps driving the anchors after this component is gone.
    /// </summary>
    private void OnDestroy()
    {
        KillTweeners();
    }
}
