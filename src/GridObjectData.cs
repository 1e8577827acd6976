using System.Collections.Generic;

/// <summary>
/// A saved grid object: its kind (the prefab it is loaded from), its tile, its scanned texture and
/// the small objects its holders carry. Furniture adds its toggle state, bath level and
/// television or drawer state, animals their clothe and the furniture they sit in.
/// </summary>
[System.Serializable]
public class GridObjectData
{
    public GridObjectType GridObjectType;
    public Grid.Position Position;
    /// <summary>
    /// The scanned texture of a colourable card (or an animal's scanned clothe), stored in the
    /// house's arTextures folder; null for none.
    /// </summary>
    public string ARTextureId;
    public List<SmallObjectData> SmallObjectDataList = new List<SmallObjectData>();

    // Furniture
    public bool Opened;
    public float BathLevel;
    public ToggableTelevision.TelevisionState TelevisionState;
    public ToggableDrawer.DrawerState DrawerState;

    // Animals
    /// <summary>
    /// The clothe worn: 0 is none, -1 a scanned texture (ARTextureId), others the inventory id.
    /// </summary>
    public int ClotheTextureId;
    public InteractiveFurnitureData InteractiveFurnitureData;

    public override string ToString()
    {
        return string.Format("[GridObjectData: GridObjectType={0}, Position={1}, ARTextureId={2}, SmallObjects={3}]",
            GridObjectType, Position, ARTextureId, SmallObjectDataList == null ? 0 : SmallObjectDataList.Count);
    }
}
