/// <summary>
/// Told when a room switch carrying an object has gone half its way.
/// </summary>
public interface IRoomSwitcherHandlerListener
{
    void DoHalfSwitchRoomEnded(IRoomSwitcher roomSwitcher);
}
