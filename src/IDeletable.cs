using UnityEngine;

/// <summary>
/// An object that can be dragged onto the trash bin and deleted there.
/// </summary>
public interface IDeletable
{
    /// <summary>
    /// The finger that drags the object, so the bin can tell which object a pointer carries.
    /// </summary>
    int GetDraggingFingerID();
    bool IsDragCanceled();
    Transform GetModelTransform();
    /// <summary>
    /// The object hovers the bin: it shows that a release deletes it.
    /// </summary>
    void PreDelete();
    void CancelPreDelete();
    void StartDeleteAnimation();
    void DestroyDeletable();
}
