/*
 * Stores a room's floor texture choice as FloorData on the same GameObject as its RoomController.
 * Saving records an inventory FloorId when WallFloorInventory recognises the current texture.
 * Otherwise it stores the texture through SaverManager under the current house ID and keeps the
 * returned ARFloorId. Loading applies ARFloorId first and falls back to FloorId.
 */
using UnityEngine;

public class SavableFloor : MonoBehaviour
{
    public WallFloorInventory wallFloorInventory;

    private FloorData data;

    public FloorData Data
    {
        get
        {
            // Created lazily, so Data never returns null. A default FloorData has FloorId
            // Undetermined and a null ARFloorId, and loading it leaves the floor unchanged.
            if (data == null)
            {
                data = new FloorData();
            }
            return data;
        }
        set
        {
            data = value;
        }
    }

    private RoomController roomController;
    private RoomController RoomController { get { if (roomController == null) { roomController = GetComponent<RoomController>(); } return roomController; } }


    public void SaveFloorState()
    {
        Texture2D currentFloor = RoomController.GetFloorTexture();

        WallFloorInventory.FloorId floorId = wallFloorInventory.GetFloorId(currentFloor);
        // An ARFloorId that is already set is reused, so an unrecognised texture is written
        // through SaverManager only once.
        if (floorId != WallFloorInventory.FloorId.Undetermined)
        {
            Data.FloorId = floorId;
        }
        else if (string.IsNullOrEmpty(Data.ARFloorId))
        {
            Data.ARFloorId = SaverManager.Instance.SaveARTexture(Blackboard.Instance.currentHouseID, currentFloor);
        }
    }

    public void LoadFloorState()
    {
        if (data == null)
        {
            // Only a warning is logged; loading goes on with the default data that the Data getter
            // creates.
            AR.Logger.LogWarning("No data was set to this SavableFloor. You should first assign data before to load the state.");
        }

        // ARFloorId is checked before FloorId, so a stored texture takes precedence over an
        // inventory id.
        if (Data.ARFloorId != null)
        {
            RoomController.SetFloorTexture(SaverManager.Instance.LoadARTexture(Blackboard.Instance.currentHouseID, Data.ARFloorId), true);
        }
        else if (Data.FloorId != WallFloorInventory.FloorId.Undetermined)
        {
            RoomController.SetFloorTexture(wallFloorInventory.GetFloorTexture(Data.FloorId.ToString()).texture, true);
        }
    }



    public void DeleteARTexture()
    {
        if (Data.ARFloorId != null)
        {
            SaverManager.Instance.DeleteARTexture(Blackboard.Instance.currentHouseID, Data.ARFloorId);
            // Clearing the id makes later loads fall back to FloorId.
            Data.ARFloorId = null;
        }
    }
}

[System.Serializable]
public class FloorData
{
    public WallFloorInventory.FloorId FloorId = WallFloorInventory.FloorId.Undetermined;
    public string ARFloorId;
}
