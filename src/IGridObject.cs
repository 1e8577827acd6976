/// <summary>
/// An object that takes tiles on a room's grid: Size tiles to the right of Position, in one row.
/// </summary>
public interface IGridObject
{
    Grid.Position Position { get; set; }
    int Size { get; }
}
