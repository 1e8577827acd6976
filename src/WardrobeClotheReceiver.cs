/*
 * Accepts a dropped Clothe only while the wardrobe is free: the wardrobe hangs a copy, the copy is
 * added to the current room and the dropped object is destroyed. Any other object, or a dropped
 * clothe while the wardrobe is full, returns false.
 */
using UnityEngine;

public class WardrobeClotheReceiver : SOReceiver
{
    private Wardrobe wardrobe;

    private void Start()
    {
        wardrobe = GetComponent<Wardrobe>();
    }

    protected override bool ReceiveSmallObjectInternal(SmallObject smallObject, Vector3 position)
    {
        bool isDone = false;
        if (smallObject is Clothe && wardrobe.IsFree())
        {
            Clothe clothe = (Clothe)smallObject;
            Clothe newClothe = wardrobe.GenerateAClothe(clothe);
            HouseController.Instance.AddNewSOToRoom(newClothe, HouseController.Instance.CurrentRoom.RoomPosition, true);
            Destroy(clothe.gameObject);
            isDone = true;
        }
        return isDone;
    }
}
