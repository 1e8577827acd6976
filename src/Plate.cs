using UnityEngine;

/// <summary>
/// A plate that can carry a food stain. The stain colour is one of PlateColor (SetDirty with any
/// colour picks the nearest one) and is shown by the stain renderer. The dishwasher and the tap
/// clean it through ICleanable.
/// </summary>
public class Plate : MonoBehaviour, ICleanable
{
    private const string ColorProperty = "_Color";

    [SerializeField]
    private Renderer stainRenderer;

    [SerializeField]
    private PlateColor currentColor = PlateColor.Black;

    [SerializeField]
    private bool isDirty;

    public PlateColor CurrentColor
    {
        get { return currentColor; }
    }

    public bool IsDirty
    {
        get { return isDirty; }
    }

    private void Awake()
    {
        UpdateStain();
    }

    public void SetDirty(PlateColor color)
    {
        currentColor = color;
        isDirty = true;
        UpdateStain();
    }

    public void SetDirty(Color color)
    {
        SetDirty(GetNearestPlateColor(color));
    }

    /// <summary>
    /// Returns whether the plate was dirty; emptyContainer does not matter for a plate.
    /// </summary>
    public bool Clean(bool emptyContainer = false)
    {
        bool wasDirty = isDirty;
        isDirty = false;
        UpdateStain();
        return wasDirty;
    }

    private void UpdateStain()
    {
        if (stainRenderer != null)
        {
            stainRenderer.enabled = isDirty;
            if (isDirty)
            {
                stainRenderer.material.SetColor(ColorProperty, GetColor(currentColor));
            }
        }
    }

    private static PlateColor GetNearestPlateColor(Color color)
    {
        PlateColor nearest = PlateColor.Black;
        float nearestDistance = float.MaxValue;
        foreach (PlateColor plateColor in System.Enum.GetValues(typeof(PlateColor)))
        {
            Color candidate = GetColor(plateColor);
            float dr = candidate.r - color.r;
            float dg = candidate.g - color.g;
            float db = candidate.b - color.b;
            float distance = dr * dr + dg * dg + db * db;
            if (distance < nearestDistance)
            {
                nearestDistance = distance;
                nearest = plateColor;
            }
        }
        return nearest;
    }

    private static Color GetColor(PlateColor plateColor)
    {
        switch (plateColor)
        {
            case PlateColor.Brown:
                return new Color(0.45f, 0.3f, 0.15f);
            case PlateColor.Red:
                return new Color(0.8f, 0.15f, 0.1f);
            case PlateColor.Orange:
                return new Color(0.95f, 0.55f, 0.1f);
            case PlateColor.Yellow:
                return new Color(0.95f, 0.85f, 0.2f);
            case PlateColor.Green:
                return new Color(0.3f, 0.65f, 0.2f);
            default:
                return new Color(0.1f, 0.1f, 0.1f);
        }
    }
}
