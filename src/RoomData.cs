using System.Collections.Generic;

/// <summary>
/// A saved room, found again by its RoomPosition: its grid objects, the small objects lying free
/// in it, and the state of its windows, floor and walls.
/// </summary>
[System.Serializable]
public class RoomData
{
    public RoomPosition RoomPosition = RoomPosition.None;
    public List<GridObjectData> GridObjectDataList = new List<GridObjectData>();
    public List<SmallObjectData> SmallObjectDataList = new List<SmallObjectData>();
    public List<WindowData> WindowDataList = new List<WindowData>();
    public FloorData FloorData = new FloorData();
    public WallData WallData = new WallData();

    public RoomData()
    {
    }
}
