using UnityEngine;

/// <summary>
/// Turns a grid object into save data and back. The prefab is loaded by the saved kind's name from
/// GridObjects/Animals/ or GridObjects/Furnitures/, the folders CardsManager loads cards from.
/// </summary>
public static class GridObjectDataConverter
{
    private const string AnimalsPath = "GridObjects/Animals/";
    private const string FurnituresPath = "GridObjects/Furnitures/";

    /// <summary>
    /// Refreshes the object's save data from the scene and returns that same instance.
    /// </summary>
    public static GridObjectData ToData(GridObject gridObject)
    {
        SavableGridObject savable = gridObject.GetComponent<SavableGridObject>();
        savable.SaveGridObjectState();
        return savable.Data;
    }

    /// <summary>
    /// Creates the object and attaches the data without applying it: HouseController.LoadGridObject
    /// applies it when the object joins its room. Returns null when no prefab has that name.
    /// </summary>
    public static IGridObject ToInstance(GridObjectData data)
    {
        string prefabPath = GetPrefabPath(data.GridObjectType);
        GameObject prefab = ResourcesManager.Instance.Load<GameObject>(prefabPath);
        if (prefab == null)
        {
            AR.Logger.LogError("No grid object prefab at " + prefabPath);
            return null;
        }

        GridObject gridObject = GridObjectInstantiator.Instantiate(prefab);
        gridObject.GetComponent<SavableGridObject>().Data = data;
        return gridObject;
    }

    public static string GetPrefabPath(GridObjectType gridObjectType)
    {
        return (IsAnimal(gridObjectType) ? AnimalsPath : FurnituresPath) + gridObjectType;
    }

    /// <summary>
    /// The animals (adults then juniors) come first in GridObjectType, up to ZiggyJr.
    /// </summary>
    public static bool IsAnimal(GridObjectType gridObjectType)
    {
        return gridObjectType <= GridObjectType.ZiggyJr;
    }
}
