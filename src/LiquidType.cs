/// <summary>
/// What a LiquidContainer holds, or the residue it keeps. Clean means no residue; None is used by
/// spawners to ask for a clean, empty container.
/// </summary>
public enum LiquidType
{
    None,
    Clean,
    Water,
    Coffee,
    Juice,
    Milk
}
