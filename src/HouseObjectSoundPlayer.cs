using UnityEngine;

/// <summary>
/// Sound player of a house object (furniture, animal, small object). The object's sounds are
/// muted while its room is not the one being played, and its volume can be turned down as a whole.
/// </summary>
public class HouseObjectSoundPlayer : ZenvoRix.SoundPlayer
{
    private const float MuteFadeDuration = 0.5f;

    /// <summary>
    /// afterLoading mutes at once: objects deactivated while the house loads never sound.
    /// </summary>
    public void Mute(bool afterLoading)
    {
        SetAllMuted(true, afterLoading ? -1f : MuteFadeDuration);
    }

    public void UnMute()
    {
        SetAllMuted(false, MuteFadeDuration);
    }

    public void SetVolume(float volume)
    {
        SetPlayerVolume(volume);
    }
}
