/*
 * Records whichever music the persistent sound manager is playing when Init runs, and later mutes
 * or unmutes that same track by the stored id, so Init must be called first.
 */
using UnityEngine;

public class HouseMusicHelper
{
    private string defaultHouseMusicId;

    public void Init()
    {
        defaultHouseMusicId = PersistentSoundManager.Instance.CurrentMusic;
    }

    public void MuteHouseDefaultMusic()
    {
        PersistentSoundManager.Instance.MuteMusic(defaultHouseMusicId);
    }

    public void UnMuteHouseDefaultMusic()
    {
        PersistentSoundManager.Instance.UnMuteMusic(defaultHouseMusicId);
    }

    public void PlayHouseDefaultMusic()
    {
        PersistentSoundManager.Instance.UnMuteMusic(defaultHouseMusicId);
    }
}
