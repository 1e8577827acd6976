/*
 * Plays a how-to video through a Unity VideoPlayer and reports its start and end through
 * OnVideoStarted and OnVideoFinished. Play routes audio track 0 to the AudioSource on the player's
 * object and starts it only when the MUSIC settings module is on. Reaching the video's end calls
 * Stop with a fade. Both stop paths hand an iterator to Task that stops video and sound, yields
 * once, then disables the player and raises OnVideoFinished.
 */
using System;
using System.Collections;
using DRATEREX.Base.GameSettings;
using DRATEREX.Base.GameSettings.Core;
using UnityEngine;
using UnityEngine.Video;

public class HowToVideoPlayer : IHowToVideoPlayer
{
    public event Action OnVideoStarted;
    public event Action OnVideoFinished;
    
    private readonly VideoPlayer _videoPlayer;

    private bool _isPlaying;

    public HowToVideoPlayer(VideoPlayer videoPlayer)
    {
        _videoPlayer = videoPlayer;
    }

    public bool IsPlaying()
    {
        return _isPlaying;
    }

    public void Play()
    {
        _isPlaying = true;
        // A finished video left the player disabled and faded out; a replay shows it again.
        _videoPlayer.enabled = true;
        _videoPlayer.targetCameraAlpha = 1f;
        
        // Removing before adding keeps repeated Play calls from attaching the handler twice, which
        // would call Stop twice.
        _videoPlayer.loopPointReached -= VideoPlayer_EndReached;
        _videoPlayer.loopPointReached += VideoPlayer_EndReached;
        
        _videoPlayer.SetTargetAudioSource(0, _videoPlayer.GetComponent<AudioSource>());
        _videoPlayer.GetTargetAudioSource(0).volume = 1f;
        
        if (DPGameSettings.Instance.GetModuleState(DPGameSettingsModuleType.MUSIC))
        {
            _videoPlayer.GetTargetAudioSource(0).Play();
        }
        
        _videoPlayer.started -= VideoPlayer_Started;
        _videoPlayer.started += VideoPlayer_Started;
        _videoPlayer.Play();
    }

    private void VideoPlayer_Started(VideoPlayer source)
    {
        OnVideoStarted?.Invoke();
    }

    private void VideoPlayer_EndReached(VideoPlayer source)
    {
        Stop(true);
    }

    public void Stop(bool fadeOut)
    {
        if (fadeOut == true)
        {
            new Task(FadeOutVideo(), true);
        }
        else
        {
            new Task(StopVideo(), true);
        }
    }

    private IEnumerator FadeOutVideo()
    {
        // From alpha 1 at 0.9 per second, the fade lasts about 1.05 seconds ((1 − 0.05) / 0.9);
        // volume drops at the same rate.
        while (_videoPlayer.targetCameraAlpha > 0.05f)
        {
            _videoPlayer.targetCameraAlpha -= Time.deltaTime * 0.9f;
            _videoPlayer.GetTargetAudioSource(0).volume -= Time.deltaTime * 0.9f;
            
            yield return null;
        }
        
        StopVideoAndSound();

        yield return null;
        
        DisableAndSendVideoFinishEvent();
    }

    private IEnumerator StopVideo()
    {
        StopVideoAndSound();
        
        yield return null;
        
        DisableAndSendVideoFinishEvent();
    }

    private void StopVideoAndSound()
    {
        _videoPlayer.GetTargetAudioSource(0).Stop();
        _videoPlayer.Stop();
    }

    private void DisableAndSendVideoFinishEvent()
    {
        // IsPlaying stays true through the whole fade and is cleared only here.
        _isPlaying = false;
        _videoPlayer.enabled = false;
        OnVideoFinished?.Invoke();
    }
}
