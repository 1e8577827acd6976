/*
 * Plays a rocking animation, with an optional sound, while the toggle is open. Play and Stop call
 * Trigger only when the open state differs from the one asked for, so repeating a call does not
 * flip it back.
 */
using UnityEngine;

public class ToggableRockingChair : ToggableFurniture
{
    [SerializeField]
    private Animation animion;
    [SerializeField]
    private bool _playSound = true;

    private HouseObjectSoundPlayer soundPlayer;
    private bool isPlaying;

    private void Awake()
    {
        // Initialize runs here in Awake, before the sound player is fetched.
        Initialize();
        soundPlayer = GetComponent<HouseObjectSoundPlayer>();
        soundPlayer.Initialize();
    }

    public void Play()
    {
        if (Opened == false)
        {
            Trigger();
        }
    }

    public void Stop()
    {
        if (Opened)
        {
            Trigger();
        }
    }

    protected override void Open(bool immediatly = false)
    {
        ChairRocksPlay();
    }

    protected override void Close(bool immediatly = false)
    {
        ChairRocksStop();
    }

    private void ChairRocksPlay()
    {
        animion.Play("ChairRocks");
        if (_playSound)
        {
            soundPlayer.Play("SO_F@Crib");
        }
        isPlaying = true;
    }

    private void ChairRocksStop()
    {
        // The isPlaying guard means closing a chair that never rocked neither cross-fades into the
        // stop clip nor stops a sound that was never started.
        if (isPlaying)
        {
            // Blends into the stop clip over half a second instead of cutting off the rocking.
            animion.CrossFade("ChairStops", 0.5f);
            if (_playSound)
            {
                soundPlayer.Stop("SO_F@Crib");
            }
            isPlaying = false;
        }
    }
}
