/*
 * Stores a room's wall texture choice as WallData on the RoomController's GameObject. Saving keeps
 * an inventory WallId when WallFloorInventory recognises the texture; otherwise it saves the
 * texture through SaverManager once and remembers the returned ARWallId. Loading applies ARWallId
 * first, then WallId.
 */
using UnityEngine;

public class SavableWall : MonoBehaviour
{
    public WallFloorInventory wallFloorInventory;

    private WallData data;

    #region Getter/Setter

    public WallData Data
    {
        get
        {
            if (data == null)
            {
                // Unlike SavableFloor, this logs a warning when it creates the default. Calling
                // LoadWallState with no data therefore logs twice: once in LoadWallState and once
                // here.
                AR.Logger.LogWarning("No data was set to this SavableWall. Default data will be created.");
                data = new WallData();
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

    
    #endregion

    // Save
    public void SaveWallState()
    {
        Texture2D wallTexture = RoomController.GetWallsTexture();

        WallFloorInventory.WallId wallId = wallFloorInventory.GetWallId(wallTexture);
        // When the texture is not recognised and ARWallId is already set, nothing new is written
        // and the existing stored texture is kept.
        if (wallId != WallFloorInventory.WallId.Undetermined)
        {
            Data.WallId = wallId;
        }
        else  if (string.IsNullOrEmpty(Data.ARWallId))
        {
            Data.ARWallId = SaverManager.Instance.SaveARTexture(Blackboard.Instance.currentHouseID, wallTexture);
        }
    }


    /// <summary>
    ///     This method load is default texture according to id and change the walls texture.
    /// </summary>
    public void LoadWallState()
    {
        if (data == null)
        {
            AR.Logger.LogWarning("No data was set to this SavableFloor. You should first assign data before to load the state.");
        }

        // A stored AR texture wins over WallId. Default data, with Undetermined and null, leaves
        // the walls untouched.
        if(Data.ARWallId != null)
        {
            RoomController.SetWallsTexture(SaverManager.Instance.LoadARTexture(Blackboard.Instance.currentHouseID, Data.ARWallId), true);
        }
        else if(Data.WallId != WallFloorInventory.WallId.Undetermined)
        {
            RoomController.SetWallsTexture(wallFloorInventory.GetWallTexture(Data.WallId.ToString()).texture, true);
        }
    }



    public void DeleteARTexture()
    {
        if (Data.ARWallId != null)
        {
            SaverManager.Instance.DeleteARTexture(Blackboard.Instance.currentHouseID, Data.ARWallId);
            // Clearing the id after deletion makes later loads fall back to WallId.
            Data.ARWallId = null;
        }
    }
}

[System.Serializable]
public class WallData
{
    public WallFloorInventory.WallId WallId = WallFloorInventory.WallId.Undetermined;
    public string ARWallId;

    public override string ToString()
    {
        return string.Format("[WallData : Wallid : {0}, ARWallId : {1}]", WallId, ARWallId);
    }
}
