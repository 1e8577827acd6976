using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Debug helper of GridTester: adds one of its grid object prefabs to the active grid, on the free
/// tiles nearest the grid's centre.
/// </summary>
public class ObjectAdder : MonoBehaviour
{
    [SerializeField]
    private List<GridObject> gridObjects = new List<GridObject>();

    private GridController _gridController;

    public int GetNumberOfObjects()
    {
        return gridObjects.Count;
    }

    public GridObject GetGridObjectAt(int index)
    {
        return gridObjects[index];
    }

    public void SetGrid(GridController gridController)
    {
        _gridController = gridController;
    }

    /// <summary>
    /// An object that finds no free place is destroyed again.
    /// </summary>
    public void AddObject(int index)
    {
        if (_gridController == null)
        {
            AR.Logger.LogWarning("ObjectAdder: no grid to add to.");
            return;
        }
        GridObject gridObject = GridObjectInstantiator.Instantiate(gridObjects[index].gameObject);
        _gridController.AddGridObject(gridObject);
        if (!_gridController.TryPlaceGridObject(new Vector2(0.5f, 0.5f), gridObject))
        {
            AR.Logger.LogWarning("ObjectAdder: no free place for " + gridObject.name + ".");
            Destroy(gridObject.gameObject);
        }
    }
}
