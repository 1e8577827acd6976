/*
 * An immediate-mode GUI for working with saved houses without the selection scene. It lists the
 * saved house ids, and its buttons create a new house id, delete the house whose id is typed, or
 * load it. The listed ids are refreshed on Awake and after each delete. Text in the field that is
 * not an integer makes int.Parse throw.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class HouseSelectionTester : MonoBehaviour {

    private void Awake() {
        UpdateHouseDataInfoList();
    }

    /// <summary>
    /// Builds one line per saved house id for the label drawn in OnGUI.
    /// </summary>
    private void UpdateHouseDataInfoList() {
        StringBuilder stringBuilder = new StringBuilder();
        List<SaverManager.HouseDataInfo> housesDataInfo = SaverManager.Instance.GetHouseDataInfoList();
        for (int i = 0; i < housesDataInfo.Count; i++) {
            stringBuilder.Append(housesDataInfo[i].id + "\n");
        }
        savedHouses = stringBuilder.ToString();
    }

    private string savedHouses;
    private string houseID = "0";
    private void OnGUI() {
        // Redrawn every GUI event; only one button per event is handled because of the else-if
        // chain.
        houseID = GUI.TextField(new Rect(200, 100, 100, 100), houseID);
        if (GUI.Button(new Rect(200, 0, 100, 100), "New House")) {
            // A new house takes the next id after the last created one; no skin is set here.
            Blackboard.Instance.currentHouseID = SaverManager.Instance.GetLastCreatedID() + 1;
            LoadNextScene();
        } else if (GUI.Button(new Rect(300, 0, 100, 100), "Delete House")) {
            // Deletes by the typed game id, then rebuilds the list so the label shows the change.
            SaverManager.Instance.DeleteHouse(int.Parse(houseID));
            UpdateHouseDataInfoList();
        } else if (GUI.Button(new Rect(400, 0, 100, 100), "Load House")) {
            Blackboard.Instance.currentHouseID = int.Parse(houseID);
            LoadNextScene();
        }

        GUI.Label(new Rect(200, 210, 300, 300), savedHouses);
    }

    private void LoadNextScene() {
        if (Blackboard.Instance.currentGameVersion == GameVersion.FullVersion) {
            ARLoader.TryToLoadScene(SceneType.DesignerModeScreen);
        } else {
            ARLoader.TryToLoadScene(SceneType.PaintableModeScreen);
        }
    }
}
