using UnityEngine;

/// <summary>
/// Something a dropped small object can be given to (a shelf, an animal, a wardrobe). Returns
/// whether the object was taken.
/// </summary>
public interface ISOReceiver
{
    bool ReceiveSmallObject(SmallObject smallObject, Vector3 position);
    void DetachSmallObject(SmallObject smallObject);
}
