/*
 * One page of house slots: it holds whether neighbouring tiers exist and turns a slot index into a
 * world position. Slots are laid out from a first-house marker in rows of the scene controller's
 * ElementsPerRow, shifted by its OffsetBetweenHouses.
 */
using UnityEngine;

public class HouseSelectionTier : MonoBehaviour {

    [SerializeField]
    private Transform firstHouseDummy;

    [SerializeField]
    private Transform cameraDummy;

    private bool hasPreviousTier;
    private bool hasNextTier;

    public Transform FirstHouseDummy { get { return firstHouseDummy; } }
    public Transform CameraDummy { get { return cameraDummy; } }

    public bool HasPreviousTier() {
        return hasPreviousTier;
    }

    public bool HasNextTier() {
        return hasNextTier;
    }

    public void Init(bool hasPreviousTier, bool hasNextTier) {
        this.hasPreviousTier = hasPreviousTier;
        this.hasNextTier = hasNextTier;
    }

    /// <summary>
    /// Called when the tier after this one is removed by a deletion.
    /// </summary>
    public void RemoveNextTier() {
        hasNextTier = false;
    }

    public Vector3 GetHouseIdxPosition(int idx) {
        Vector3 firstHousePosition = firstHouseDummy.position;
        int elementsPerRow = HouseSelectionSceneController.Instance.ElementsPerRow;
        // For example, with 3 per row, slot 4 is column 1 and row 1, which gives x + 0.43, y − 0.4
        // and z − 1 with the default offsets.
        int column = idx % elementsPerRow;
        int row = idx / elementsPerRow;
        Vector2 offsetBetweenHouses = HouseSelectionSceneController.Instance.OffsetBetweenHouses;
        //Houses after the first line are a bit behind it
        float posZ = (idx <= 2) ? firstHousePosition.z : firstHousePosition.z - 1f;
        return new Vector3(firstHousePosition.x + column * offsetBetweenHouses.x, firstHousePosition.y - row * offsetBetweenHouses.y, posZ);
    }
}
