/*
 * Base for per-scene controllers. Awake registers the instance as the single static current
 * controller, destroying and logging any second one, and the static getters return it, cast for
 * subclasses. Initialize and the DoOn hooks are public for a loader to call; when
 * ARLoader.CurrentScene is still None, Awake sets it to this scene's type and runs that sequence
 * itself. DoOnLoadingStart disables raycasts and the event system, and DoOnLoadingScreenOut
 * re-enables them and subscribes to the UI's trigger event. Subclasses extend through the virtual
 * hooks.
 */
using PL;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using AR;
using ZenvoRix;
using DG.Tweening;

public class SceneController : MonoBehaviour, IInitializable
{
    [SerializeField, FormerlySerializedAs("sceneType"), EasyEditor.Inspector(order = 1)]
    protected  SceneType SceneType;

    private static SceneController _currentSceneController;

    public static T GetCurrentSceneController<T>() where T : SceneController {
        // Casts the shared instance; null gives null, and a controller of another subclass throws
        // InvalidCastException.
        return (T)_currentSceneController;
    }

    public static SceneController GetCurrentSceneController() {
        return _currentSceneController;
    }

    protected void Awake() {
        if (_currentSceneController != null)
        {
            AR.Logger.LogError("Only one SceneController can be in a scene. This SceneController will be destroyed.");
            // Destroy removes only this component and takes effect after the frame, so Awake still
            // runs the scene check below.
            Destroy(this);
        }
        else
        {
            _currentSceneController = this;
        }

        if (IsFirstSceneToBePlayed())
        {
            // Scene opened directly: runs the loader steps itself, in loader order.
            EmulateARLoaderCalls();
        }
        else if (ARLoader.CurrentScene != SceneType)
        {
            Debug.LogWarning("The scene type of this SceneController is " + SceneType + ". It is different from the one you were trying to load : " + ARLoader.CurrentScene + ".");
        }
    }

    private void EmulateARLoaderCalls()
    {
        ARLoader.CurrentScene = SceneType;
        Initialize();
        DoOnSceneLoaded();
        DoOnLoaderFadeOut();
        DoOnLoadingScreenOut();
    }

    public void Initialize()
    {
        InitializeTweenWithNoEffectIfAlreadyInitialized();

        InitializeInternal();

        InGameUI.GetCurrentUI();

        Debug.Log("initialized");
    }

    private static bool IsFirstSceneToBePlayed()
    {
        // SceneType here names the enum type, not the field, since the method is static.
        return ARLoader.CurrentScene == SceneType.None;
    }

    protected virtual void InitializeInternal()
    {
    }

    private static void InitializeTweenWithNoEffectIfAlreadyInitialized()
    {
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
    }

    protected virtual void OnDestroy()
    {
        // A duplicate destroyed in Awake leaves the registered controller in place.
        if (this == _currentSceneController)
        {
            _currentSceneController = null;
        }
    }

    public virtual void DoOnSceneLoaded()
    {
        PersistentSoundManager.Instance.StopAndPlayMusic(SceneType);
    }

    public virtual void DoOnLoaderFadeOut()
    {
    }

    protected virtual void HandleOnUIElementTriggered(UIElement uiElement)
    {
    }

    public static void DoOnLoadingStart()
    {
        // Static, so it works while no controller is current.
        DPRaycaster.DisableRaycast();
        EventSystem.current.enabled = false;
    }

    public virtual void DoOnLoadingScreenIn()
    {
        if (DPInput.Instance != null)
        {
            DPInput.Instance.CleanEvent();
        }
    }

    public virtual void DoOnLoadingScreenOut()
    {
        if (InGameUI.GetCurrentUI() != null)
        {
            InGameUI.GetCurrentUI().OnUIElementTriggered += HandleOnUIElementTriggered;
        }
        DPRaycaster.EnableRaycast();
        EventSystem.current.enabled = true;
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Unity calls these private messages; subclasses extend through the virtual Child hooks.
        OnApplicationPauseChild(pauseStatus);
    }

    private void OnApplicationQuit()
    {
        OnApplicationQuitChild();
    }

    protected virtual void OnApplicationPauseChild(bool pauseStatus)
    {

    }

    protected virtual void OnApplicationQuitChild()
    {

    }
}
