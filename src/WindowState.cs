/// <summary>
/// Whether a window is open or closed.
/// </summary>
public enum WindowState
{
    Closed,
    Opened
}
