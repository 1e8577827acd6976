/// <summary>
/// A piece of furniture on the grid. Animals may move onto it when it has an interactive part and
/// is neither being dragged nor being dropped.
/// </summary>
public interface IFurnitureObject : IGridObject
{
    IInteractiveFurniture InteractiveFurniture { get; }
    bool BeingDragged { get; }
    bool BeingDrop { get; }
}
