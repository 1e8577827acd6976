/// <summary>
/// Colour of the food stain on a dirty plate; saved with the plate so a dirty plate reloads with
/// the same stain.
/// </summary>
public enum PlateColor
{
    Black,
    Brown,
    Red,
    Orange,
    Yellow,
    Green
}
