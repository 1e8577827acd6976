/*
 * One house on the selection screen. Touching its doors opens them; touching them while open
 * selects the house. In delete mode it wobbles, and a trash button needs two touches: one to open
 * the lid, one to delete. It reports selection, deletion and lid opening through actions that
 * carry its list index or itself. It also moves itself one slot back when an earlier house is
 * removed.
 */
using System;
using UnityEngine;
using ZenvoRix;
using DG.Tweening;

public class SelectionHouseController : MonoBehaviour {

    [SerializeField]
    private DPRaycastReceiver doorsRaycastReceiver;
    [SerializeField]
    private Renderer lastGameRenderer;

    [SerializeField]
    private MeshRenderer trashButtonOpenRenderer;
    [SerializeField]
    private MeshRenderer trashButtonClosedRenderer;
    [SerializeField]
    private DPRaycastReceiver trashRaycastReciever;

    [SerializeField]
    private Transform modelParent;

    private HouseDoorsController doorsController;
    /// <summary>
    /// Prefix for house model resources; skin 3 loads "HouseSelection/HouseModel_03".
    /// </summary>
    private string houseSelectionResourcesPath = "HouseSelection/";

    private Quaternion housesDefaultRotation;
    private Vector3 housesDefaultScale;

    public const float goToPreviousIndexDuration = 0.5f;
    private int houseIdx;
    private int gameId;
    private int skinId;
    public int HouseIdx { get { return houseIdx; } }
    public int GameId { get { return gameId; } }
    public int SkinId { get { return skinId;  } }

    #region Events
    public Action<int> OnHouseSelected;
    public Action<int> OnHouseDeleted;
    #endregion

    private SoundPlayer soundPlayer;

    #region This House is the one that opened the lid of the trash
    /// <summary>
    /// Raised when this house opens its trash lid, so the scene controller can close any other open
    /// lid.
    /// </summary>
    public Action<SelectionHouseController> OnOpeningTrashLid;
    private const float leftRotationDegrees = -2f;
    private const float rightRotationDegrees = 2f;
    private const float speed = 50f;
    #endregion

    /// <summary>
    /// Seconds the doors stay open before closing by themselves.
    /// </summary>
    private float openedTime = 3f;

    public void Init(int houseIdx, SaverManager.HouseDataInfo savedHouseInfo) {
        this.houseIdx = houseIdx;
        gameId = savedHouseInfo.id;
        skinId = savedHouseInfo.skinID;

        doorsRaycastReceiver.OnTouch += OnTouchDoorsHandler;
        trashRaycastReciever.OnTouch += OnTouchTrashHandler;
        //House is not deletable initially
        trashButtonClosedRenderer.enabled = false;
        trashButtonOpenRenderer.enabled = false;
        trashRaycastReciever.gameObject.SetActive(false);

        housesDefaultRotation = Quaternion.Euler(0f, -180f, 0f);
        housesDefaultScale = Vector3.one * 0.015f;
        GameObject houseModel = InstantiateHouseModel(savedHouseInfo.skinID);
        doorsController = houseModel.GetComponent<HouseDoorsController>();
        Texture2D picture = savedHouseInfo.picture;
        // Without a saved picture, for example in fake mode, the renderer keeps its existing
        // texture.
        if (picture != null) {
            lastGameRenderer.material.mainTexture = picture;
        }

        soundPlayer = GetComponent<SoundPlayer>();
    }

    private void OnDestroy() {
        doorsRaycastReceiver.OnTouch -= OnTouchDoorsHandler;
        trashRaycastReciever.OnTouch -= OnTouchTrashHandler;
    }

    private void OnTouchDoorsHandler(DPRaycastHit raycastHit) {
        // A first touch opens the doors and schedules them to close after 3 s. A touch while they
        // are open selects the house. Touches in any other door state are ignored.
        if (doorsController.CurrentState == HouseDoorsControllerState.Closed) {
            doorsController.OpenDoors();
            Invoke("CloseDoors", openedTime);
            soundPlayer.Play("SO_UI_doorOpens");
        } else if (doorsController.CurrentState == HouseDoorsControllerState.Opened) {
            if (OnHouseSelected != null) {
                OnHouseSelected(houseIdx);
            }
        }
    }

    private void CloseDoors() {
        doorsController.CloseDoors();
        soundPlayer.Play("SO_UI_doorCloses");
    }

    private GameObject InstantiateHouseModel(int modelId) {
        string modelPath = "HouseModel_0" + modelId;
        modelPath = houseSelectionResourcesPath + modelPath;
        GameObject modelToInstantiate = ResourcesManager.Instance.Load(modelPath) as GameObject;
        GameObject instantiatedModel = GameObject.Instantiate(modelToInstantiate);
        instantiatedModel.transform.parent = modelParent;
        instantiatedModel.transform.localPosition = Vector3.zero;
        instantiatedModel.transform.rotation = housesDefaultRotation;
        instantiatedModel.transform.localScale = housesDefaultScale;

        return instantiatedModel;
    }

    public void SetDeletable(bool deletable) {
        trashRaycastReciever.gameObject.SetActive(deletable);

        if (deletable) {
            // Doors that are not closed are shut at once, and the scheduled close is cancelled so
            // it doesn't run again.
            if (doorsController.CurrentState != HouseDoorsControllerState.Closed) {
                CancelInvoke("CloseDoors");
                CloseDoors();
            }
            StartDeletableAnimation();
            // Delete mode starts with the lid shown closed.
            CloseTrashLid();
        }
        else {
            // Kills every tween targeting this transform, the wobble included, and resets the
            // tilt.
            DOTween.Kill(transform, false);
            transform.localRotation = Quaternion.Euler(Vector3.zero);
            HideTrashLid();
        }
    }

    private void StartDeletableAnimation() {
        // The random starting tilt, between −1.9° and 2°, keeps houses from wobbling in step.
        Vector3 selfRotation = new Vector3(0f, 0f, UnityEngine.Random.Range(leftRotationDegrees + 0.1f, rightRotationDegrees));
        transform.localRotation = Quaternion.Euler(selfRotation);

        RotateLeft();
    }

    private void RotateLeft() {
        Vector3 endRotation = new Vector3(0f, 0f, leftRotationDegrees);
        // DeltaAngle handles an eulerAngles z such as 358 standing for −2. The duration keeps a
        // steady 50°/s, so a full swing from 2° to −2° takes 4/50 = 0.08 s.
        float angle = Mathf.DeltaAngle(transform.localRotation.eulerAngles.z, endRotation.z);
        float time = Math.Abs(angle) / speed;
        // Each swing's completion starts the swing the other way, so the wobble continues until
        // the tween is killed.
        transform.DOLocalRotate(endRotation, time, RotateMode.Fast).SetEase(Ease.Linear).OnComplete(RotateRight);
    }

    private void RotateRight() {
        Vector3 endRotation = new Vector3(0f, 0f, rightRotationDegrees);
        float angle = Mathf.DeltaAngle(transform.localRotation.eulerAngles.z, endRotation.z);
        float time = Math.Abs(angle) / speed;
        transform.DOLocalRotate(endRotation, time, RotateMode.Fast).SetEase(Ease.Linear).OnComplete(RotateLeft);
    }

    private void OnTouchTrashHandler(DPRaycastHit raycastHit) {
        // First touch opens the lid and reports it; a touch while the lid is open deletes the
        // house.
        if (!trashButtonOpenRenderer.enabled) {
            trashButtonOpenRenderer.enabled = true;
            trashButtonClosedRenderer.enabled = false;
            if (OnOpeningTrashLid != null) {
                OnOpeningTrashLid(this);
            }
        } else {
            Delete();
        }
    }

    private void OpenTrashLid() {
        trashButtonOpenRenderer.enabled = true;
        trashButtonClosedRenderer.enabled = false;
    }

    public void CloseTrashLid() {
        trashButtonOpenRenderer.enabled = false;
        trashButtonClosedRenderer.enabled = true;
    }

    private void HideTrashLid() {
        trashButtonOpenRenderer.enabled = false;
        trashButtonClosedRenderer.enabled = false;
    }

    public void Delete() {
        // The delete sound plays only when a handler is attached.
        if (OnHouseDeleted != null) {
            OnHouseDeleted(houseIdx);
            soundPlayer.Play("SO_UI_delete");
        }
    }

    public void GoToPreviousIndex() {
        // The index is lowered first, so the move targets the new slot and later events carry the
        // updated list position.
        houseIdx -= 1;
        Vector3 endPosition = HouseSelectionSceneController.Instance.GetPositionForHouseIdx(houseIdx);
        transform.DOMove(endPosition, goToPreviousIndexDuration);
    }
}
