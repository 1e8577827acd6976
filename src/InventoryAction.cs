using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// The inventory of the paintable mode, run as two sub actions: SelectAction shows the inventory
/// until a card is picked, then ShowAction shows that card's model, painted, on a rotator until
/// it is confirmed. Going on from the show, or back from the selection, ends the inventory and
/// hands over to the scene's other action (the house).
/// </summary>
public class InventoryAction : TAction
{
    /// <summary>
    /// The card picked in the selection (set by SelectAction).
    /// </summary>
    [HideInInspector]
    public InventoryElement inventoryElement;

    /// <summary>
    /// The texture painted on the shown model: the picked card's own painting when it has one.
    /// </summary>
    public Texture2D paint;

    [FormerlySerializedAs("selectAction")] [SerializeField] private SelectAction _selectAction;
    [FormerlySerializedAs("showAction")] [SerializeField] private ShowAction _showAction;

    private SubInventoryAction _currentSubAction;

    protected override void InitImplementation()
    {
        _selectAction.SetDelegate(this);
        _showAction.SetDelegate(this);
        _selectAction.Init();
        _showAction.Init();
    }

    protected override void StartActionImplementation()
    {
        inventoryElement = null;
        StartSubAction(_selectAction);
    }

    protected override void ActionEndImplementation()
    {
        StopCurrentSubAction();
        // Left from the selection too (back), the inventory's panel and background go with it.
        InGameUI.GetCurrentUI<PaintableUI>().HideBackground();
    }

    protected override void InterruptActionImplementation()
    {
        StopCurrentSubAction();
    }

    /// <summary>
    /// From the selection to the show of the picked card; from the show out of the inventory.
    /// </summary>
    public void GoNextAction()
    {
        if (_currentSubAction == _selectAction)
        {
            if (inventoryElement != null && inventoryElement.Paint != null)
            {
                paint = inventoryElement.Paint;
            }
            StartSubAction(_showAction);
        }
        else if (_currentSubAction == _showAction)
        {
            LeaveInventory(true);
        }
    }

    /// <summary>
    /// From the show back to the selection; from the selection out of the inventory.
    /// </summary>
    public void GoPreviousAction()
    {
        if (_currentSubAction == _showAction)
        {
            StartSubAction(_selectAction);
        }
        else if (_currentSubAction == _selectAction)
        {
            LeaveInventory(false);
        }
    }

    private void StartSubAction(SubInventoryAction subAction)
    {
        StopCurrentSubAction();
        _currentSubAction = subAction;
        _currentSubAction.StartAction();
    }

    private void StopCurrentSubAction()
    {
        if (_currentSubAction != null)
        {
            SubInventoryAction subAction = _currentSubAction;
            _currentSubAction = null;
            subAction.InterruptAction();
        }
    }

    private void LeaveInventory(bool forward)
    {
        ActionEnd();
        HouseSceneController sceneController = SceneController.GetCurrentSceneController<HouseSceneController>();
        if (forward)
        {
            sceneController.GoToNextAction();
        }
        else
        {
            sceneController.GoToPreviousAction();
        }
    }
}
