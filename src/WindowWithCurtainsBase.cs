/*
 * Adds curtains to a window: curtain receivers toggle the curtains, and when
 * windowDependsOnCurtain is set, a window touch while the curtains are closed opens them instead
 * of moving the window. SetEnabled is extended to the curtain receivers, so any window or curtain
 * animation blocks touches on both until its clip ends. OnCurtainsOpen and OnCurtainsClose are
 * raised as soon as a change starts, and also when SetCurtainState snaps the state.
 */
using System.Collections.Generic;
using ZenvoRix;
using UnityEngine;

public class WindowWithCurtainsBase : WindowBase
{
    [SerializeField]
    List<DPRaycastReceiver> curtainReceivers;

    [SerializeField]
    bool windowDependsOnCurtain = true;

    public CurtainState CurtainState { get; protected set; }

    [SerializeField]
    Animation curtainsAnimation;
    [SerializeField]
    protected string openCurtainsStr;
    [SerializeField]
    protected string closeCurtainsStr;
    [SerializeField]
    protected string openCurtainsSound;
    [SerializeField]
    protected string closeCurtainsSound;

    public System.Action OnCurtainsOpen;
    public System.Action OnCurtainsClose;

    public override void Init()
    {
        if (!initialized)
        {
            // base.Init sets initialized, so the curtain setup below also runs only once.
            base.Init();
            CurtainState = CurtainState.Opened;

            curtainsAnimation.clip = curtainsAnimation[openCurtainsStr].clip;
            AnimationHelper.SetToEnd(curtainsAnimation);
        }
    }

    public override void SetEnabled(bool enabled)
    {
        base.SetEnabled(enabled);
        if (enabled)
        {
            foreach(DPRaycastReceiver receiver in curtainReceivers)
            {
                receiver.OnTouch += OnTouchCurtainHandler;
            }
        }
        else
        {
            foreach (DPRaycastReceiver receiver in curtainReceivers)
            {
                receiver.OnTouch -= OnTouchCurtainHandler;
            }
        }
    }

    protected virtual void OnTouchCurtainHandler(DPRaycastHit raycastHit)
    {
        if (CurtainState == CurtainState.Opened)
        {
            CloseCurtains();
        }
        else if (CurtainState == CurtainState.Closed)
        {
            OpenCurtains();
        }
    }

    protected override void OnTouchWindowHandler(DPRaycastHit raycastHit)
    {
        // With windowDependsOnCurtain false, window touches reach the base toggle whatever the
        // curtain state.
        if (windowDependsOnCurtain && CurtainState == CurtainState.Closed)
        {
            if (CurtainState == CurtainState.Closed)
            {
                OpenCurtains();
            }
        }
        else
        {
            base.OnTouchWindowHandler(raycastHit);
        }
    }

    protected void OpenCurtains()
    {
        curtainsAnimation.CrossFade(openCurtainsStr, 0.3f);

        soundPlayer.Play(openCurtainsSound);


        // The state flips before the animation ends, so a query mid-animation already reports the
        // target state.
        CurtainState = CurtainState.Opened;

        SetEnabled(false);
        // Re-enables window and curtain touches together after the open clip's length, with
        // SetCurtainEnable called by name.
        this.Invoke("SetCurtainEnable", curtainsAnimation.GetClip(openCurtainsStr).length);
        if (OnCurtainsOpen != null)
        {
            OnCurtainsOpen();
        }
    }

    protected void CloseCurtains()
    {
        curtainsAnimation.CrossFade(closeCurtainsStr, 0.3f);

        soundPlayer.Play(closeCurtainsSound);


        CurtainState = CurtainState.Closed;

        SetEnabled(false);
        this.Invoke("SetCurtainEnable", curtainsAnimation.GetClip(closeCurtainsStr).length);

        if(OnCurtainsClose != null)
        {
            OnCurtainsClose();
        }


    }

    void SetCurtainEnable()
    {
        SetEnabled(true);
    }

    /// <summary>
    /// Snaps the curtains to the end of the chosen clip without sound and still raises the matching
    /// event; any value other than Opened is treated as closed.
    /// </summary>
    public void SetCurtainState(CurtainState curtainState)
    {
        CurtainState = curtainState;
        if (curtainState == CurtainState.Opened)
        {
            curtainsAnimation.clip = curtainsAnimation[openCurtainsStr].clip;
            AnimationHelper.SetToEnd(curtainsAnimation);
            if (OnCurtainsOpen != null)
            {
                OnCurtainsOpen();
            }
        }
        else
        {
            curtainsAnimation.clip = curtainsAnimation[closeCurtainsStr].clip;
            AnimationHelper.SetToEnd(curtainsAnimation);
            if (OnCurtainsClose != null)
            {
                OnCurtainsClose();
            }
        }
    }
}
