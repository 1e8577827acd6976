/*
 * On Awake it builds the grid of every GridCreator in the scene and activates the first one. It
 * draws an IMGUI panel with a hide/show toggle, one button per grid and one per object the
 * ObjectAdder offers. Activating a grid moves the camera to it and points the ObjectAdder at it.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ObjectAdder))]
public class GridTester : MonoBehaviour
{
    private GridController activeGridController;
    private ObjectAdder objectAdder;
    private bool interfaceHidden;
    private List<GridController> gridControllers = new List<GridController>();

    private void Awake()
    {
        // Fetched before CreateGrids because ActivateGrid uses it; RequireComponent makes sure the
        // component exists.
        objectAdder = GetComponent<ObjectAdder>();
        CreateGrids();
    }

    private void CreateGrids()
    {
        // Grids are numbered in FindObjectsOfType order, so this code does not fix which grid is
        // index 0.
        GridCreator[] gridCreators = GameObject.FindObjectsOfType<GridCreator>();

        foreach (var grid in gridCreators)
        {
            gridControllers.Add(grid.CreateGrid());
        }

        if (gridControllers.Count > 0)
        {
            ActivateGrid(0);
        }
    }

    private void OnGUI()
    {
        if (GUI.Button(new Rect(0, 0, 100, 50), interfaceHidden ? "Show" : "Hide"))
        {
            interfaceHidden = !interfaceHidden;
        }

        if (!interfaceHidden)
        {
            DisplayGridSelection();
            DisplayGridObjectAdder();
        }
    }

    private void DisplayGridSelection()
    {
        for (int i = 0; i < gridControllers.Count; i++)
        {
            // Grid buttons sit in a row starting at x 300, 100 px apart, e.g. Grid 2 at x 500.
            if (GUI.Button(new Rect(300 + (i * 100), 0, 100, 50), "Grid " + i))
            {
                ActivateGrid(i);
            }
        }
    }

    private void DisplayGridObjectAdder()
    {
        for (int i = 0; i < objectAdder.GetNumberOfObjects(); i++)
        {
            // Object buttons stack downward from y 100 in 50 px steps.
            if (GUI.Button(new Rect(0, 100 + 50 * i, 100, 50), objectAdder.GetGridObjectAt(i).name))
            {
                objectAdder.AddObject(i);
            }
        }
    }

    private void ActivateGrid(int index)
    {
        activeGridController = gridControllers[index];
        activeGridController.GridVisualizer.PlaceCamera();
        objectAdder.SetGrid(activeGridController);
    }
    /// <summary>
    /// Same steps as the index overload, for a controller that need not be in gridControllers.
    /// </summary>
    public void ActivateGrid(GridController gridController){
        activeGridController = gridController;
        activeGridController.GridVisualizer.PlaceCamera();
        objectAdder.SetGrid(activeGridController);
    }
}
