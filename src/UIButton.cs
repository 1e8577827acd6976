/// <summary>
/// A button of a scene UI: a UIElement whose Button click triggers it.
/// </summary>
public class UIButton : UIElement
{
}
