/*
 * Links a WindowBase on the same GameObject to a serializable WindowData. SaveWindowState copies
 * the window state and the id into Data, and LoadWindowState calls Init and then reapplies them.
 * Curtain state is handled only for WindowWithCurtainsBase windows. RoomDataConverter matches
 * saved data back to windows by this id.
 */
using UnityEngine;

public class SavableWindow : MonoBehaviour
{
    /// <summary>
    /// This must be unique!
    /// </summary>
    public int  id;

    private WindowData data;


    private WindowBase window;
    private WindowBase Window { get { if (window == null) { window = GetComponent<WindowBase>(); } return window; } }



    public WindowData Data
    {
        get
        {
            if (data == null)
            {
                data = new WindowData();
            }
            return data;
        }
        set
        {
            data = value;
        }
    }



    public void SaveWindowState()
    {
        Data.WindowState = Window.WindowState;
        Data.ID = id;
        // This reads the window field, which is filled because the Window property was read on the
        // line before; the order matters. For windows without curtains, CurtainState keeps
        // whatever value it had.
        if(window is WindowWithCurtainsBase){
            Data.CurtainState = (window as WindowWithCurtainsBase).CurtainState;
        }
    }

    public void LoadWindowState()
    {
        if(data == null)
        {
            AR.Logger.LogWarning("No data was set to this SavableWindow. You should first assign data before to load the state.");
        }

        // Init runs before the saved state is applied, on every load.
        Window.Init();
        Window.SetWindowsState(Data.WindowState);
        if (window is WindowWithCurtainsBase){
            (window as WindowWithCurtainsBase).SetCurtainState(Data.CurtainState);
        }
    }
    
}



[System.Serializable]
public class WindowData
{
    /// <summary>
    /// Stays int.MinValue until SaveWindowState copies the component's id.
    /// </summary>
    public int ID = int.MinValue;
    public WindowState WindowState;
    public CurtainState CurtainState;

    public override string ToString()
    {
        return string.Format("[WindowData : id : {0}, windowState : {1}, curtainState : {2}]",
                                        ID, WindowState, CurtainState);
    }
}
