/*
 * Builds the list of selection houses from saved data, or from made-up entries in fake mode. Each
 * house is created at its slot and initialised with its list position.
 */
using System.Collections.Generic;
using UnityEngine;

public class HousesLoader : MonoBehaviour {

    [SerializeField]
    private bool fakeModeOn;
    [SerializeField]
    private int fakeHouseNum = 4;

    private List<SelectionHouseController> selectionHouses;
    private List<SaverManager.HouseDataInfo> savedHousesInfo;

    /// <summary>
    /// Fake mode creates fakeHouseNum entries with ids 0 upward, no picture and skin 0.
    /// </summary>
    private void LoadHousesInfo() {
        savedHousesInfo = new List<SaverManager.HouseDataInfo>();

        if (fakeModeOn) {
            int numHouses = fakeHouseNum;
            for (int i = 0; i < numHouses; i++) {
                savedHousesInfo.Add(new SaverManager.HouseDataInfo(i, null, 0));
            }
        }
        else {
            savedHousesInfo = SaverManager.Instance.GetHouseDataInfoList();
        }
    }

    public List<SelectionHouseController> LoadHouses() {
        LoadHousesInfo();
        // Loads the house prefab once before any house is created.
        SelectionHouseInstantiator.Init();

        selectionHouses = new List<SelectionHouseController>();
        for (int i = 0; i < savedHousesInfo.Count; i++) {
            SelectionHouseController selectionHouse = SelectionHouseInstantiator.InstantiateSelectionHouse(i);
            // The loop index becomes the house's HouseIdx, so list position and index start out
            // equal.
            selectionHouse.Init(i, savedHousesInfo[i]);
            selectionHouses.Add(selectionHouse);
        }

        return selectionHouses;
    }
}
