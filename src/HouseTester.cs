/*
 * Draws an on-screen IMGUI test panel for the house scene. It has buttons that jump to each of
 * four rooms, plus buttons that toggle lists of prefabs grouped into Instantiator entries.
 * Pressing a prefab button either pops it out as a grid object through HouseController or spawns
 * it as a small object, then closes that list. Only the instantiator selected most recently may
 * show its list, so opening one closes any other that was open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HouseTester : ARTester
{
    #region Fields

    [SerializeField]
    private bool showRoomSelection = false;
    /// <summary>
    /// Instantiator whose button was pressed most recently; any other open list closes on the next
    /// draw.
    /// </summary>
    private Instantiator selectedInstantiator;
    [SerializeField]
    private List<Instantiator> furnitureInstantiators;
    [SerializeField]
    private List<Instantiator> consumableInstantiators;
    [SerializeField]
    private List<Instantiator> smallObjectsInstantiators;
    [SerializeField]
    private bool showInstantiators = true;
    [SerializeField]
    private bool showLoadSave = true;

    #endregion

    #region Serializable classes

    /// <summary>
    /// Serializable so its lists can be filled in the Inspector.
    /// </summary>
    [Serializable]
    public class Instantiator
    {
        public string id;
        public InstantiatorType type;
        public GameObject[] list;
        public bool show;

        /// <summary>
        /// Draws one button per prefab and returns true if any was pressed during this call.
        /// Vertical stacks buttons upward from 100 px above the bottom at the given x. Square
        /// ignores x and lays out rows of five from (150,150); for example, index 7 lands at x=350,
        /// y=200.
        /// </summary>
        public bool ShowList(float xPosition, DisplayType displayType)
        {
            bool anyObjectInstantiated = false;

            for (int i = 0; i < list.Length; i++)
            {
                float x = 0;
                float y = 0;

                if (displayType == DisplayType.Vertical)
                {
                    x = xPosition;
                    y = Screen.height - 100 - i*50;
                }
                else
                {
                    x = 150 + 100*(i%5);
                    y = 150 + 50*(i/5);
                }

                if (GUI.Button(new Rect(x, y, 100, 50), list[i].name))
                {
                    switch (type)
                    {
                        case InstantiatorType.GridObject:
                            InstantiateGridObject(list[i]);
                            break;

                        case InstantiatorType.SmallObject:
                            InstantiateSmallObject(list[i]);
                            break;
                    }
                    // A press counts as instantiated whatever the type, so the caller closes the
                    // list.
                    anyObjectInstantiated = true;
                }
            }

            return anyObjectInstantiated;
        }

        public enum DisplayType
        {
            Vertical, Square
        }

        private void InstantiateGridObject(GameObject go)
        {
            GridObject gridObject = GridObjectInstantiator.Instantiate(go);
            // A false return means the house did not accept the object, so the fresh instance is
            // destroyed.
            bool setCanEnter = HouseController.Instance.PopOutGridObject(gridObject);

            if (!setCanEnter)
            {
                Destroy(gridObject.gameObject);
            }
        }

        private void InstantiateSmallObject(GameObject go)
        {
            HouseController.Instance.SpawnSmallObject(go.GetComponent<SmallObject>());
        }
    }

    #endregion

    #region GUI

    private void OnGUI()
    {
        // GUI.Button returns true only on the click event, so each press flips the flag once.
        if (GUI.Button(new Rect(0, 200, 100, 50), "Go To Room"))
        {
            showRoomSelection = !showRoomSelection;
        }

        if (showRoomSelection)
        {
            ShowRoomSelection();
        }

        if (showInstantiators)
        {
            ShowConsumablesInstantiators();

            ShowSmallObjectsInstantiators();

            ShowFurnitureInstantiators();
        }

        if (showLoadSave)
        {
            ShowSavingOption();
        }
    }

    private void ShowFurnitureInstantiators()
    {
        for (int i = 0; i < furnitureInstantiators.Count; i++)
        {
            // Tabs start a quarter of the way across the bottom edge and are each a tenth of the
            // screen wide; with a width of 1000, tab 2 starts at x=450.
            float xButton = Screen.width/4 + (Screen.width/10)*i;
            if (GUI.Button(new Rect(xButton, Screen.height - 50, Screen.width / 10, 50), furnitureInstantiators[i].id))
            {
                // Pressing the same tab again hides its list; pressing another tab makes that one
                // the selected instantiator.
                furnitureInstantiators[i].show = !furnitureInstantiators[i].show;
                selectedInstantiator = furnitureInstantiators[i];
            }

            if (furnitureInstantiators[i].show)
            {
                if (selectedInstantiator == furnitureInstantiators[i])
                {
                    bool anyObjectInstantiated = furnitureInstantiators[i].ShowList(xButton, Instantiator.DisplayType.Vertical);
                    // The list hides itself after a prefab is chosen.
                    furnitureInstantiators[i].show = !anyObjectInstantiated;
                }
                else
                {
                    // A list left open by an earlier selection is closed.
                    furnitureInstantiators[i].show = false;
                }
            }
        }
    }

    private void ShowConsumablesInstantiators()
    {
        for (int i = 0; i < consumableInstantiators.Count; i++)
        {
            if (GUI.Button(new Rect(Screen.width - 100, 200, 100, 50), consumableInstantiators[i].id))
            {
                consumableInstantiators[i].show = !consumableInstantiators[i].show;
                selectedInstantiator = consumableInstantiators[i];
            }

            if (consumableInstantiators[i].show)
            {
                if (selectedInstantiator == consumableInstantiators[i])
                {
                    // Square layout ignores the x argument, so 0 is passed.
                    bool anyObjectInstantiated = consumableInstantiators[i].ShowList(0, Instantiator.DisplayType.Square);
                    consumableInstantiators[i].show = !anyObjectInstantiated;
                }
                else
                {
                    consumableInstantiators[i].show = false;
                }
            }
        }
    }

    private void ShowSmallObjectsInstantiators()
    {
        for (int i = 0; i < smallObjectsInstantiators.Count; i++)
        {
            // Uses the same show and select logic as the furniture tabs, from a fixed spot below
            // the consumables button.
            if (GUI.Button(new Rect(Screen.width - 100, 250, 100, 50), smallObjectsInstantiators[i].id))
            {
                smallObjectsInstantiators[i].show = !smallObjectsInstantiators[i].show;
                selectedInstantiator = smallObjectsInstantiators[i];
            }

            if (smallObjectsInstantiators[i].show)
            {
                if (selectedInstantiator == smallObjectsInstantiators[i])
                {
                    bool anyObjectInstantiated = smallObjectsInstantiators[i].ShowList(0, Instantiator.DisplayType.Square);
                    smallObjectsInstantiators[i].show = !anyObjectInstantiated;
                }
                else
                {
                    smallObjectsInstantiators[i].show = false;
                }
            }
        }

    }

    private void ShowRoomSelection()
    {
        // The else-if chain stops at the first pressed button, so there is at most one GoToRoom
        // call per GUI event.
        if (GUI.Button(new Rect(0, 250, 100, 50), "Bottom left"))
        {
            HouseController.Instance.GoToRoom(RoomPosition.BottomLeftRoom, true);
        }
        else if (GUI.Button(new Rect(0, 300, 100, 50), "Bottom right"))
        {
            HouseController.Instance.GoToRoom(RoomPosition.BottomRightRoom, true);
        }
        else if (GUI.Button(new Rect(0, 350, 100, 50), "Top left"))
        {
            HouseController.Instance.GoToRoom(RoomPosition.TopLeftRoom, true);
        }
        else if (GUI.Button(new Rect(0, 400, 100, 50), "Top right"))
        {
            HouseController.Instance.GoToRoom(RoomPosition.TopRightRoom, true);
        }
    }

    private void ShowSavingOption()
    {
        if (GUI.Button(new Rect(Screen.width / 2f - 200, 0, 200, 50), "Save"))
        {
        }
    }

    #endregion
}
