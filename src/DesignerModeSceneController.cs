/*
 * Runs the designer-mode scene as a three-step cycle of house, scan and confirm actions over the
 * base house controller. It sets the actions up, combines the textures of the four rooms after a
 * short delay, and drives DeviceHelper every frame. Both singletons and all DOTween tweens are
 * torn down with the scene.
 */
using UnityEngine;
using System.Collections;
using DP;
using DP.SVG;
using Logger = DP.Logger;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using ZenvoRix;

public  class DesignerModeSceneController : HouseSceneController
{
    [FormerlySerializedAs("scanAction")] [SerializeField] private ScanAction _scanAction;
    [FormerlySerializedAs("confirmAction")] [SerializeField] private ConfirmAction _confirmAction = null;

    protected override void InitActions()
    {
        base.InitActions();
        _scanAction.Init();
        // The scan action is initialised first because the confirm action is given it.
        _confirmAction.Init(_scanAction);
        StartCoroutine(DelayCombineTexture());
        DeviceHelper.CreateInstance();
    }

    /// <summary>
    /// After half a second, combines the textures of all four rooms and then marks the first
    /// combine done.
    /// </summary>
    IEnumerator DelayCombineTexture()
    {
        yield return new WaitForSeconds(0.5f);
        CombineTextureSingleton.instance.CombineTexture(RoomPosition.BottomLeftRoom);
        CombineTextureSingleton.instance.CombineTexture(RoomPosition.TopLeftRoom);
        CombineTextureSingleton.instance.CombineTexture(RoomPosition.BottomRightRoom);
        CombineTextureSingleton.instance.CombineTexture(RoomPosition.TopRightRoom);
        CombineTextureSingleton.instance.SetFirstCombineStatus();
    }

    private void Update()
    {
        if (DeviceHelper.HaveInstance())
        {
            DeviceHelper.instance.Update();
        }
    }

    #region Management Actions
    /// <summary>
    /// After the base call, steps backward through the ring house → confirm → scan → house, going
    /// by which action is current.
    /// </summary>
    public override void GoToPreviousAction()
    {
            base.GoToPreviousAction();
            if (CurrentAction == HouseAction)
            {
                StartHouseSceneAction(_confirmAction);
            }
            else if (CurrentAction == _scanAction)
            {
                StartHouseSceneAction(HouseAction);
            }
            else if (CurrentAction == _confirmAction)
            {
                StartHouseSceneAction(_scanAction);
            }
        }

    /// <summary>
    /// Steps forward through the ring house → scan → confirm → house.
    /// </summary>
    public override void GoToNextAction()
    {
        base.GoToNextAction();

        if (CurrentAction == HouseAction)
        {
            StartHouseSceneAction(_scanAction);
        }
        else if (CurrentAction == _scanAction)
        {
            StartHouseSceneAction(_confirmAction);
        }
        else if (CurrentAction == _confirmAction)
        {
            StartHouseSceneAction(HouseAction);
        }
    }

    protected override void StartActionByDefaultAction() {
        TAction action = null;
        // Spelling maps to the confirm action; any value not listed leaves action null.
        switch (DefaultHouseAction) {
            case HouseActionType.House:
                action = HouseAction;
                break;
            case HouseActionType.Scan:
                action = _scanAction;
                break;
            case HouseActionType.Spelling:
                action = _confirmAction;
                break;
        }
        StartHouseSceneAction(action);
    }
    #endregion

    protected override void OnDestroy() {
        base.OnDestroy();
        // KillAll stops every DOTween tween in the app, not only this scene's.
        DOTween.KillAll();

        CombineTextureSingleton.DesoryInstance();
        DeviceHelper.DesoryInstance();
    }
}
