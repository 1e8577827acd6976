using System;

/// <summary>
/// A sound a letter group makes while spelling. Subclasses play their clip through a SoundPlayer,
/// keep the play id in soundId and raise OnPhonicSoundPlayFinished when that clip ends (or at once
/// when there is nothing to play).
/// </summary>
[Serializable]
public class Phonic
{
    public event Action<Phonic> OnPhonicSoundPlayFinished;

    /// <summary>
    /// Play id of the clip in progress; -1 when nothing is playing.
    /// </summary>
    protected int soundId = -1;

    /// <summary>
    /// Plays nothing: the finished event is raised at once and -1 is returned.
    /// </summary>
    public virtual int PlayPhonicSound(ZenvoRix.SoundPlayer soundPlayer)
    {
        soundId = -1;
        SendOnPhonicSoundPlayFinishedEvent();
        return soundId;
    }

    /// <summary>
    /// Handler for SoundPlayer.OnSoundComplete: only the end of this phonic's own clip counts.
    /// </summary>
    protected void OnSoundPhonicComplete(int soundId)
    {
        if (soundId != -1 && soundId == this.soundId)
        {
            this.soundId = -1;
            SendOnPhonicSoundPlayFinishedEvent();
        }
    }

    protected void SendOnPhonicSoundPlayFinishedEvent()
    {
        if (OnPhonicSoundPlayFinished != null)
        {
            OnPhonicSoundPlayFinished(this);
        }
    }
}
