/*
 * Plays a pooled fire effect at its own transform through the house effect manager and keeps the
 * returned handle so StopFire, also run from OnDestroy, can stop it.
 */
using UnityEngine;

public class StoveFire : MonoBehaviour
{
    [SerializeField]
    private int id;
    private PoolingEffectPair effect;

    public int Id
    {
        get
        {
            return id;
        }
    }

    public void PlayFire()
    {
        effect = HouseController.Instance.EffectManager.PlayPoolingEffect(EffectsType.Fire, transform.position, transform.rotation, 0f, transform, -1f);
    }

    private void OnDestroy()
    {
        StopFire();
    }

    public void StopFire()
    {
        if (effect != null)
        {
            // The controller or its manager can already be gone during teardown, so in that case
            // the stop is skipped instead of dereferencing null.
            if (HouseController.Instance != null && HouseController.Instance.EffectManager != null)
            {
                HouseController.Instance.EffectManager.StopPoolingEffect(effect);
            }
        }
        else
        {
            AR.Logger.LogError("You are trying to turn off fire effect which was not played.");
        }
    }
}
