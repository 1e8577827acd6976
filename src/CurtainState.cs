/// <summary>
/// Whether a window's curtains are open or closed.
/// </summary>
public enum CurtainState
{
    Closed,
    Opened
}
