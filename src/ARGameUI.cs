/// <summary>
/// The UI of a scene of the AR game (house selection, quest mode).
/// </summary>
public class ARGameUI : InGameUI
{
}
