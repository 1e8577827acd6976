using System;

/// <summary>
/// Saves a piece of furniture: besides the grid object's state, whether its toggle is open (doors,
/// lamps, machines), how full its bath is and which state its television or drawers are in.
/// </summary>
public class SavableFurniture : SavableGridObject
{
    public override void SaveGridObjectState()
    {
        base.SaveGridObjectState();

        ToggableBath bath = GetComponent<ToggableBath>();
        ToggableFurniture toggable = GetComponent<ToggableFurniture>();
        ToggableTelevision television = GetComponent<ToggableTelevision>();
        ToggableDrawer drawer = GetComponent<ToggableDrawer>();

        // A bath's toggle is its running tap, which is not kept; its water level is.
        Data.Opened = toggable != null && bath == null && toggable.Opened;
        Data.BathLevel = bath != null ? bath.BathLevel : 0f;
        Data.TelevisionState = television != null ? television.CurrentState : ToggableTelevision.TelevisionState.FrontOne;
        Data.DrawerState = drawer != null ? drawer.CurrentState : ToggableDrawer.DrawerState.Closed;
    }

    /// <summary>
    /// The toggle is set without animation, a television's or drawer's state through its LoadState.
    /// A furniture state that fails to apply is logged and the furniture is still placed.
    /// </summary>
    public override void LoadGridObjectState()
    {
        base.LoadGridObjectState();

        try
        {
            ToggableBath bath = GetComponent<ToggableBath>();
            ToggableTelevision television = GetComponent<ToggableTelevision>();
            ToggableDrawer drawer = GetComponent<ToggableDrawer>();
            if (bath != null)
            {
                if (Data.BathLevel > 0f)
                {
                    bath.LoadBathLevel(Data.BathLevel);
                }
            }
            else if (television != null)
            {
                if (Data.TelevisionState != ToggableTelevision.TelevisionState.FrontOne)
                {
                    television.LoadState(Data.TelevisionState);
                }
            }
            else if (drawer != null)
            {
                if (Data.DrawerState != ToggableDrawer.DrawerState.Closed)
                {
                    drawer.LoadState(Data.DrawerState);
                }
            }
            else if (Data.Opened)
            {
                ToggableFurniture toggable = GetComponent<ToggableFurniture>();
                if (toggable != null)
                {
                    toggable.UpdateState(true);
                }
            }
        }
        catch (Exception e)
        {
            AR.Logger.LogWarning("Failed restoring the state of " + name + ": " + e.Message);
        }
    }
}
