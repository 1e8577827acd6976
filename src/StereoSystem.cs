/*
 * Opening and closing, driven by the ToggableOpenClose base, switch the stereo on or off. Each
 * switch raises OnStereoSystemToggled, moves the button texture offset, and either starts a random
 * track or stops the current one. Track ids are the names of the StereoSystemMusic values, leaving
 * out None, passed as strings to the sound player.
 */
using ZenvoRix;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class StereoSystem : ToggableOpenClose
{
    [FormerlySerializedAs("soundPlayer")]
    public HouseObjectSoundPlayer SoundPlayer;
    [FormerlySerializedAs("buttonRenderer")]
    [SerializeField]
    private Renderer _buttonRenderer;

    public bool IsStereoSystemOn { get; private set; }

    private StereoSystemMusic _currentMusic;

    public Action<StereoSystem> OnStereoSystemToggled;

    private RandomList<StereoSystemMusic> _randomStereoMusicList;

    protected override void InitializeInternal()
    {
        base.InitializeInternal();
        SoundPlayer = GetComponent<HouseObjectSoundPlayer>();
    }

    protected override void Open(bool immediatly = false)
    {
        base.Open(immediatly);
        TurnOn();
    }

    protected override void Close(bool immediatly = false)
    {
        base.Close(immediatly);
        TurnOff();
    }

    private void TurnOn()
    {
        IsStereoSystemOn = true;
        if (OnStereoSystemToggled != null) OnStereoSystemToggled(this);

        // A vertical offset of 0 shows one half of the button texture for on, and 0.5 shows the
        // other half for off.
        _buttonRenderer.material.mainTextureOffset = Vector2.zero;
        _currentMusic = GetRandomStereoSystemMusic();
        SoundPlayer.Play(_currentMusic.ToString());
    }

    private void TurnOff()
    {
        IsStereoSystemOn = false;
        if (OnStereoSystemToggled != null) OnStereoSystemToggled(this);

        _buttonRenderer.material.mainTextureOffset = new Vector2(0, 0.5f);
        // Stops the track picked at the last TurnOn, found by the same enum name.
        SoundPlayer.Stop(_currentMusic.ToString());
    }

    public void SetVolume(float volume)
    {
        SoundPlayer.SetVolume(volume);
    }

    public void ForceOpen()
    {
        Open();
    }

    private StereoSystemMusic GetRandomStereoSystemMusic()
    {
        if (_randomStereoMusicList == null)
        {
            // Built once on first use from every enum value except None, then reused for later
            // picks.
            List<StereoSystemMusic> stereoSystemMusicList = new List<StereoSystemMusic>((StereoSystemMusic[])Enum.GetValues(typeof(StereoSystemMusic)));
            stereoSystemMusicList.Remove(StereoSystemMusic.None);
            _randomStereoMusicList = new RandomList<StereoSystemMusic>(stereoSystemMusicList);
        }

        return _randomStereoMusicList.GetAny();
    }
}
