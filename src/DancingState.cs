/// <summary>
/// The animal dances to the room's music. Built with the shower flag of the state it interrupted:
/// an animal dancing in the shower keeps its clothes off (takes no small objects) and goes on
/// dancing under the water.
/// </summary>
public class DancingState : AnimalState
{
    private readonly bool _isHavingShower;

    public DancingState(bool isHavingShower)
    {
        _isHavingShower = isHavingShower;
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
        get { return !_isHavingShower; }
    }

    protected override AnimalAnimation StateAnimation
    {
        get { return AnimalAnimation.Dance; }
    }
}
