/// <summary>
/// The action a house scene starts with: the house itself, the card scan or the spelling of the
/// scanned card.
/// </summary>
public enum HouseActionType
{
    House,
    Scan,
    Spelling
}
