/// <summary>
/// The hand an animal holds a small object with.
/// </summary>
public enum AnimalHand
{
    Left,
    Right
}
