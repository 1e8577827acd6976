using UnityEngine;

/// <summary>
/// Handle of one pooled effect played by EffectsManager: the effect type and the pooled instance
/// playing it. Give it back to EffectsManager.StopPoolingEffect to stop the effect; stopping an
/// effect that has already ended (for example after its duration) does nothing.
/// </summary>
public class PoolingEffectPair
{
    public PoolingEffectPair(EffectsType type, GameObject instance)
    {
        Type = type;
        Instance = instance;
    }

    public EffectsType Type { get; private set; }

    /// <summary>
    /// The pooled effect object; null when no prefab is set for the type.
    /// </summary>
    public GameObject Instance { get; private set; }

    /// <summary>
    /// True once the effect has been stopped and its instance returned to the pool.
    /// </summary>
    public bool Stopped { get; set; }

    /// <summary>
    /// The delayed start or timed stop of this effect, if one is pending.
    /// </summary>
    public Coroutine PendingRoutine { get; set; }
}
