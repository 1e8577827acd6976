/// <summary>
/// The contract that each save-folder format version implements.
/// </summary>
public abstract class FilesParserBase
{
    public abstract int VersionNo { get; }

    public abstract bool DoesFilesUseThisParser();

    public abstract void UpdatePreviousVersion();
}
