/// <summary>
/// Tracks of the stereo system. The member name is the sound id played through the stereo's
/// HouseObjectSoundPlayer; None is never played.
/// </summary>
public enum StereoSystemMusic
{
    None,
    StereoMusic_01,
    StereoMusic_02,
    StereoMusic_03
}
