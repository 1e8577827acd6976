using UnityEngine;

/// <summary>
/// Base of the animal's states. A state says what the animal may do while in it (dance, follow
/// dragged small objects with its eyes, receive small objects, watch TV) and plays the animal's
/// actions. Each state loops its own animation on layer 0; an action (hi, eat, drink) plays its
/// animation once and, when the body animator reports that animation finished, the state goes
/// back to its own one.
/// </summary>
public abstract class AnimalState : FSM.State
{
    private string _actionAnimationPlaying;
    private AnimatorEventReciever _bodyEventReceiver;

    protected Animal Animal { get; private set; }

    protected AnimalAnimationsManager AnimationsManager { get; private set; }

    public virtual bool CanDance
    {
        get { return false; }
    }

    public virtual bool CanFollowSmallObjects
    {
        get { return false; }
    }

    public virtual bool CanReceiveSmallObjects
    {
        get { return false; }
    }

    public virtual bool CanWatchTV
    {
        get { return false; }
    }

    /// <summary>
    /// The animation the state loops while no action is playing.
    /// </summary>
    protected abstract AnimalAnimation StateAnimation { get; }

    /// <summary>
    /// Called by AnimalFSM just before Enter.
    /// </summary>
    public void SetOwner(Animal animal, AnimalAnimationsManager animationsManager)
    {
        Animal = animal;
        AnimationsManager = animationsManager;
    }

    public override void Enter()
    {
        _actionAnimationPlaying = null;
        _bodyEventReceiver = AnimationsManager.BodyAnimatorEventReceiver;
        if (_bodyEventReceiver != null)
        {
            _bodyEventReceiver.OnAnimationFinished += OnBodyAnimationFinishedHandler;
        }
        PlayStateAnimation();
    }

    public override void Exit()
    {
        if (_bodyEventReceiver != null)
        {
            _bodyEventReceiver.OnAnimationFinished -= OnBodyAnimationFinishedHandler;
            _bodyEventReceiver = null;
        }
        _actionAnimationPlaying = null;
    }

    /// <summary>
    /// Physics-step work of the state, called from the animal's FixedUpdate.
    /// </summary>
    public virtual void FixedExecute()
    {
    }

    public virtual void DoEatAction()
    {
        PlayActionAnimation(AnimalAnimation.Eat);
    }

    public virtual void DoDrinkAction()
    {
        PlayActionAnimation(AnimalAnimation.Drink);
    }

    /// <summary>
    /// Waves and says hi with the animal's own voice: the sound id is "Hi" followed by the animal's
    /// type, as on the splash screen ("HiZiggy").
    /// </summary>
    public virtual void DoHi(GridObjectType gridObjectType)
    {
        PlayActionAnimation(AnimalAnimation.Hi);
        Animal.PlayOneShot("Hi" + gridObjectType);
    }

    public virtual void DoPlayHappyFace()
    {
        AnimationsManager.CrossFadeHeadAnimation(AnimalHeadAnimation.HappyFace);
    }

    /// <summary>
    /// A TV behind the animal changed; only states that can watch TV react.
    /// </summary>
    public virtual void NotifyTV(ToggableTelevision tv)
    {
    }

    protected void PlayStateAnimation()
    {
        AnimationsManager.CrossFadeAnimation(StateAnimation);
    }

    protected void PlayActionAnimation(AnimalAnimation animation)
    {
        _actionAnimationPlaying = animation.ToString();
        AnimationsManager.CrossFadeAnimation(animation);
    }

    private void OnBodyAnimationFinishedHandler(string animationId)
    {
        if (_actionAnimationPlaying != null && animationId == _actionAnimationPlaying)
        {
            _actionAnimationPlaying = null;
            PlayStateAnimation();
        }
    }

    public override string ToString()
    {
        return GetType().Name;
    }
}
