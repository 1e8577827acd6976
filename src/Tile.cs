/// <summary>
/// One grid cell holding its occupant; GetGridObject hard-casts it to T.
/// </summary>
public class Tile
{
    public IGridObject GridObject { get; set; }
    public T GetGridObject<T>()
    {
        return (T) this.GridObject;
    }
}
