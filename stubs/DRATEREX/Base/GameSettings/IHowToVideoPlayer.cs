// Stand-in for the publisher SDK's game settings (not rebuilt): the player of the "how to" video that the settings
// screen shows.
namespace DRATEREX.Base.GameSettings
{
    public interface IHowToVideoPlayer
    {
    }
}
