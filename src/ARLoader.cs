using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the game's scenes by SceneType and drives the scene controller's loader hooks. The
/// scene's name is the name of the SceneType value.
/// </summary>
public static class ARLoader
{
    private static bool _waitingForSceneLoaded;

    /// <summary>
    /// The scene being loaded or played. None until the first load; a scene opened directly sets
    /// it from its SceneController.
    /// </summary>
    public static SceneType CurrentScene { get; set; }

    /// <summary>
    /// The scene that was current before the last TryToLoadScene.
    /// </summary>
    public static SceneType PreviousScene { get; private set; }

    /// <summary>
    /// Input is switched off at once; the scene loads at the end of the frame, and the new scene's
    /// controller then gets DoOnLoadingScreenIn, Initialize, DoOnSceneLoaded, DoOnLoaderFadeOut
    /// and DoOnLoadingScreenOut, in that order.
    /// </summary>
    public static void TryToLoadScene(SceneType sceneType)
    {
        SceneController.DoOnLoadingStart();

        PreviousScene = CurrentScene;
        CurrentScene = sceneType;

        // One subscription per pending load, so two requests in one frame run the hooks once.
        if (!_waitingForSceneLoaded)
        {
            _waitingForSceneLoaded = true;
            SceneManager.sceneLoaded += HandleOnSceneLoaded;
        }

        AR.Logger.Log("Loading scene " + sceneType + " (from " + PreviousScene + ").");
        SceneManager.LoadScene(sceneType.ToString());
    }

    private static void HandleOnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        SceneManager.sceneLoaded -= HandleOnSceneLoaded;
        _waitingForSceneLoaded = false;

        // A load that was not this loader's (the pending one was dropped) leaves the scene alone.
        if (scene.name != CurrentScene.ToString())
        {
            return;
        }

        SceneController sceneController = SceneController.GetCurrentSceneController();
        if (sceneController == null)
        {
            // A scene without a controller has nobody to turn input back on, so it is done here.
            AR.Logger.LogWarning("The scene " + CurrentScene + " has no SceneController.");
            ZenvoRix.DPRaycaster.EnableRaycast();
            return;
        }

        sceneController.DoOnLoadingScreenIn();
        sceneController.Initialize();
        sceneController.DoOnSceneLoaded();
        sceneController.DoOnLoaderFadeOut();
        sceneController.DoOnLoadingScreenOut();
    }
}
