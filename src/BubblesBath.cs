/*
 * Spawns pooled bubble effects at random spots over this object's renderer while enabled, and
 * tints every child particle renderer with the bath's last light colour. SetBubblesEnabled starts
 * or stops the BubblesRising coroutine by name; disabling also stops every effect spawned so far
 * and clears the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BubblesBath : MonoBehaviour
{
    [SerializeField] GridObject bath;

    Renderer basePlaneRenderer;
    Vector2 effectBounds;

    Color lastLightValue;

    //particle object list
    List<PoolingEffectPair> bubblesEffectsList;

    void Awake()
    {
        basePlaneRenderer = GetComponent<Renderer>();

        // Half-ranges for the random offset: x covers the middle half of the width, z the full
        // depth. A 2 by 1 plane gives x and z both in -0.5 to 0.5.
        effectBounds = new Vector2(basePlaneRenderer.bounds.size.x / 4, basePlaneRenderer.bounds.size.z / 2);

        bubblesEffectsList = new List<PoolingEffectPair>(3);

        bath.OnUpdateLightValue += OnUpdateLightValueHandler;
    }

    public void SetBubblesEnabled(bool enabled)
    {
        if (enabled)
        {
            // Started by string name so the StopCoroutine call below can stop it by the same name.
            StartCoroutine("BubblesRising");
        }
        else
        {
            StopCoroutine("BubblesRising");

            if (HouseController.Instance == null)
                return;

            for (int i = 0; i < bubblesEffectsList.Count; ++i) {
                HouseController.Instance.EffectManager.StopPoolingEffect(bubblesEffectsList[i]);
            }
            bubblesEffectsList.Clear();
        }
    }

    IEnumerator BubblesRising()
    {
        while (true)
        {
            // The int overload of Random.Range excludes the maximum, so the wait is 1 to 4 whole
            // seconds.
            yield return new WaitForSeconds(Random.Range(1, 5));

            Vector3 offsetPos = new Vector3(Random.Range(-effectBounds.x, effectBounds.x), 0f, Random.Range(-effectBounds.y, effectBounds.y));
            Vector3 bubblesPos = basePlaneRenderer.transform.position + offsetPos;
            PoolingEffectPair effectPair = HouseController.Instance.EffectManager.PlayPoolingEffect(EffectsType.BathBubbles, bubblesPos, Quaternion.Euler(Vector3.zero), 0, basePlaneRenderer.transform,2f);
            bubblesEffectsList.Add(effectPair);
            // Tints the new effect at once, because the light colour may not change again soon.
            UpdateLightInChildren();
        }
    }

    private void OnUpdateLightValueHandler(Color color)
    {
        lastLightValue = color;
        UpdateLightInChildren();
    }

    private void UpdateLightInChildren()
    {
        ParticleSystemRenderer[] particlesRenderers = GetComponentsInChildren<ParticleSystemRenderer>();
        foreach (ParticleSystemRenderer particleRenderer in particlesRenderers)
        {
            // lastLightValue is the default Color until the bath first reports a light value.
            ARTools.ColorTools.TrySetColorButAlpha(particleRenderer.material, "_TintColor", lastLightValue);
        }
    }
}
