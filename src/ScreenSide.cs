/// <summary>
/// An edge band of the screen that a dragged object can reach.
/// </summary>
public enum ScreenSide
{
    None,
    Top,
    Right,
    Bottom,
    Left
}
