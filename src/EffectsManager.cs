using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the house's particle effects from one prefab per EffectsType. Pooled effects can run
/// many at a time: each play takes an instance from the type's pool (or makes one), places it,
/// starts its particle systems after the delay, and returns it to the pool when stopped or when
/// its duration (if positive) ends. A single effect has one instance per type that is moved and
/// restarted on each play. Initialize reads the prefab list (a play before it runs reads it then).
/// </summary>
public class EffectsManager : MonoBehaviour
{
    [Serializable]
    public class EffectPrefab
    {
        public EffectsType type;
        public GameObject prefab;
    }

    [SerializeField]
    private List<EffectPrefab> effectPrefabs = new List<EffectPrefab>();

    private Dictionary<EffectsType, GameObject> _prefabs;
    private Dictionary<EffectsType, Stack<GameObject>> _pools;
    private Dictionary<EffectsType, GameObject> _singleEffects;
    private Dictionary<EffectsType, Coroutine> _singleEffectRoutines;
    private HashSet<EffectsType> _missingPrefabsLogged;

    public void Initialize()
    {
        _prefabs = new Dictionary<EffectsType, GameObject>();
        _pools = new Dictionary<EffectsType, Stack<GameObject>>();
        _singleEffects = new Dictionary<EffectsType, GameObject>();
        _singleEffectRoutines = new Dictionary<EffectsType, Coroutine>();
        _missingPrefabsLogged = new HashSet<EffectsType>();

        if (effectPrefabs == null)
        {
            return;
        }

        for (int i = 0; i < effectPrefabs.Count; i++)
        {
            if (effectPrefabs[i] != null && effectPrefabs[i].prefab != null)
            {
                _prefabs[effectPrefabs[i].type] = effectPrefabs[i].prefab;
            }
        }
    }

    /// <summary>
    /// Plays a pooled effect at the given pose, under parent (or under this manager when null).
    /// A duration of -1 keeps it running until StopPoolingEffect.
    /// </summary>
    public PoolingEffectPair PlayPoolingEffect(EffectsType type, Vector3 position, Quaternion rotation, float delay, Transform parent, float duration = -1f)
    {
        EnsureInitialized();
        GameObject instance = TakeFromPool(type);
        PoolingEffectPair pair = new PoolingEffectPair(type, instance);

        if (instance == null)
        {
            return pair;
        }

        Place(instance, position, rotation, parent);

        if (delay <= 0f)
        {
            StartParticles(instance);
        }

        if (delay > 0f || duration > 0f)
        {
            pair.PendingRoutine = StartCoroutine(RunPoolingEffect(pair, delay, duration));
        }

        return pair;
    }

    public void StopPoolingEffect(PoolingEffectPair effect)
    {
        if (effect == null || effect.Stopped)
        {
            return;
        }

        effect.Stopped = true;

        if (effect.PendingRoutine != null)
        {
            StopCoroutine(effect.PendingRoutine);
            effect.PendingRoutine = null;
        }

        // An effect parented to an object that has been destroyed went with it; nothing is left to
        // give back to the pool.
        if (effect.Instance)
        {
            StopParticles(effect.Instance);
            effect.Instance.SetActive(false);
            effect.Instance.transform.parent = transform;
            GetPool(effect.Type).Push(effect.Instance);
        }
    }

    public void PlaySingleEffect(EffectsType type, Vector3 position, Quaternion rotation, float delay, Transform parent)
    {
        EnsureInitialized();
        GameObject instance;
        if (!_singleEffects.TryGetValue(type, out instance) || !instance)
        {
            instance = CreateInstance(type);
            if (instance == null)
            {
                return;
            }
            _singleEffects[type] = instance;
        }

        StopSingleEffect(type);
        Place(instance, position, rotation, parent);

        if (delay <= 0f)
        {
            StartParticles(instance);
        }
        else
        {
            _singleEffectRoutines[type] = StartCoroutine(StartSingleEffectAfterDelay(type, instance, delay));
        }
    }

    public void StopSingleEffect(EffectsType type)
    {
        EnsureInitialized();
        Coroutine routine;
        if (_singleEffectRoutines.TryGetValue(type, out routine))
        {
            if (routine != null)
            {
                StopCoroutine(routine);
            }
            _singleEffectRoutines.Remove(type);
        }

        GameObject instance;
        if (_singleEffects.TryGetValue(type, out instance) && instance)
        {
            StopParticles(instance);
            instance.SetActive(false);
        }
    }

    private IEnumerator RunPoolingEffect(PoolingEffectPair pair, float delay, float duration)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);

            if (pair.Instance)
            {
                StartParticles(pair.Instance);
            }
        }

        if (duration > 0f)
        {
            yield return new WaitForSeconds(duration);
            pair.PendingRoutine = null;
            StopPoolingEffect(pair);
        }
        else
        {
            pair.PendingRoutine = null;
        }
    }

    private IEnumerator StartSingleEffectAfterDelay(EffectsType type, GameObject instance, float delay)
    {
        yield return new WaitForSeconds(delay);
        _singleEffectRoutines.Remove(type);
        if (instance)
        {
            StartParticles(instance);
        }
    }

    private void EnsureInitialized()
    {
        if (_prefabs == null)
        {
            Initialize();
        }
    }

    private GameObject TakeFromPool(EffectsType type)
    {
        Stack<GameObject> pool = GetPool(type);
        while (pool.Count > 0)
        {
            GameObject pooled = pool.Pop();
            if (pooled)
            {
                return pooled;
            }
        }

        return CreateInstance(type);
    }

    private Stack<GameObject> GetPool(EffectsType type)
    {
        Stack<GameObject> pool;
        if (!_pools.TryGetValue(type, out pool))
        {
            pool = new Stack<GameObject>();
            _pools[type] = pool;
        }
        return pool;
    }

    private GameObject CreateInstance(EffectsType type)
    {
        GameObject prefab;
        if (!_prefabs.TryGetValue(type, out prefab) || prefab == null)
        {
            // Logged once per type; the caller still gets a handle it can stop.
            if (_missingPrefabsLogged.Add(type))
            {
                AR.Logger.LogWarning("EffectsManager has no prefab for the effect " + type);
            }
            return null;
        }

        GameObject instance = Instantiate(prefab);
        instance.name = prefab.name;
        instance.SetActive(false);
        instance.transform.parent = transform;
        return instance;
    }

    private void Place(GameObject instance, Vector3 position, Quaternion rotation, Transform parent)
    {
        instance.transform.parent = parent != null ? parent : transform;
        instance.transform.position = position;
        instance.transform.rotation = rotation;
    }

    private static void StartParticles(GameObject instance)
    {
        instance.SetActive(true);
        ParticleSystem[] particleSystems = instance.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < particleSystems.Length; i++)
        {
            particleSystems[i].Play();
        }
    }

    private static void StopParticles(GameObject instance)
    {
        ParticleSystem[] particleSystems = instance.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < particleSystems.Length; i++)
        {
            particleSystems[i].Stop();
        }
    }
}
