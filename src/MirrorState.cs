/// <summary>
/// The animal stands in front of a mirror (the tile above it holds one) and admires itself: it
/// can try on small objects and clothes, follow dragged objects and start dancing, but does not
/// watch TV. Dancing never hands back to this state (Animal goes to IdleState instead).
/// </summary>
public class MirrorState : AnimalState
{
    public MirrorState()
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

    protected override AnimalAnimation StateAnimation
    {
        get { return AnimalAnimation.Mirror; }
    }
}
