/*
 * Heats and cools a heater's colour along with the furniture's open and close. Opening tweens the
 * material's _ObjectColor to targetColor, and closing tweens it back to originColor. The furniture
 * stays locked during each tween and unlocks when the tween completes. If the material lacks that
 * property, it unlocks at once.
 */
using UnityEngine;
using DG.Tweening;
using ZenvoRix.Extension;

public class ToggableHeater : ToggableFurniture
{
    public enum HeaterState
    {
        Idle,
        Open
    }
    [SerializeField] private Transform particlePosition;
    [SerializeField] private Renderer m_heaterRenderer;
    [SerializeField] private Color originColor;
    [SerializeField] private Color targetColor;
    private HeaterState heaterState;
    private Tween heatTweener;

    protected override void Close(bool immediatly = false)
    {
        base.Close(immediatly);
        CoolDown();
    }

    protected override void Open(bool immediatly = false)
    {
        base.Open(immediatly);
        HeatUp();
    }

    private void HeatUp()
    {
        // Only an idle heater heats, so repeated opens do nothing until a cool-down has completed.
        if (heaterState == HeaterState.Idle)
        {
            heaterState = HeaterState.Open;
            Lock();
            if (m_heaterRenderer.sharedMaterial.HasProperty("_ObjectColor"))
            {
                heatTweener =
                m_heaterRenderer.material.DOColor(targetColor, "_ObjectColor", 1f).OnComplete(Unlock);
            }
            else
            {
                Unlock();
            }
           
        }
    }
    private void CoolDown()
    {
        Lock();
        // Cooling from Open takes 1 second; cooling from Idle takes 0.25 seconds.
        float time = (heaterState != HeaterState.Open) ? 0.25f : 1f;
        if (m_heaterRenderer.sharedMaterial.HasProperty("_ObjectColor"))
        {
            heatTweener =
                m_heaterRenderer.material.DOColor(originColor, "_ObjectColor", time)
                    .OnComplete(OnCoolDownComplete);
        }
        else
        {
            OnCoolDownComplete();
        }
    }

    private void OnCoolDownComplete()
    {
        // Returning to Idle here lets the next Open heat again.
        heaterState = HeaterState.Idle;
        Unlock();
    }

    private void OnDestroy()
    {
        heatTweener.Kill();
    }
}
