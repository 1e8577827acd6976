/// <summary>
/// Languages of the game's texts and spelling words; the value's name is the folder name of its
/// resources (e.g. Spelling/Words/English).
/// </summary>
public enum Languages
{
    English,
    Chinese
}
