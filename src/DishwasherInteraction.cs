/*
 * Runs a dishwasher cycle for the small objects placed on its child shelf. Placed objects are kept
 * in a list. Closing the parent ToggableFurniture with objects inside locks it, shakes it,
 * animates a wave mesh and plays a running sound. After cleaningTime seconds it unlocks, triggers
 * the furniture again, adds smoke and cleans each ICleanable. Opening it after a wash plays one
 * star effect per object, and these are stopped a second later. Drag events hide the wave and show
 * it again only while washing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class DishwasherInteraction : MonoBehaviour, IShelveListener, IInitializable
{


    private ToggableFurniture dishWasher;
    [SerializeField] private Transform particleAnchor;
    [SerializeField] private Transform waveParent;
    [SerializeField] private Renderer waveRenderer;
    [SerializeField] private GridObjectDragger dragger;
    [SerializeField] private HouseObjectSoundPlayer m_soundPlayer;
    private Vector3 waveParentDefaultScale;
    public float CleaningTime { get { return cleaningTime; } }
    private bool wasWashed;
    private bool isWashing;


    /// <summary>
    /// Objects currently on the shelf, added and removed by the two shelf callbacks.
    /// </summary>
    private List<SmallObject> smallObjects = new List<SmallObject>(2);
    /// <summary>
    /// Pooled star effects, one slot per object. They are filled on opening and cleared by
    /// StopStarEffect.
    /// </summary>
    private PoolingEffectPair[] effect = new PoolingEffectPair[2];
    private float cleaningTime = 3f;

    public void Initialize()
    {
        GetComponentInChildren<Shelve>().SetListener(this);
        dishWasher = GetComponentInParent<ToggableFurniture>();
        dishWasher.OnTrigger += HandleOnDishwasherTrigger;
        dragger.OnDragStart += OnDragStartHandler;
        dragger.OnDragStop += OnDragStopHandler;
        waveParentDefaultScale = waveParent.localScale;
        m_soundPlayer.Initialize();
    }


    public void DoOnShelveReceive(SmallObject so, int anchorId)
    {
        smallObjects.Add(so);
    }

    public void DoOnShelveDetach(SmallObject so, int anchorId)
    {
        smallObjects.Remove(so);
        SOSmoke smoke = so.GetComponent<SOSmoke>();
        if (smoke != null)
        {
            smoke.StopSmoke(5f);
        }
    }

    /// <summary>
    /// An empty shelf makes this a no-op, so closing an empty dishwasher starts no wash.
    /// </summary>
    private void HandleOnDishwasherTrigger(bool opened)
    {
        if (smallObjects.Count > 0)
        {
            if (!opened) //closed
            {
                Wash();
            }
            else if (wasWashed) //only if previously washed opened
            {
                //Run after wash is finished and play star effect
                for (int i = 0; i < smallObjects.Count; i++)
                {
                    effect[i] = HouseController.Instance.EffectManager.PlayPoolingEffect(EffectsType.CleaningSplashStar, particleAnchor.position, particleAnchor.rotation, 0, particleAnchor);
                }
                Invoke("StopStarEffect", 1f);
            }
        }
    }

    private void StopStarEffect()
    {
        for (int i = 0; i < effect.Length; i++)
        {
            if (effect[i] != null)
            {
                HouseController.Instance.EffectManager.StopPoolingEffect(effect[i]);
            }
            effect[i] = null;
        }
    }

    private void Wash()
    {
        // wasWashed is only ever set to true, so after one wash every later opening with objects
        // inside plays the star effect.
        wasWashed = true;
        dishWasher.Lock();
        dishWasher.transform.DOShakePosition(1, 0.01f, 30).SetDelay(0.8f);
        StartCoroutine("WavesAnimation");
        Invoke("UnlockDishwasher", cleaningTime);
        isWashing = true;
        m_soundPlayer.Play("SO_F@DishwasherRunning");
    }

    private void UnlockDishwasher()
    {
        dishWasher.Unlock();
        // Releases the lock taken in Wash, then triggers the furniture once more.
        dishWasher.Trigger();
        
        for (int i = 0; i < smallObjects.Count; i++)
        {
            //Add smoke and clean containers
            SOSmoke.AddSmokeTo(smallObjects[i]);
        }
        for (int i = 0; i < smallObjects.Count; i++)
        {
            ICleanable cleanableContainer = smallObjects[i].GetComponent<ICleanable>();
            if (cleanableContainer != null)
            {
                cleanableContainer.Clean(true);
            }
        }
        waveRenderer.enabled = false;
        StopCoroutine("WavesAnimation");
        isWashing = false;
    }

    private void OnDestroy()
    {
        for (int i = 0; i < effect.Length; i++)
        {
            if(effect[i] != null)
            {
                HouseController.Instance.EffectManager.StopPoolingEffect(effect[i]);
            }
        }
    }

    /// <summary>
    /// Waits half a second, shows the wave at its default scale, and grows its Y scale to 0.65 over
    /// half the cleaning time (1.5 s for 3 s). It then scrolls the texture by 0.1 per frame until
    /// UnlockDishwasher stops the coroutine by name.
    /// </summary>
    IEnumerator WavesAnimation()
    {
        float xOffset = 0;
        yield return new WaitForSeconds(0.5f);
        waveRenderer.enabled = true;
        waveParent.localScale = waveParentDefaultScale;
        waveParent.DOScaleY(0.65f, cleaningTime / 2f);
        while (true)
        {
            // Reading material gives this renderer its own material instance, so only this
            // dishwasher's wave scrolls.
            waveRenderer.material.mainTextureOffset = new Vector2(xOffset, 0);
            xOffset += 0.1f;
            yield return null;
        }
    }

    private void OnDragStartHandler()
    {
        waveRenderer.enabled = false;
    }

    private void OnDragStopHandler()
    {
        // Only an ongoing wash restores the wave, so a drag that ends after the cycle leaves it
        // hidden.
        if (isWashing)
        {
            waveRenderer.enabled = true;
        }
    }
}
