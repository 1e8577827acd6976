using System;

/// <summary>
/// Turns the house into save data and back, room by room through RoomDataConverter.
/// </summary>
public static class HouseDataConverter
{
    private static readonly RoomPosition[] RoomPositions =
    {
        RoomPosition.BottomLeftRoom, RoomPosition.TopLeftRoom, RoomPosition.BottomRightRoom, RoomPosition.TopRightRoom
    };

    /// <summary>
    /// The skin is the one the house is shown with (the Blackboard's), and each room that the house
    /// has is saved.
    /// </summary>
    public static HouseData ToData(HouseController houseController)
    {
        HouseData houseData = new HouseData();
        houseData.HouseSkinID = Blackboard.Instance.currentHouseSkinID;

        for (int i = 0; i < RoomPositions.Length; i++)
        {
            RoomController roomController = houseController.GetRoomByPosition(RoomPositions[i]);
            if (roomController != null)
            {
                houseData.RoomDataList.Add(RoomDataConverter.ToData(roomController));
            }
        }

        return houseData;
    }

    /// <summary>
    /// Fills the rooms of the house in the scene. A room the house does not have is skipped, and a
    /// room that fails to load is logged so the other rooms still load.
    /// </summary>
    public static void LoadData(HouseData houseData)
    {
        if (houseData.RoomDataList == null)
        {
            return;
        }

        for (int i = 0; i < houseData.RoomDataList.Count; i++)
        {
            RoomData roomData = houseData.RoomDataList[i];
            if (roomData == null || HouseController.Instance.GetRoomByPosition(roomData.RoomPosition) == null)
            {
                AR.Logger.LogWarning("The house has no room for the saved room " + (roomData == null ? "null" : roomData.RoomPosition.ToString()));
                continue;
            }

            try
            {
                RoomDataConverter.LoadData(roomData);
            }
            catch (Exception e)
            {
                AR.Logger.LogError("Failed loading room " + roomData.RoomPosition + "\n" + e.Message + "\n" + e.StackTrace);
            }
        }
    }
}
