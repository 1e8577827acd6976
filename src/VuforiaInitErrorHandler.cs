/*
 * Registers a static handler for Vuforia initialisation errors on Initialize and unregisters it on
 * destroy. When an error occurs, the handler logs it and shows the camera-access panel.
 */
using Vuforia;
using UnityEngine;

public class VuforiaInitErrorHandler : MonoBehaviour 
{
    public void Initialize() 
    {
        VuforiaRuntime vuforia = VuforiaRuntime.Instance;
        vuforia.RegisterVuforiaInitErrorCallback(OnVuforiaInitializationError);
    }

    private void OnDestroy() 
    {
        VuforiaRuntime vuforia = VuforiaRuntime.Instance;
        vuforia.UnregisterVuforiaInitErrorCallback(OnVuforiaInitializationError);
    }

    private static void OnVuforiaInitializationError(VuforiaUnity.InitError initError) 
    {
        Debug.LogError("Vuforia could not be initialized : " + initError);   
        DisplayCameraNoAccessPopup();		
    }

    private static void DisplayCameraNoAccessPopup()
    {
        CameraAccessUI.LoadCameraAccessUI().DisplayPanel();
    }
}
