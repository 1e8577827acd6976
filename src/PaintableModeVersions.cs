/// <summary>
/// The game versions that play the paintable mode, as GameVersion values so that they compare
/// with Blackboard.currentGameVersion.
/// </summary>
public static class PaintableModeVersions
{
    public const GameVersion ObjectVersion = GameVersion.ObjectVersion;
}
