using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Scene controller of the Start screen: when the scene has loaded it sets up the splash (house,
/// animals, furniture textures, logo) and plays it.
/// </summary>
public class StartSceneController : SceneController
{
    [FormerlySerializedAs("splashSceneAnimations")] [SerializeField] private SplashSceneAnimations _splashSceneAnimations;

    public override void DoOnSceneLoaded()
    {
        base.DoOnSceneLoaded();
        _splashSceneAnimations.Init();
        _splashSceneAnimations.PlayAnimations();
    }
}
