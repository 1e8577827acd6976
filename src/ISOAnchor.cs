using UnityEngine;

/// <summary>
/// A point where a small object is held; saved small objects find it again by AnchorId.
/// </summary>
public interface ISOAnchor
{
    int AnchorId { get; }
    Transform transform { get; }
}
