using UnityEngine;

/// <summary>
/// A cup, glass or jug that holds a liquid. It is either empty or filled with CurrentLiquid, and
/// may keep a residue (DirtyLiquidType, Clean when there is none). Emptying it (drinking) leaves
/// the residue of what it held, except water; cleaning removes the residue and, when asked,
/// pours the liquid away too. The liquid and residue renderers show the state, tinted by liquid.
/// </summary>
public class LiquidContainer : MonoBehaviour
{
    public enum ContainerState
    {
        Empty,
        Fill
    }

    private const string ColorProperty = "_Color";

    [SerializeField]
    private Transform fillPoint;

    [SerializeField]
    private Renderer liquidRenderer;

    [SerializeField]
    private Renderer dirtRenderer;

    /// <summary>
    /// Largest tilt from upright, in degrees, at which the container can still be filled.
    /// </summary>
    [SerializeField]
    private float maxStandingTilt = 30f;

    [SerializeField]
    private LiquidType currentLiquid = LiquidType.Clean;

    [SerializeField]
    private LiquidType dirtyLiquidType = LiquidType.Clean;

    [SerializeField]
    private ContainerState containerState = ContainerState.Empty;

    public ContainerState _ContainerState
    {
        get { return containerState; }
    }

    public LiquidType CurrentLiquid
    {
        get { return currentLiquid; }
    }

    public LiquidType DirtyLiquidType
    {
        get { return dirtyLiquidType; }
    }

    /// <summary>
    /// Where a bottle pours from; the container itself when no point is set.
    /// </summary>
    public Transform FillPoint
    {
        get { return fillPoint != null ? fillPoint : transform; }
    }

    private void Awake()
    {
        UpdateVisuals();
    }

    public bool IsStandingUp()
    {
        return Vector3.Angle(transform.up, Vector3.up) <= maxStandingTilt;
    }

    /// <summary>
    /// Filling adds to whatever residue is there; only cleaning removes it.
    /// </summary>
    public void FillContainer(LiquidType liquidType)
    {
        if (liquidType == LiquidType.None || liquidType == LiquidType.Clean)
        {
            return;
        }

        currentLiquid = liquidType;
        containerState = ContainerState.Fill;
        UpdateVisuals();
    }

    public void EmptyContainer()
    {
        if (containerState == ContainerState.Fill && LeavesResidue(currentLiquid))
        {
            dirtyLiquidType = currentLiquid;
        }

        containerState = ContainerState.Empty;
        UpdateVisuals();
    }

    /// <summary>
    /// Removes the residue and, with emptyContainer, pours the liquid away (leaving no residue).
    /// Returns whether anything was cleaned.
    /// </summary>
    public bool CleanContainer(bool emptyContainer)
    {
        bool cleaned = false;

        if (IsDirty())
        {
            dirtyLiquidType = LiquidType.Clean;
            cleaned = true;
        }

        if (emptyContainer && containerState == ContainerState.Fill)
        {
            containerState = ContainerState.Empty;
            currentLiquid = LiquidType.Clean;
            cleaned = true;
        }

        UpdateVisuals();
        return cleaned;
    }

    public void SetState(LiquidType currentLiquid, LiquidType dirtyLiquid, ContainerState state)
    {
        this.currentLiquid = currentLiquid;
        dirtyLiquidType = dirtyLiquid == LiquidType.None ? LiquidType.Clean : dirtyLiquid;
        containerState = state;
        UpdateVisuals();
    }

    private bool IsDirty()
    {
        return dirtyLiquidType != LiquidType.Clean && dirtyLiquidType != LiquidType.None;
    }

    private static bool LeavesResidue(LiquidType liquidType)
    {
        return liquidType != LiquidType.Water && liquidType != LiquidType.Clean && liquidType != LiquidType.None;
    }

    private void UpdateVisuals()
    {
        bool filled = containerState == ContainerState.Fill && currentLiquid != LiquidType.None && currentLiquid != LiquidType.Clean;
        if (liquidRenderer != null)
        {
            liquidRenderer.enabled = filled;
            if (filled)
            {
                liquidRenderer.material.SetColor(ColorProperty, GetLiquidColor(currentLiquid));
            }
        }

        if (dirtRenderer != null)
        {
            dirtRenderer.enabled = IsDirty();
            if (IsDirty())
            {
                dirtRenderer.material.SetColor(ColorProperty, GetLiquidColor(dirtyLiquidType));
            }
        }
    }

    private static Color GetLiquidColor(LiquidType liquidType)
    {
        switch (liquidType)
        {
            case LiquidType.Water:
                return new Color(0.75f, 0.9f, 1f, 0.6f);
            case LiquidType.Coffee:
                return new Color(0.35f, 0.2f, 0.1f, 1f);
            case LiquidType.Juice:
                return new Color(1f, 0.6f, 0.1f, 1f);
            case LiquidType.Milk:
                return new Color(0.97f, 0.97f, 0.95f, 1f);
            default:
                return Color.white;
        }
    }
}
