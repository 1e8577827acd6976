using DG.Tweening;
using UnityEngine;

/// <summary>
/// UI of the house scenes (designer and paintable). Its buttons are child UIButtons found by
/// ElementID: BackButton, ConfirmButton, ZoomOutButton, TrashButton, FlipCameraButton and the
/// button that goes to the next action (GoToNextActionButton, else this scene's own next-action
/// button). The room arrows are the child SwitchRoomUI.
/// </summary>
public class InHouseUI : InGameUI
{
    protected const string BackButtonID = "BackButton";
    protected const string ConfirmButtonID = "ConfirmButton";
    protected const string ZoomOutButtonID = "ZoomOutButton";
    protected const string TrashButtonID = "TrashButton";
    protected const string FlipCameraButtonID = "FlipCameraButton";
    protected const string GoToNextActionButtonID = "GoToNextActionButton";
    protected const string StartScanButtonID = "StartScanButton";

    protected UIButton FlipCameraButton;

    private SwitchRoomUI _switchRoomUI;

    public InHouseUI()
    {
    }

    /// <summary>
    /// In the designer the next action is the scan, so its button is the StartScanButton.
    /// </summary>
    protected virtual string NextActionButtonID
    {
        get { return StartScanButtonID; }
    }

    protected override void InitializeUIElements()
    {
        base.InitializeUIElements();
        FlipCameraButton = GetUIElement(FlipCameraButtonID) as UIButton;
        _switchRoomUI = GetComponentInChildren<SwitchRoomUI>(true);
    }

    public void SetBackButtonVisible(bool visible)
    {
        SetUIElementVisible(BackButtonID, visible);
    }

    public void SetConfirmButtonVisible(bool visible)
    {
        SetUIElementVisible(ConfirmButtonID, visible);
    }

    public void SetZoomOutButtonVisible(bool visible)
    {
        SetUIElementVisible(ZoomOutButtonID, visible);
    }

    public void SetTrashButtonVisible(bool visible)
    {
        SetUIElementVisible(TrashButtonID, visible);
    }

    public void SetGoToNextActionButtonVisible(bool visible)
    {
        UIElement nextActionButton = GetNextActionButton();
        if (nextActionButton == null)
        {
            return;
        }
        if (visible)
        {
            nextActionButton.Show();
        }
        else
        {
            nextActionButton.Hide();
        }
    }

    protected UIElement GetNextActionButton()
    {
        UIElement nextActionButton = GetUIElement(GoToNextActionButtonID);
        if (nextActionButton == null)
        {
            nextActionButton = GetUIElement(NextActionButtonID);
        }
        return nextActionButton;
    }

    /// <summary>
    /// Shows the arrows towards the rooms next to roomPosition.
    /// </summary>
    public void ShowArrows(RoomPosition roomPosition)
    {
        if (_switchRoomUI != null)
        {
            _switchRoomUI.ShowArrows(roomPosition);
        }
    }

    public void HideArrows()
    {
        if (_switchRoomUI != null)
        {
            _switchRoomUI.HideArrows();
        }
    }

    /// <summary>
    /// The trash bin is set up while visible (it looks up its model among its children) and then
    /// hidden until an object is dragged.
    /// </summary>
    public void InitTrashButton(HouseController houseController)
    {
        TrashButton trashButton = GetUIElement(TrashButtonID) as TrashButton;
        if (trashButton == null)
        {
            AR.Logger.LogWarning("InHouseUI: no TrashButton element.");
            return;
        }
        trashButton.Show();
        trashButton.Init(houseController);
        trashButton.Hide();
    }

    /// <summary>
    /// The trash bin's size as a fraction of the screen (x of the width, y of the height), from its
    /// RectTransform; zero without one.
    /// </summary>
    public Vector2 GetTrashbinSize()
    {
        UIElement trashButton = GetUIElement(TrashButtonID);
        if (trashButton == null || Screen.width <= 0 || Screen.height <= 0)
        {
            return Vector2.zero;
        }
        RectTransform rectTransform = trashButton.GetComponent<RectTransform>();
        if (rectTransform == null)
        {
            return Vector2.zero;
        }
        Vector2 size = rectTransform.sizeDelta;
        return new Vector2(size.x / Screen.width, size.y / Screen.height);
    }

    /// <summary>
    /// A short pulse that draws the eye to the confirm button.
    /// </summary>
    public void PlayConfirmButtonAnimation()
    {
        PlayPulse(GetUIElement(ConfirmButtonID), 1.2f, 0.15f, 2);
    }

    /// <summary>
    /// A few slow pulses of the scan button, inviting the player to scan a card.
    /// </summary>
    public void PlayScanButtonIdleAnimation()
    {
        PlayPulse(GetUIElement(StartScanButtonID), 1.1f, 0.5f, 6);
    }

    private static void PlayPulse(UIElement element, float scale, float duration, int loops)
    {
        if (element == null)
        {
            return;
        }
        Transform elementTransform = element.transform;
        elementTransform.DOKill(true);
        elementTransform.localScale = Vector3.one;
        elementTransform.DOScale(scale, duration).SetLoops(loops, LoopType.Yoyo).SetEase(Ease.InOutSine);
    }
}
