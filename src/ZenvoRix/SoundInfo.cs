using UnityEngine;

namespace ZenvoRix
{
    /// <summary>
    /// A sound that a SoundPlayer can play: its id (name), its clip (loaded from the player's
    /// Resources folder by name when not set), volume and looping.
    /// </summary>
    [System.Serializable]
    public class SoundInfo
    {
        public string name;
        public AudioClip clip;
        [Range(0f, 1f)]
        public float volume = 1f;
        public bool loop;
    }
}
