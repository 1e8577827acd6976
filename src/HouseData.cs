using System.Collections.Generic;

/// <summary>
/// A saved house: its skin and the content of each room. Saved as content.json in the house's
/// folder; the house selection reads HouseSkinID straight from that file, so it stays a top-level
/// field.
/// </summary>
[System.Serializable]
public class HouseData
{
    public int HouseSkinID;
    public List<RoomData> RoomDataList = new List<RoomData>();
}
