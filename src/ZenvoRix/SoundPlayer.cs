/*
 * Plays named sounds through a pool of AudioSources on child objects, keeping one PlayingSound
 * record in _playing for each play. Play looks up the SoundInfo, loading its clip from Resources
 * when needed, takes a free source or makes a new child, and returns a play id that only grows.
 * Each frame, Update moves fades and elapsed time forward. Release removes a record, stops its
 * source and returns the source to the pool; OnSoundComplete then fires for plays that reached
 * their length. Stop, Mute and UnMute all share the same fade state on each record.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZenvoRix
{
    /// <summary>
    /// Plays sounds by id through AudioSources kept on child objects. Each play gets an id; when a
    /// clip that does not loop reaches its end, OnSoundComplete is raised with that id. Stops,
    /// mutes and unmutes can fade over a duration (a duration of zero or less acts at once).
    /// A sound not listed in sounds is looked up as a clip at resourcesFolder/id.
    /// </summary>
    public class SoundPlayer : MonoBehaviour
    {
        /// <summary>
        /// One record per Play call; it stays in _playing until Release. length is the clip length
        /// in seconds, -1 for a looping source and 0 when there is no clip.
        /// </summary>
        private class PlayingSound
        {
            public int playId;
            public SoundInfo info;
            public AudioSource source;
            public float length;
            public float elapsed;
            /// <summary>
            /// Fade state: the volume lerps from fadeFrom to fadeTo over fadeDuration seconds as
            /// fadeElapsed grows, while fading is set; stopAfterFade marks a fade-out that ends in
            /// Release.
            /// </summary>
            public float fadeFrom;
            public float fadeTo;
            public float fadeDuration;
            public float fadeElapsed;
            public bool fading;
            public bool stopAfterFade;
        }

        /// <summary>
        /// Initialize copies these into _soundsById by name; null or unnamed entries are skipped,
        /// and the first entry wins when names repeat.
        /// </summary>
        [SerializeField]
        private List<SoundInfo> sounds = new List<SoundInfo>();

        /// <summary>
        /// Prefix for Resources lookups; when empty, the id itself is the path.
        /// </summary>
        [SerializeField]
        private string resourcesFolder = "Sounds";

        /// <summary>
        /// Also holds entries made on demand for ids not listed in sounds, so a clip loaded once is
        /// reused.
        /// </summary>
        private readonly Dictionary<string, SoundInfo> _soundsById = new Dictionary<string, SoundInfo>();
        private readonly List<PlayingSound> _playing = new List<PlayingSound>();
        /// <summary>
        /// Filled by Release; a destroyed source left here is dropped when GetFreeSource reaches
        /// it.
        /// </summary>
        private readonly List<AudioSource> _freeSources = new List<AudioSource>();
        private readonly HashSet<string> _mutedSounds = new HashSet<string>();
        private bool _initialized;
        /// <summary>
        /// Ids start at 1 and only grow, so an id from a finished play never matches a later one.
        /// </summary>
        private int _lastPlayId;
        private bool _allMuted;
        private float _volume = 1f;

        /// <summary>
        /// Raised after the record is released and its source pooled, so a handler may play again
        /// at once.
        /// </summary>
        public event Action<int> OnSoundComplete;

        /// <summary>
        /// Safe to call more than once; Play calls it when needed.
        /// </summary>
        public void Initialize()
        {
            if (_initialized)
            {
                return;
            }
            _initialized = true;
            for (int i = 0; i < sounds.Count; i++)
            {
                SoundInfo info = sounds[i];
                if (info != null && !string.IsNullOrEmpty(info.name) && !_soundsById.ContainsKey(info.name))
                {
                    _soundsById.Add(info.name, info);
                }
            }
        }

        /// <summary>
        /// Returns the play id, which OnSoundComplete reports when the sound ends. A sound whose
        /// clip cannot be found ends on the next frame.
        /// </summary>
        public int Play(string soundId)
        {
            return Play(soundId, false);
        }

        /// <summary>
        /// loop makes the sound loop even if its SoundInfo does not.
        /// </summary>
        public int Play(string soundId, bool loop)
        {
            Initialize();
            // Creates the entry if it is missing, and tries the Resources load again on every play
            // while the clip stays null.
            SoundInfo info = GetSoundInfo(soundId);

            PlayingSound sound = new PlayingSound();
            sound.playId = ++_lastPlayId;
            sound.info = info;

            // A play without a clip keeps a record with no source; length 0 makes the next Update
            // complete it, so the caller still gets OnSoundComplete.
            if (info.clip == null)
            {
                AR.Logger.LogWarning("SoundPlayer " + name + ": no clip for the sound " + soundId + ".");
                sound.length = 0f;
                _playing.Add(sound);
                return sound.playId;
            }

            AudioSource source = GetFreeSource();
            source.clip = info.clip;
            source.loop = loop || info.loop;
            // GetVolume applies the mute state, so a play started while muted begins at zero.
            source.volume = GetVolume(sound);
            source.Play();

            sound.source = source;
            // -1 keeps looping plays out of the elapsed check in Update; they end only through
            // Stop, OnDisable, or a source lost during a fade.
            sound.length = source.loop ? -1f : info.clip.length;
            _playing.Add(sound);
            return sound.playId;
        }

        public void Stop(int soundId, float fadeDuration = -1f)
        {
            // Unknown or already released ids are ignored.
            PlayingSound sound = FindByPlayId(soundId);
            if (sound != null)
            {
                StopSound(sound, fadeDuration);
            }
        }

        /// <summary>
        /// Stops every play of that sound.
        /// </summary>
        public void Stop(string soundId, float fadeDuration = -1f)
        {
            for (int i = _playing.Count - 1; i >= 0; i--)
            {
                // StopSound may release the record and shrink the list; walking backwards and
                // checking the bound keep the index valid.
                if (i < _playing.Count && _playing[i].info.name == soundId)
                {
                    StopSound(_playing[i], fadeDuration);
                }
            }
        }

        /// <summary>
        /// The sound keeps playing silently; later plays of it start muted until UnMute.
        /// </summary>
        public void Mute(string soundId, float fadeDuration)
        {
            _mutedSounds.Add(soundId);
            // Only this sound's current plays are affected, and plays already fading out to stop
            // are left alone.
            RefreshVolumes(soundId, fadeDuration);
        }

        public void UnMute(string soundId, float fadeDuration)
        {
            _mutedSounds.Remove(soundId);
            RefreshVolumes(soundId, fadeDuration);
        }

        /// <summary>
        /// True while a play of that sound has not ended or been stopped.
        /// </summary>
        public bool IsPlaying(string soundId)
        {
            for (int i = 0; i < _playing.Count; i++)
            {
                // Records fading out to stop are still in the list, but they count as stopped.
                if (_playing[i].info.name == soundId && !_playing[i].stopAfterFade)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Mutes or unmutes every sound of this player.
        /// </summary>
        protected void SetAllMuted(bool muted, float fadeDuration)
        {
            _allMuted = muted;
            // A null id makes RefreshVolumes touch every play.
            RefreshVolumes(null, fadeDuration);
        }

        /// <summary>
        /// Scales every sound of this player.
        /// </summary>
        protected void SetPlayerVolume(float volume)
        {
            _volume = Mathf.Clamp01(volume);
            // -1 applies the new volume at once and cancels any running volume fade, except
            // fade-outs to stop.
            RefreshVolumes(null, -1f);
        }

        protected void Update()
        {
            float deltaTime = Time.deltaTime;
            // A snapshot, because completion handlers may play or stop sounds.
            PlayingSound[] playing = _playing.ToArray();
            for (int i = 0; i < playing.Length; i++)
            {
                PlayingSound sound = playing[i];
                // Skips a record that was released earlier in this loop, for example by a
                // completion handler.
                if (!_playing.Contains(sound))
                {
                    continue;
                }
                if (sound.fading)
                {
                    UpdateFade(sound, deltaTime);
                    // UpdateFade releases the record when a fade-out ends or its source has been
                    // destroyed.
                    if (!_playing.Contains(sound))
                    {
                        continue;
                    }
                }
                // Example: a 2 s clip at 60 fps gains 1/60 each frame and completes on the frame
                // where elapsed reaches 2. Records fading out to stop never report completion.
                if (sound.length >= 0f && !sound.stopAfterFade)
                {
                    sound.elapsed += deltaTime;
                    if (sound.elapsed >= sound.length)
                    {
                        Release(sound);
                        if (OnSoundComplete != null)
                        {
                            OnSoundComplete(sound.playId);
                        }
                    }
                }
            }
        }

        protected void OnDisable()
        {
            // Clips do not finish while the player is off; they are stopped without a completion.
            for (int i = _playing.Count - 1; i >= 0; i--)
            {
                // Walks backwards because Release removes entries from _playing.
                Release(_playing[i]);
            }
        }

        private SoundInfo GetSoundInfo(string soundId)
        {
            SoundInfo info;
            if (!_soundsById.TryGetValue(soundId, out info))
            {
                info = new SoundInfo();
                info.name = soundId;
                _soundsById.Add(soundId, info);
            }
            if (info.clip == null)
            {
                // Example: folder "Sounds" and id "click" give the path "Sounds/click".
                string path = string.IsNullOrEmpty(resourcesFolder) ? soundId : resourcesFolder + "/" + soundId;
                info.clip = ResourcesManager.Instance.Load<AudioClip>(path, false);
            }
            return info;
        }

        private AudioSource GetFreeSource()
        {
            // Each entry checked is removed, so destroyed sources are pruned during the search.
            for (int i = _freeSources.Count - 1; i >= 0; i--)
            {
                AudioSource source = _freeSources[i];
                _freeSources.RemoveAt(i);
                if (source != null)
                {
                    return source;
                }
            }
            // A new source becomes a child placed at the player's own position.
            GameObject sourceObject = new GameObject("AudioSource");
            sourceObject.transform.SetParent(transform);
            sourceObject.transform.localPosition = Vector3.zero;
            return sourceObject.AddComponent<AudioSource>();
        }

        private PlayingSound FindByPlayId(int playId)
        {
            for (int i = 0; i < _playing.Count; i++)
            {
                if (_playing[i].playId == playId)
                {
                    return _playing[i];
                }
            }
            return null;
        }

        private float GetVolume(PlayingSound sound)
        {
            // Example: info volume 0.8 and player volume 0.5 give 0.4; any mute gives 0.
            if (_allMuted || _mutedSounds.Contains(sound.info.name))
            {
                return 0f;
            }
            return sound.info.volume * _volume;
        }

        private void StopSound(PlayingSound sound, float fadeDuration)
        {
            // Plays with no clip, and durations of zero or less, stop at once.
            if (sound.source == null || fadeDuration <= 0f)
            {
                Release(sound);
                return;
            }
            StartFade(sound, 0f, fadeDuration);
            sound.stopAfterFade = true;
        }

        private void RefreshVolumes(string soundId, float fadeDuration)
        {
            for (int i = 0; i < _playing.Count; i++)
            {
                PlayingSound sound = _playing[i];
                // Skips plays fading out to stop, so their fade to zero is not replaced; also
                // skips plays with no clip, and other ids when one is given.
                if (sound.stopAfterFade || sound.source == null || (soundId != null && sound.info.name != soundId))
                {
                    continue;
                }
                float target = GetVolume(sound);
                if (fadeDuration <= 0f)
                {
                    sound.fading = false;
                    sound.source.volume = target;
                }
                else
                {
                    StartFade(sound, target, fadeDuration);
                }
            }
        }

        private static void StartFade(PlayingSound sound, float target, float duration)
        {
            // Starts from the source's current volume, so a new fade picks up from the middle of
            // an old one without a jump.
            sound.fadeFrom = sound.source.volume;
            sound.fadeTo = target;
            sound.fadeDuration = duration;
            sound.fadeElapsed = 0f;
            sound.fading = true;
        }

        private void UpdateFade(PlayingSound sound, float deltaTime)
        {
            if (sound.source == null)
            {
                Release(sound);
                return;
            }
            sound.fadeElapsed += deltaTime;
            // Example: from 1 to 0 over 0.5 s, after 0.25 s t is 0.5 and the volume is 0.5; the
            // clamp stops overshoot on the last frame. Callers start fades only for durations
            // above zero.
            float t = Mathf.Clamp01(sound.fadeElapsed / sound.fadeDuration);
            sound.source.volume = Mathf.Lerp(sound.fadeFrom, sound.fadeTo, t);
            if (t >= 1f)
            {
                sound.fading = false;
                if (sound.stopAfterFade)
                {
                    Release(sound);
                }
            }
        }

        /// <summary>
        /// Works whether or not the record is still listed; clearing the clip leaves the pooled
        /// source holding no clip reference.
        /// </summary>
        private void Release(PlayingSound sound)
        {
            _playing.Remove(sound);
            if (sound.source != null)
            {
                sound.source.Stop();
                sound.source.clip = null;
                _freeSources.Add(sound.source);
            }
        }
    }
}
