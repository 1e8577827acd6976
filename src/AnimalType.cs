/// <summary>
/// Size class of an animal: junior animals (GridObjectType names containing "Jr") snap to their
/// own anchors on furniture.
/// </summary>
public enum AnimalType
{
    Adult,
    Junior
}
