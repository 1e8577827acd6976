/// <summary>
/// The animal is being dragged: it dangles, takes no small objects, does not dance, greet or watch
/// TV, and stops looking at whatever it was watching.
/// </summary>
public class DragState : AnimalState
{
    public DragState()
    {
    }

    protected override AnimalAnimation StateAnimation
    {
        get { return AnimalAnimation.Dragged; }
    }

    public override void Enter()
    {
        Animal.AnimalObjectToFollowLogic.StopWatchingTV();
        base.Enter();
    }

    public override void DoHi(GridObjectType gridObjectType)
    {
    }
}
