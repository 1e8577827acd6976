/*
 * Animates the trash bin: it scales up and down, plays open and close clips while tracking
 * IsClosed, and flies an eaten object's model onto the eat point before destroying it. IsClosed
 * becomes true only once the close clip has finished, and OnFinishClose fires at that moment.
 */
using UnityEngine;
using System;
using DG.Tweening;
using ZenvoRix;
using UnityEngine.Serialization;

public class TrashModel : MonoBehaviour
{
    const float ScaleRatio = 1.1f;
    public bool IsClosed { get; private set; }
    [SerializeField]
    [FormerlySerializedAs("eatPoint")]
    Transform _eatPoint;
    [SerializeField]
    [FormerlySerializedAs("OpenCloseAnimation")]
    Animation _openCloseAnimation;
    public Action OnFinishClose;

    /// <summary>
    /// Parent of the most recently eaten model, restored just before that model is destroyed.
    /// </summary>
    Transform _originalParent;
    Sequence _eatSequence;

    void Awake()
    {
        IsClosed = true;
    }

    public void ScaleUp()
    {
        transform.DOScale(ScaleRatio, 0.2f);
    }

    public void ScaleDown()
    {
        transform.DOScale(1, 0.2f);
    }

    public void EatDeletable(IDeletable deletable)
    {
        deletable.StartDeleteAnimation();
        Transform eatTransform = deletable.GetModelTransform();
        _originalParent = eatTransform.parent;
        // Detaching lets the model move in world space regardless of its old parent's transform.
        eatTransform.parent = null;
        var eatTargetScreenPoint = Camera.main.WorldToScreenPoint(_eatPoint.position);
        // Projects the eat point to the screen and back at the model's own camera depth, so the
        // model lands over the eat point on screen without changing its distance from the camera.
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(new Vector3(eatTargetScreenPoint.x, eatTargetScreenPoint.y, Camera.main.transform.InverseTransformPoint(eatTransform.position).z));
        _eatSequence.Kill();
        _eatSequence = DOTween.Sequence();
        // Y hops 0.6 above the target and then drops to it, 0.2 s each, while X moves over the
        // full 0.4 s in parallel.
        _eatSequence.Append(eatTransform.DOMoveY(worldPos.y + 0.6f, 0.2f));
        _eatSequence.Append(eatTransform.DOMoveY(worldPos.y, 0.2f));
        _eatSequence.Play();
        deletable.StartDeleteAnimation();
        eatTransform.DOMoveX(worldPos.x, 0.4f).OnComplete(() =>{OnDeletableAnimationComplete(deletable);});
    }

    void OnDeletableAnimationComplete(IDeletable deletable)
    {
        Transform deletableTransform = deletable.GetModelTransform();
        deletableTransform.parent = _originalParent;
        deletable.DestroyDeletable();
    }

    public void Reset()
    {
        IsClosed = true;
        _openCloseAnimation.clip = _openCloseAnimation.GetClip("Close");
        AnimationHelper.SetToEnd(_openCloseAnimation);
    }

    public void Open()
    {
        // Cancels a pending OnTrashbinClosed, so a quick reopen is not marked closed when the old
        // close timer fires.
        AvoidOnTrashbinClosedCalledAtTheSameFrame();
        IsClosed = false;
        _openCloseAnimation.CrossFade("Open",0.1f);
    }

    public void Close()
    {
        CancelInvoke();
        _openCloseAnimation.CrossFade("Close", 0.1f);
        Invoke("OnTrashbinClosed", _openCloseAnimation.GetClip("Close").length);
    }

    void OnTrashbinClosed()
    {
        IsClosed = true;
        if (OnFinishClose != null)
        {
            OnFinishClose();
        }
    }

    void OnDestroy()
    {
        _eatSequence.Kill();
        transform.DOKill();
    }

    void AvoidOnTrashbinClosedCalledAtTheSameFrame()
    {
        CancelInvoke();
    }
}
