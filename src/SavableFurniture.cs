using System;

/// <summary>
/// Saves a piece of furniture: besides the grid object's state, whether its toggle is open (doors,
/// lamps, machines) and how full its bath is.
/// </summary>
public class SavableFurniture : SavableGridObject
{
    public override void SaveGridObjectState()
    {
        base.SaveGridObjectState();

        ToggableBath bath = GetComponent<ToggableBath>();
        ToggableFurniture toggable = GetComponent<ToggableFurniture>();

        // A bath's toggle is its running tap, which is not kept; its water level is.
        Data.Opened = toggable != null && bath == null && toggable.Opened;
        Data.BathLevel = bath != null ? bath.BathLevel : 0f;
    }

    /// <summary>
    /// The toggle is set without animation. A furniture state that fails to apply is logged and
    /// the furniture is still placed.
    /// </summary>
    public override void LoadGridObjectState()
    {
        base.LoadGridObjectState();

        try
        {
            ToggableBath bath = GetComponent<ToggableBath>();
            if (bath != null)
            {
                if (Data.BathLevel > 0f)
                {
                    bath.LoadBathLevel(Data.BathLevel);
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
