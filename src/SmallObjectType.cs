/// <summary>
/// The kind of a small object. The name is also the prefab name under SmallObjects/ that saved
/// houses are loaded from, so values must not be renamed.
/// </summary>
public enum SmallObjectType
{
    Apple,
    Banana,
    Book,
    Bottle,
    Bread,
    Cake,
    Clothe,
    Cup,
    FryingPan,
    Glass,
    Juice,
    Magazine,
    Milk,
    Pillow,
    Plate,
    Towel,
    Toy
}
