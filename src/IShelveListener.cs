/// <summary>
/// Told when a shelf of its furniture receives or releases a small object at an anchor.
/// </summary>
public interface IShelveListener
{
    void DoOnShelveReceive(SmallObject so, int anchorId);
    void DoOnShelveDetach(SmallObject so, int anchorId);
}
