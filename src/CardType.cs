/// <summary>
/// The kind of a printed card: what the confirmed card becomes in the house.
/// </summary>
public enum CardType
{
    Animal,
    Furniture,
    Floor,
    Wall
}
