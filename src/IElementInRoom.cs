using UnityEngine;

/// <summary>
/// An element tinted by its room's light.
/// </summary>
public interface IElementInRoom
{
    void UpdateLightValue(Color color);
}
