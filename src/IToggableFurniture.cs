/// <summary>
/// Furniture that switches between two states on a tap (doors, lamps, machines).
/// </summary>
public interface IToggableFurniture
{
}
