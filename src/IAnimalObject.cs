/// <summary>
/// An animal on the grid; FurnitureInUse is the interactive furniture it sits in, or null.
/// </summary>
public interface IAnimalObject : IGridObject
{
    IInteractiveFurniture FurnitureInUse { get; set; }
}
