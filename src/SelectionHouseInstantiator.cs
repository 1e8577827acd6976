/*
 * Creates selection houses from one prefab loaded into static state. Init must run before
 * InstantiateSelectionHouse. Each house is parented under the scene controller's houses parent and
 * placed at the slot for its index. The scene controller therefore has to be the current one when
 * houses are created.
 */
using UnityEngine;

public class SelectionHouseInstantiator {

    private const string selectionHousePath = "HouseSelection/SelectionHouse";

    private static Object selectionHouseObject;

    public static void Init() {
        selectionHouseObject = ResourcesManager.Instance.Load(selectionHousePath);
    }

    public static SelectionHouseController InstantiateSelectionHouse(int houseIdx) {
        // Fails if Init hasn't loaded the prefab yet.
        GameObject selectionHouseGO = Object.Instantiate(selectionHouseObject) as GameObject;
        SelectionHouseController selectionHouse = selectionHouseGO.GetComponent<SelectionHouseController>();
        selectionHouse.gameObject.name = "House";
        selectionHouse.transform.parent = HouseSelectionSceneController.Instance.HousesParent;
        selectionHouse.transform.position = HouseSelectionSceneController.Instance.GetPositionForHouseIdx(houseIdx);
        return selectionHouse;
    }
}
