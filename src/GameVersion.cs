/// <summary>
/// Which version of the game has been bought. ObjectVersion is the unpaid version (paintable
/// mode); FullVersion unlocks designer mode.
/// </summary>
public enum GameVersion
{
    ObjectVersion,
    FullVersion
}
