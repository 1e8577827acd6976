/// <summary>
/// Where the house doors are in their open and close animation.
/// </summary>
public enum HouseDoorsControllerState
{
    Closed,
    Opening,
    Opened,
    Closing
}
