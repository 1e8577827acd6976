/// <summary>
/// The four rooms of the two-by-two house. The rooms are numbered 0 to 3, because the texture
/// combiner keeps one slot per room index; None is outside that range.
/// </summary>
public enum RoomPosition
{
    None = -1,
    BottomLeftRoom = 0,
    TopLeftRoom = 1,
    BottomRightRoom = 2,
    TopRightRoom = 3
}
