/// <summary>
/// The animal is in the shower or the bath. It waits sitting until the water runs
/// (PlayHavingShowerAnimation), washes while it runs, and sits again when it stops. It can dance
/// when music plays, follows dragged objects, but takes no small objects and watches no TV.
/// </summary>
public class HavingShowerState : AnimalState
{
    private bool _waterRunning;

    public HavingShowerState()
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

    protected override AnimalAnimation StateAnimation
    {
        get { return _waterRunning ? AnimalAnimation.HavingShower : AnimalAnimation.Idle; }
    }

    public void PlayHavingShowerAnimation()
    {
        if (!_waterRunning)
        {
            _waterRunning = true;
            PlayStateAnimation();
        }
    }

    public void StopHavingShowerAnimation()
    {
        if (_waterRunning)
        {
            _waterRunning = false;
            PlayStateAnimation();
        }
    }
}
