/// <summary>
/// Size class of a small object; a shelf anchor only takes small objects of its own size.
/// </summary>
public enum Size
{
    Small,
    Medium,
    Big
}
