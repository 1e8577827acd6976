/*
 * Converts a room between its live scene objects (a RoomController and the components on it) and a
 * serializable RoomData snapshot, in both directions. ToData gathers the room position, placed
 * grid objects, free small objects, window states, and floor and wall data. LoadData rebuilds grid
 * objects, small objects, windows, floor and walls in that order. When loading, it finds the room
 * again through HouseController by the saved RoomPosition, so that room must already exist in the
 * house. Grid objects load in three passes so that furniture is placed before the animals that sit
 * on it.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoomDataConverter
{

    /// <summary>
    /// Windows are refreshed through SaveWindowState during this call, but floor and wall data are
    /// read from the SavableFloor and SavableWall components as they stand, so SaveFloorState and
    /// SaveWallState must run first if the current textures are to be captured.
    /// </summary>
    public static RoomData ToData(RoomController roomController)
    {
        RoomData roomData = new RoomData();

        roomData.RoomPosition = roomController.RoomPosition;
        roomData.GridObjectDataList = SaveGridObjects(roomController);
        roomData.SmallObjectDataList = SaveSmallObjects(roomController);
        roomData.WindowDataList = SaveWindowsState(roomController);
        roomData.FloorData = SaveFloorState(roomController);
        roomData.WallData = SaveWallState(roomController);
        return roomData;
    }


    /// <summary>
    /// Every list in roomData must be non-null, since each loader reads its Count directly.
    /// Windows, floor and walls are not created here; their saved state is applied to the existing
    /// room found by RoomPosition.
    /// </summary>
    public static void LoadData(RoomData roomData)
    {
        LoadGridObjects(roomData);
        LoadSmallObjects(roomData);
        LoadWindowState(roomData);
        LoadFloorState(roomData);
        LoadWallState(roomData);
    }

    #region To Data

    private static List<GridObjectData> SaveGridObjects(RoomController roomController)
    {
        List<GridObjectData> gridObjectsData = new List<GridObjectData>();

        for (int i = 0; i < roomController.GridObjects.Count; i++)
        {
            // Objects for which IsNotPlacedOnGrid returns true are dropped from the snapshot.
            if (!roomController.GridObjects[i].IsNotPlacedOnGrid())
            {
                gridObjectsData.Add(GridObjectDataConverter.ToData(roomController.GridObjects[i]));
            }
        }

        return gridObjectsData;
    }



    private static List<SmallObjectData> SaveSmallObjects(RoomController roomController)
    {
        List<SmallObjectData> smallObjectsData = new List<SmallObjectData>();

        for (int i = 0; i < roomController.SmallObjects.Count; i++)
        {
            // Small objects that report ShouldBeSavedInsideGridObject are left out of the room's
            // list; each object must carry a SavableSO component.
            if (!roomController.SmallObjects[i].GetComponent<SavableSO>().ShouldBeSavedInsideGridObject())
            {
                // Saving changes the live scene: every small object that is kept is reparented
                // under HouseController's ElementsInHouseParent.
                roomController.SmallObjects[i].transform.parent = HouseController.Instance.ElementsInHouseParent;
                smallObjectsData.Add(SmallObjectDataConverter.ToData(roomController.SmallObjects[i]));
            }
        }
        return smallObjectsData;
    }


    private static List<WindowData> SaveWindowsState(RoomController roomController)
    {
        List<WindowData> windowsData = new List<WindowData>();

        SavableWindow temporarySavableWindow = null;

        for (int i = 0; i < roomController.Windows.Length; i++)
        {
            // Each window must have a SavableWindow. SaveWindowState refreshes its Data first, and
            // the component's own WindowData object is what goes into the list.
            temporarySavableWindow = roomController.Windows[i].GetComponent<SavableWindow>();
            temporarySavableWindow.SaveWindowState();

            windowsData.Add(temporarySavableWindow.Data);
        }

        return windowsData;
    }

    private static FloorData SaveFloorState(RoomController roomController)
    {
        SavableFloor savable = roomController.GetComponent<SavableFloor>();
        // Returns the component's own FloorData instance, so later changes to the component's data
        // also appear in this RoomData.
        return savable.Data;
    }

    private static WallData SaveWallState(RoomController roomController)
    {
        SavableWall savable = roomController.GetComponent<SavableWall>();
        return savable.Data;
    }

    #endregion


    #region To Instance

    private static void LoadGridObjects(RoomData roomData)
    {
        List<IAnimalObject> animals;
        List<IFurnitureObject> furnitures;

        // Instantiate everything first, so that PlaceAnimals can search the complete furniture
        // list whichever order the entries were saved in.
        InstantiateGridObjects(roomData, out animals, out furnitures);
        PlaceFurnitures(roomData, furnitures);
        PlaceAnimals(roomData, furnitures, animals);
    }

    private static void InstantiateGridObjects(RoomData roomData, out List<IAnimalObject> animals, out List<IFurnitureObject> furnitures)
    {
        animals = new List<IAnimalObject>();
        furnitures = new List<IFurnitureObject>();

        for (int i = 0; i < roomData.GridObjectDataList.Count; i++)
        {
            try
            {
                IGridObject gridObject = GridObjectDataConverter.ToInstance(roomData.GridObjectDataList[i]);
                // A null result from ToInstance is skipped silently. Any instance that is not an
                // animal is filed as furniture.
                if (gridObject != null)
                {
                    if (gridObject is IAnimalObject)
                    {
                        animals.Add(gridObject as IAnimalObject);
                    }
                    else
                    {
                        furnitures.Add((gridObject as IFurnitureObject));
                    }
                }
            }
            catch (System.Exception e)
            {
                // One entry that fails is logged with its GridObjectType, and the loop goes on
                // with the rest.
                AR.Logger.LogError("Failed to instantiate gridobject " + roomData.GridObjectDataList[i].GridObjectType + "\n" + e.Message + "\n" + e.StackTrace);
            }
        }
    }

    private static void PlaceFurnitures(RoomData roomData, List<IFurnitureObject> furnitures)
    {
        for (int i = 0; i < furnitures.Count; i++)
        {
            HouseController.Instance.LoadGridObject(furnitures[i] as GridObject, roomData.RoomPosition, true);
        }
    }

    private static void PlaceAnimals(RoomData roomData, List<IFurnitureObject> furnitures, List<IAnimalObject> animals)
    {
        for (int i = 0; i < animals.Count; i++)
        {
            // The animal's link to furniture comes from its SavableAnimal. Null means a
            // free-standing animal, which is placed on the grid directly.
            InteractiveFurnitureData furnitureData = (animals[i] as AnimalOnGrid).GetComponent<SavableAnimal>().InteractiveFurnitureData;
            if (furnitureData == null)
            {
                HouseController.Instance.LoadGridObject(animals[i] as GridObject, roomData.RoomPosition, true);
            }
            else
            {
                // The animal is matched by comparing the furniture Position with the saved
                // FurniturePosition. If no furniture matches, for example because it failed to
                // instantiate, the animal is never placed.
                for (int j = 0; j < furnitures.Count; j++)
                {
                    if (furnitures[j].Position == furnitureData.FurniturePosition)
                    {
                        // An animal on furniture is loaded with false rather than true. It is then
                        // handed to the furniture's InteractiveFurniture, and FurnitureInUse is
                        // set to point back to that furniture.
                        HouseController.Instance.LoadGridObject(animals[i] as GridObject, roomData.RoomPosition, false);
                        (furnitures[j] as FurnitureOnGrid).GetComponent<InteractiveFurniture>().LoadAnimal(animals[i] as AnimalOnGrid);
                        animals[i].FurnitureInUse = (furnitures[j] as FurnitureOnGrid).GetComponent<InteractiveFurniture>();
                    }
                }
            }
        }
    }


    private static void LoadSmallObjects(RoomData roomData)
    {
        for (int i = 0; i < roomData.SmallObjectDataList.Count; i++)
        {
            // Each small object has its own try block, so one failure is only logged as a warning
            // and the rest still load.
            try
            {
                SmallObject instance = SmallObjectDataConverter.ToInstance(roomData.SmallObjectDataList[i]);
                HouseController.Instance.LoadSmallObject(instance, roomData.RoomPosition);
            }
            catch (System.Exception e)
            {
                AR.Logger.LogWarning("error occured while loading object : \n" + e.Message + "\n" + e.StackTrace);
            }
        }
    }


    private static void LoadWindowState(RoomData roomData)
    {
        SavableWindow savableWindow = null;
        for (int i = 0; i < roomData.WindowDataList.Count; i++)
        {
            // Saved windows are matched to scene windows by id. A WindowData whose ID matches no
            // window is ignored, and every window sharing that id receives the same data.
            RoomController roomController = HouseController.Instance.GetRoomByPosition(roomData.RoomPosition);
            for (int j = 0; j < roomController.Windows.Length; j++)
            {
                try
                {
                    savableWindow = roomController.Windows[j].GetComponent<SavableWindow>();
                    if (savableWindow.id == roomData.WindowDataList[i].ID)
                    {
                        savableWindow.Data = roomData.WindowDataList[i];
                        savableWindow.LoadWindowState();
                    }
                }
                catch (System.Exception e)
                {
                    AR.Logger.LogWarning("error occured while loading object : \n" + e.Message + "\n" + e.StackTrace);
                }
            }
        }
    }

    private static void LoadFloorState(RoomData roomData)
    {
        // The room must exist at RoomPosition and carry a SavableFloor, otherwise this throws,
        // because this step has no try block.
        SavableFloor savable = HouseController.Instance.GetRoomByPosition(roomData.RoomPosition).GetComponent<SavableFloor>();
        savable.Data = roomData.FloorData;
        savable.LoadFloorState();
    }

    private static void LoadWallState(RoomData roomData)
    {
        SavableWall savable = HouseController.Instance.GetRoomByPosition(roomData.RoomPosition).GetComponent<SavableWall>();
        savable.Data = roomData.WallData;
        savable.LoadWallState();
    }

    #endregion
}
