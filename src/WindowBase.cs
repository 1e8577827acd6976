/*
 * Toggles a window between open and closed when its receiver is touched, playing the matching clip
 * and sound. Each toggle unsubscribes from touches for the clip's length and re-subscribes through
 * a delayed WindowEnable call, so taps during an animation are ignored. Init must run before any
 * toggle or SetWindowsState, since it fetches the Animation component.
 */
using ZenvoRix;
using UnityEngine;

public class WindowBase : MonoBehaviour
{
    [SerializeField]
    DPRaycastReceiver windowReceiver;
    protected Animation windowAnimation;
    [SerializeField]
    protected string openWindowStr;
    [SerializeField]
    protected string closeWindowStr;
    [SerializeField]
    protected string openWindowSound;
    [SerializeField]
    protected string closeWindowSound;
    [SerializeField]
    protected SoundPlayer soundPlayer;
    protected bool initialized;

    public WindowState WindowState { get; protected set; }

    public virtual void Init()
    {
        if (!initialized)
        {
            WindowState = WindowState.Opened;
            windowAnimation = GetComponent<Animation>();
            // Selects the open clip and jumps to its end, so the window starts at rest in the open
            // pose.
            windowAnimation.clip = windowAnimation[openWindowStr].clip;
            AnimationHelper.SetToEnd(windowAnimation);
            initialized = true;
        }
    }

    public virtual void SetEnabled(bool enabled)
    {
        if (enabled)
        {
            windowReceiver.OnTouch += OnTouchWindowHandler;
        }
        else
        {
            windowReceiver.OnTouch -= OnTouchWindowHandler;
        }
    }

    protected virtual void OnTouchWindowHandler(DPRaycastHit raycastHit)
    {

        if (WindowState == WindowState.Opened)
        {
            windowAnimation.CrossFade(closeWindowStr, 0.3f);
            SetEnabled(false);
            // Invoke calls WindowEnable by name, so renaming that method would stop touches from
            // ever returning; because SetEnabled is virtual, subclasses re-enable their own
            // receivers here too.
            this.Invoke("WindowEnable", windowAnimation.GetClip(closeWindowStr).length);

            soundPlayer.Play(closeWindowSound);

            WindowState = WindowState.Closed;
        }
        else if (WindowState == WindowState.Closed)
        {
            windowAnimation.CrossFade(openWindowStr, 0.3f);
            SetEnabled(false);
            this.Invoke("WindowEnable", windowAnimation.GetClip(openWindowStr).length);

            soundPlayer.Play(openWindowSound);

            WindowState = WindowState.Opened;
        }
    }

    void WindowEnable()
    {
        SetEnabled(true);
    }

    public void SetWindowsState(WindowState windowState)
    {
        // Snaps to the end pose without sound and without changing touch subscriptions.
        this.WindowState = windowState;
        if(windowState == WindowState.Opened)
        {
            windowAnimation.clip = windowAnimation[openWindowStr].clip;
            AnimationHelper.SetToEnd(windowAnimation);
        }
        else
        {
            windowAnimation.clip = windowAnimation[closeWindowStr].clip;
            AnimationHelper.SetToEnd(windowAnimation);
        }
    }
}
