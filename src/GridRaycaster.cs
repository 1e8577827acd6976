using UnityEngine;

/// <summary>
/// The point of a grid object that decides which tile it is over: it sits above the middle of the
/// object's first (left) tile and moves with the dragged object. GridObjectDragger casts down from
/// it onto the room's grid.
/// </summary>
public class GridRaycaster : MonoBehaviour
{
    public Vector3 Position
    {
        get { return transform.position; }
    }
}
