using System.Collections.Generic;
using UnityEngine;
using ZenvoRix;

/// <summary>
/// Plays the music of each scene and the outdoor ambience. One instance lives across scene loads;
/// a copy placed in a later scene gives way to it. Music and ambience loop on its SoundPlayer.
/// </summary>
public class PersistentSoundManager : MonoBehaviour
{
    [System.Serializable]
    public class SceneMusic
    {
        public SceneType sceneType;
        public string musicId;
    }

    private const float FadeDuration = 0.5f;
    private const string DefaultMusicPrefix = "Music_";

    private static PersistentSoundManager _instance;

    /// <summary>
    /// A scene without an entry plays the music "Music_&lt;scene&gt;"; an entry with an empty id plays
    /// none.
    /// </summary>
    [SerializeField]
    private List<SceneMusic> sceneMusics = new List<SceneMusic>();

    [SerializeField]
    private string ambienceSoundId = "SO_House@AmbienceNoiseOutside";

    private SoundPlayer _soundPlayer;
    private int _musicPlayId = -1;
    private int _ambiencePlayId = -1;

    public static PersistentSoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PersistentSoundManager>();
                if (_instance == null)
                {
                    _instance = new GameObject("PersistentSoundManager").AddComponent<PersistentSoundManager>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// The id of the music playing now, or null.
    /// </summary>
    public string CurrentMusic { get; private set; }

    protected void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
        GetSoundPlayer();
    }

    /// <summary>
    /// Keeps the music going when the new scene has the same one; otherwise fades the old one out
    /// and starts the scene's music.
    /// </summary>
    public void StopAndPlayMusic(SceneType sceneType)
    {
        string musicId = GetMusicId(sceneType);
        if (musicId == CurrentMusic && musicId != null)
        {
            GetSoundPlayer().UnMute(musicId, FadeDuration);
            return;
        }

        if (_musicPlayId >= 0)
        {
            GetSoundPlayer().Stop(_musicPlayId, FadeDuration);
            _musicPlayId = -1;
        }

        CurrentMusic = musicId;
        if (musicId != null)
        {
            GetSoundPlayer().UnMute(musicId, -1f);
            _musicPlayId = GetSoundPlayer().Play(musicId, true);
        }
    }

    public void MuteMusic(string musicId)
    {
        if (!string.IsNullOrEmpty(musicId))
        {
            GetSoundPlayer().Mute(musicId, FadeDuration);
        }
    }

    public void UnMuteMusic(string musicId)
    {
        if (!string.IsNullOrEmpty(musicId))
        {
            GetSoundPlayer().UnMute(musicId, FadeDuration);
        }
    }

    /// <summary>
    /// Starts the ambience unless it already plays.
    /// </summary>
    public void PlayAmbienceSound()
    {
        if (!GetSoundPlayer().IsPlaying(ambienceSoundId))
        {
            GetSoundPlayer().UnMute(ambienceSoundId, -1f);
            _ambiencePlayId = GetSoundPlayer().Play(ambienceSoundId, true);
        }
    }

    public void StopAmbienceSound()
    {
        if (_ambiencePlayId >= 0)
        {
            GetSoundPlayer().Stop(_ambiencePlayId, FadeDuration);
            _ambiencePlayId = -1;
        }
    }

    public void MuteAmbienceSound()
    {
        GetSoundPlayer().Mute(ambienceSoundId, FadeDuration);
    }

    public void UnMuteAmbienceSound()
    {
        GetSoundPlayer().UnMute(ambienceSoundId, FadeDuration);
    }

    private string GetMusicId(SceneType sceneType)
    {
        for (int i = 0; i < sceneMusics.Count; i++)
        {
            if (sceneMusics[i].sceneType == sceneType)
            {
                return string.IsNullOrEmpty(sceneMusics[i].musicId) ? null : sceneMusics[i].musicId;
            }
        }
        return sceneType == SceneType.None ? null : DefaultMusicPrefix + sceneType;
    }

    private SoundPlayer GetSoundPlayer()
    {
        if (_soundPlayer == null)
        {
            _soundPlayer = GetComponent<SoundPlayer>();
            if (_soundPlayer == null)
            {
                _soundPlayer = gameObject.AddComponent<SoundPlayer>();
            }
            _soundPlayer.Initialize();
        }
        return _soundPlayer;
    }
}
