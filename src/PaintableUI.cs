using UnityEngine;

/// <summary>
/// UI of the paintable house. Its next-action button is the InventoryButton, which opens the
/// inventory of cards (the child inventory panel over its background).
/// </summary>
public class PaintableUI : InHouseUI
{
    protected const string InventoryButtonID = "InventoryButton";

    [SerializeField]
    private GameObject inventoryPanel;

    [SerializeField]
    private GameObject background;

    protected override string NextActionButtonID
    {
        get { return InventoryButtonID; }
    }

    public void ShowInventory()
    {
        HideInventoryButton();
        if (background != null)
        {
            background.SetActive(true);
        }
        if (inventoryPanel != null)
        {
            inventoryPanel.SetActive(true);
        }
    }

    public void HideInventoryButton()
    {
        SetUIElementVisible(InventoryButtonID, false);
    }

    /// <summary>
    /// Hides the inventory's background and panel once the shown card is done with.
    /// </summary>
    public void HideBackground()
    {
        if (background != null)
        {
            background.SetActive(false);
        }
        if (inventoryPanel != null)
        {
            inventoryPanel.SetActive(false);
        }
    }
}
