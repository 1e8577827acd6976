using UnityEngine;

/// <summary>
/// Creates a grid object from its prefab, ready to be placed: the copy keeps the prefab's name and
/// is initialized at once.
/// </summary>
public static class GridObjectInstantiator
{
    public static GridObject Instantiate(GameObject prefab)
    {
        GameObject instance = Object.Instantiate(prefab);
        instance.name = prefab.name;

        GridObject gridObject = instance.GetComponent<GridObject>();
        gridObject.Initialize();
        return gridObject;
    }
}
