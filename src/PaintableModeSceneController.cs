using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Scene controller of the paintable mode: the house (HouseAction) and the inventory
/// (InventoryAction), where a card is picked and its painted model shown. The two actions take
/// turns: leaving either one starts the other.
/// </summary>
public class PaintableModeSceneController : HouseSceneController
{
    [FormerlySerializedAs("inventoryAction")] [SerializeField] private InventoryAction _inventoryAction;

    public static bool IsPaintableScene()
    {
        return ARLoader.CurrentScene == SceneType.PaintableModeScreen;
    }

    public static bool IsDesignScene()
    {
        return ARLoader.CurrentScene == SceneType.DesignerModeScreen;
    }

    protected override void InitActions()
    {
        base.InitActions();
        _inventoryAction.Init();
    }

    public override void GoToNextAction()
    {
        base.GoToNextAction();
        SwitchAction();
    }

    public override void GoToPreviousAction()
    {
        base.GoToPreviousAction();
        SwitchAction();
    }

    /// <summary>
    /// House is the house action; any other default starts in the inventory.
    /// </summary>
    protected override void StartActionByDefaultAction()
    {
        StartHouseSceneAction(DefaultHouseAction == HouseActionType.House ? (TAction)HouseAction : _inventoryAction);
    }

    private void SwitchAction()
    {
        if (CurrentAction == HouseAction)
        {
            StartHouseSceneAction(_inventoryAction);
        }
        else if (CurrentAction == _inventoryAction)
        {
            StartHouseSceneAction(HouseAction);
        }
    }

    /// <summary>
    /// Kills every DOTween tween in the app, as the designer scene does when it closes.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        DOTween.KillAll();
    }
}
