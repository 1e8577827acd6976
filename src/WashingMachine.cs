/*
 * Washing machine furniture that cleans the small object on its shelve. Closing the door with an
 * object inside locks the machine and, 0.5 s later, starts a wash: a sound, a spin and shake of
 * the object anchor, and a scrolling wave texture. After washingAnimationTime it unlocks, cleans
 * the object, plays a short particle burst, calls Trigger and hides the wave. isOpen, isEmpty and
 * isWashing are shared by the door, shelve and wash methods.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class WashingMachine : ToggableOpenClose,IShelveListener
{
    [SerializeField]
    private Transform particleAnchor;
    [SerializeField]
    private Transform soAnchor;
    [SerializeField]
    private Renderer waveEffect;
    private bool isWashing;
    private bool isOpen;
    private bool isEmpty;
    
    private SmallObject currentSO;
    private PoolingEffectPair effectPair;
    private Shelve shelve;
    /// <summary>
    /// Renderer.material returns this renderer's own material instance, so the offsets set in
    /// WaveMovement affect only this machine.
    /// </summary>
    private Material waveMaterial;
    /// <summary>
    /// Seconds from WashingStart to WashingFinished.
    /// </summary>
    private float washingAnimationTime = 2.5f;
    [SerializeField]
    private string m_washingSound;

    protected override void InitializeInternal()
    {
        base.InitializeInternal ();   
        GetComponentInChildren<Shelve>().SetListener(this);
        isWashing = false;
        // Starts in step with the base class's open state.
        isOpen = Opened;
        isEmpty =  true;
        waveMaterial = waveEffect.material;

        // Drag events only hide and restore the wave effect.
        GetComponent<GridObject>().ObjectDragger.OnDragStart += OnDragStartHandler;
        GetComponent<GridObject>().ObjectDragger.OnDragStop += OnDragEndHandler;
    }

    
    /// <summary>
    /// Opens only from closed, and only when the machine is empty or not washing; the immediatly
    /// flag is not used.
    /// </summary>
    protected override void Open(bool immediatly = false)
    {
        if (!isOpen)
        {
            if (isEmpty)
            {
                base.Open(false);
                isOpen = true;
                isWashing = false;
            }
            else
            {
                if (!isWashing)
                {
                    base.Open(false);
                    isOpen = true;
                    isWashing = false;
                }
            }
        }
    }

    /// <summary>
    /// Closing an empty machine just closes it; closing a loaded one also locks it and schedules
    /// WashingStart by name through Invoke in 0.5 s.
    /// </summary>
    protected override void Close(bool immediatly = false)
    {
        if (isOpen)
        {
            if (isEmpty)
            {
                base.Close(false);
                isOpen = false;
            }
            else
            {
                base.Close(false);
                isOpen = false;
                Invoke("WashingStart",0.5f);
                
                Lock();
            }
        }
    }


    public void DoOnShelveReceive(SmallObject so, int anchorId)
    {
        // Any small object counts as a load; whether it is cleanable is checked only in CleanSO.
        currentSO = so;
        isEmpty = false;
    }

    public void DoOnShelveDetach(SmallObject so, int anchorId)
    {
        currentSO = null;
        isEmpty = true;
    }

    private void WashingFinished()
    {
        isWashing = false;
        // StopCoroutine by name works here because WaveMovement was started with its name.
        Unlock();
        CleanSO();
        Trigger();
        StopCoroutine("WaveMovement");
        waveEffect.enabled = false;
    }
    
    private void WashingStart()
    {
        isWashing = true;
        
        m_soundPlayer.Play(m_washingSound);
        // Both tweens last 5 s; 2160° is six full turns about local z, and the shake uses strength
        // 0.1, vibrato 10 and randomness 0.02.
        soAnchor.DOLocalRotate(new Vector3(0, 0, 2160), 5, RotateMode.LocalAxisAdd);
        soAnchor.DOShakePosition(5,0.1f,10,0.02f);

        // Start Wave Effect
        StartCoroutine("WaveMovement");

        Invoke("WashingFinished", washingAnimationTime);
    }

    private void CleanSO()
    {
        // Cleaning and the particle burst happen only if an object is still on the shelve.
        if (currentSO != null)
        {
            var cleanable = (ICleanable)currentSO.GetComponent<ICleanable>();
            if (cleanable != null) cleanable.Clean(true);

            // Start Particle Effect
            ParticlePlay();
        }
    }

    private void ParticlePlay()
    {
        effectPair = HouseController.Instance.EffectManager.PlayPoolingEffect(EffectsType.BigCleaningSplashStar, particleAnchor.position, particleAnchor.rotation, 0, particleAnchor);
        // ParticleStop ends the pooled effect 0.5 s later.
        Invoke("ParticleStop", .5f);
    }

    private void ParticleStop()
    {
        HouseController.Instance.EffectManager.StopPoolingEffect(effectPair);
    }

    private IEnumerator WaveMovement()
    {
        // Wait for one frame so that the waveMaterial.mainTexture is not null.
        yield return null;

        // In the rise phase, yOffset falls linearly from 0.7 to 0 over risingUpTime (1.5 s in
        // gives 0.35) while xOffset grows 0.025 per frame. The loop ends on the first frame where
        // yOffset is 0 or below.
        float xOffset = 0;
        float yOffset = 0.7f;
        float startTime = Time.time;
        float risingUpTime = 3f;

        waveEffect.enabled = true;
        while (yOffset > 0)
        {
            xOffset += 0.1f / 4f;
            var currentTime = Time.time - startTime;
            var currentPercent = currentTime / risingUpTime;

            yOffset = 0.7f - (0.7f * currentPercent);
            waveMaterial.SetTextureOffset("_MainTex", new Vector2(xOffset, yOffset));
            yield return null;
        }

        // From here the texture only scrolls sideways, 0.01 per frame, until WashingFinished stops
        // the coroutine.
        while (true)
        {
            xOffset += 0.01f;
            waveMaterial.SetTextureOffset("_MainTex", new Vector2(xOffset, yOffset));
            yield return null;
        }
    }

    private void OnDragStartHandler()
    {
        waveEffect.enabled = false;
    }

    /// <summary>
    /// Restores the wave after a drag only while a wash is running.
    /// </summary>
    private void OnDragEndHandler()
    {
        if (isWashing)
        {
           waveEffect.enabled = true;
        }
    }
}
