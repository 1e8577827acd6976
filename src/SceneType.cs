/// <summary>
/// The game's scenes. Each value's name is the scene's name, which ARLoader loads; None means no
/// scene has been loaded through the loader yet.
/// </summary>
public enum SceneType
{
    None,
    Start,
    ModeSelectionScreen,
    HouseSelectionScreen,
    DesignerModeScreen,
    PaintableModeScreen,
    QuestModeScreen
}
