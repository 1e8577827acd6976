/// <summary>
/// The animal stands in its tile: it can dance, follow dragged objects with its eyes, take small
/// objects and watch a TV in front of it. While a watchable TV is in front it plays the watching
/// animation and looks at the screen, until that TV stops being watchable.
/// </summary>
public class IdleState : AnimalState
{
    private ToggableTelevision _watchedTelevision;

    public IdleState()
    {
    }

    public override bool CanDance
    {
        get { return true; }
    }

    public override bool CanFollowSmallObjects
    {
        get { return true; }
    }

    public override bool CanReceiveSmallObjects
    {
        get { return true; }
    }

    public override bool CanWatchTV
    {
        get { return true; }
    }

    protected override AnimalAnimation StateAnimation
    {
        get { return _watchedTelevision != null ? AnimalAnimation.WatchTV : AnimalAnimation.Idle; }
    }

    public override void Execute()
    {
        // A TV that is switched, moved or deleted stops being watchable; the animal then looks
        // away and goes back to its idle animation.
        if (_watchedTelevision != null && (!_watchedTelevision || !_watchedTelevision.IsWatchable))
        {
            StopWatchingTV();
        }
    }

    public override void Exit()
    {
        if (_watchedTelevision != null)
        {
            Animal.AnimalObjectToFollowLogic.StopWatchingTV();
            _watchedTelevision = null;
        }
        base.Exit();
    }

    public override void NotifyTV(ToggableTelevision tv)
    {
        if (tv.IsWatchable)
        {
            if (_watchedTelevision != tv)
            {
                if (_watchedTelevision != null)
                {
                    Animal.AnimalObjectToFollowLogic.RemoveWatchableTV(_watchedTelevision);
                }
                _watchedTelevision = tv;
                Animal.AnimalObjectToFollowLogic.AddWatchableTV(tv);
                PlayStateAnimation();
            }
        }
        else if (_watchedTelevision == tv)
        {
            StopWatchingTV();
        }
    }

    private void StopWatchingTV()
    {
        if (_watchedTelevision)
        {
            Animal.AnimalObjectToFollowLogic.RemoveWatchableTV(_watchedTelevision);
        }
        else
        {
            Animal.AnimalObjectToFollowLogic.StopWatchingTV();
        }
        _watchedTelevision = null;
        PlayStateAnimation();
    }
}
