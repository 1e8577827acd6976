/*
 * Shows or hides the back and trash buttons of the house selection screen.
 */
using UnityEngine;

public class HouseSelectionUI : ARGameUI {
    [SerializeField]
    protected GameObject backButton;
    [SerializeField]
    protected GameObject trashButton;

    public void SetBackButtonVisible(bool visible) {
        backButton.gameObject.SetActive(visible);
    }

    public void SetTrashButtonVisible(bool visible) {
        trashButton.gameObject.SetActive(visible);
    }
}
