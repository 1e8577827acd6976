using System.Collections;
using UnityEngine;

/// <summary>
/// Steam rising from a small object that has just been cooked, filled with hot coffee or washed.
/// AddSmokeTo puts it on the object (or restarts the one it has) and the smoke follows the object
/// until StopSmoke fades it out; then the component removes itself.
/// </summary>
public class SOSmoke : MonoBehaviour
{
    private PoolingEffectPair _smokeEffect;
    private Coroutine _stopRoutine;

    public static SOSmoke AddSmokeTo(SmallObject so)
    {
        SOSmoke smoke = so.GetComponent<SOSmoke>();
        if (smoke == null)
        {
            smoke = so.gameObject.AddComponent<SOSmoke>();
        }
        smoke.StartSmoke();
        return smoke;
    }

    /// <summary>
    /// The smoke stops rising at once and what is left fades over duration seconds, after which the
    /// effect goes back to the pool and this component is removed.
    /// </summary>
    public void StopSmoke(float duration)
    {
        if (_smokeEffect == null)
        {
            return;
        }

        if (_stopRoutine != null)
        {
            StopCoroutine(_stopRoutine);
        }

        if (_smokeEffect.Instance)
        {
            ParticleSystem[] particleSystems = _smokeEffect.Instance.GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < particleSystems.Length; i++)
            {
                particleSystems[i].Stop();
            }
        }

        _stopRoutine = StartCoroutine(FinishSmoke(duration));
    }

    private void StartSmoke()
    {
        if (_stopRoutine != null)
        {
            StopCoroutine(_stopRoutine);
            _stopRoutine = null;
        }

        ReleaseEffect();

        if (HouseController.Instance != null && HouseController.Instance.EffectManager != null)
        {
            _smokeEffect = HouseController.Instance.EffectManager.PlayPoolingEffect(EffectsType.Smoke, transform.position, Quaternion.identity, 0f, transform);
        }
    }

    private IEnumerator FinishSmoke(float duration)
    {
        if (duration > 0f)
        {
            yield return new WaitForSeconds(duration);
        }
        _stopRoutine = null;
        ReleaseEffect();
        Destroy(this);
    }

    private void ReleaseEffect()
    {
        if (_smokeEffect != null)
        {
            if (HouseController.Instance != null && HouseController.Instance.EffectManager != null)
            {
                HouseController.Instance.EffectManager.StopPoolingEffect(_smokeEffect);
            }
            _smokeEffect = null;
        }
    }

    private void OnDestroy()
    {
        ReleaseEffect();
    }
}
