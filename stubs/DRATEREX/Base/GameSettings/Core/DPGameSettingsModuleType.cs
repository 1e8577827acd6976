// Stand-in for the publisher SDK's game settings (not rebuilt): the settings that can be switched on or off.
namespace DRATEREX.Base.GameSettings.Core
{
    public enum DPGameSettingsModuleType
    {
        MUSIC
    }
}
