/*
 * Links an animal's grid placement to the furniture it occupies, to its drag and drop behaviour,
 * and to tweened moves onto furniture anchors. Assigning FurnitureInUse saves the old value in
 * PreviousFurnitureInUse. After the base placement, SetToGridTilePosition compares the two to tell
 * the new furniture the animal arrived and the old one it left. Drag start and stop hand control
 * to the furniture when there is one; otherwise they switch the animal's state to drag, mirror or
 * idle. TweenDraggableAnimalToPosition detaches and tweens the model and drag collider, and
 * HandleOnAnimalPlaced reattaches them when the collider tween ends.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class AnimalOnGrid : GridObject, IAnimalObject
{
    #region Fields
    /// <summary>
    /// Backing field, written only through the FurnitureInUse setter so the previous value is
    /// always captured first.
    /// </summary>
    private IInteractiveFurniture _FurnitureInUse;
    private Animal animal;
    private ClickTransferer clickTransfer;
    /// <summary>
    /// Parent of the drag collider, saved before TweenDraggableAnimalToPosition moves the collider
    /// under the dragger so HandleOnAnimalPlaced can put it back.
    /// </summary>
    private Transform dragColliderOriginalTransform;
    #endregion

    #region Properties
    public IInteractiveFurniture FurnitureInUse
    {
        get { return _FurnitureInUse; }
        set
        {
            // Every assignment, including a repeat of the same value or null, overwrites
            // PreviousFurnitureInUse; the cast needs the current value to be an
            // InteractiveFurniture or null.
            PreviousFurnitureInUse = (InteractiveFurniture)FurnitureInUse;
            _FurnitureInUse = value;
        }
    }

    public Animal GetAnimal()
    {
        return animal;
    }

    /// <summary>
    /// Null until a non-null FurnitureInUse is replaced by another assignment.
    /// </summary>
    public InteractiveFurniture PreviousFurnitureInUse { get; private set; }
    #endregion

	#region Public Methods
    /// <summary>
    /// Must run before the other members, since they read the cached Animal and ClickTransferer.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        animal = GetComponent<Animal>();
        clickTransfer = GetComponentInChildren<ClickTransferer>();
        clickTransfer.Initialize();
        OnDeleteBeforeDestroy += OnDeleteBeforeDestroyHandler;
    }

    public override Texture2D GetARTexture()
    {
        return animal.GetClotheARTexture();
    }

    public override void SetARTexture(Texture2D arTexture)
    {
        animal.SetClothe(arTexture);
    }

    public void ActivateClickTransferer()
    {
        clickTransfer.Activate();
    }

    public void DeactivateClickTransferer()
    {
        clickTransfer.Deactivate();
        // Deactivating clicks also stops the dragger from starting drags on its own.
        ObjectDragger.DisableAutomaticDrag();
    }

    /// <summary>
    /// Example: moving from furniture A to the floor gives FurnitureInUse null and Previous A, so
    /// the save link is cleared and A.DoAnimalOut runs. Moving from A to B calls B.DoAnimalIn and
    /// then A.DoAnimalOut. Staying in A calls only A.DoAnimalIn.
    /// </summary>
    public override void SetToGridTilePosition(Vector3 position, bool notBeingDragged = false)
    {
        base.SetToGridTilePosition(position, notBeingDragged);
        if(FurnitureInUse != null)
        {
            ((InteractiveFurniture)FurnitureInUse).DoAnimalIn(this);
        }

        if(PreviousFurnitureInUse != null && (InteractiveFurniture)FurnitureInUse != PreviousFurnitureInUse)
        {
            // The saved link to furniture is cleared before DoAnimalOut, so a save taken
            // afterwards no longer places the animal in the old furniture; an animal that moved
            // on to other furniture keeps the link that furniture gave it.
            if (FurnitureInUse == null)
            {
                animal.GetComponent<SavableAnimal>().InteractiveFurnitureData = null;
            }
            PreviousFurnitureInUse.DoAnimalOut(this);
        }
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// The furniture is told about the drag before the animal enters DragState.
    /// </summary>
    protected override void HandleOnDragStartCustom()
    {
        if(FurnitureInUse != null)
        {
            ((InteractiveFurniture)FurnitureInUse).DoAnimalDragged(this);
        }
        animal.ChangeState(new DragState());
    }

    /// <summary>
    /// With furniture, the raise is cancelled and the furniture handles the release. Without it,
    /// the state depends on a mirror in the row above, and the model is lowered after the state
    /// change.
    /// </summary>
    protected override void HandleOnDragStopCustom()
    {
        if(FurnitureInUse != null)
        {
            Model.CancelRaiseModel();
            ((InteractiveFurniture)FurnitureInUse).DoAnimalReleased(this);
            CurrentPosition.HideShadow();
        }
        else
        {
            if (HasMirrorInUpperPosition())
            {
                animal.ChangeState(new MirrorState());
            }
            else
            {
                animal.ChangeState(new IdleState());
            }

            Model.UnraiseModel();
        }
    }
        
    /// <summary>
    /// Looks at the tile with Y one smaller in the current room's grid; an animal at Y 0 has no
    /// such row and gets false.
    /// </summary>
    private bool HasMirrorInUpperPosition()
    {
        Grid.Position pos = Position;
        if (pos.Y > 0)
        {
            pos.Y -= 1; //not very clean but is the fastest way
            GridObject go = (GridObject)HouseController.Instance.CurrentRoom.GridController.Grid.GetTileAtPos(pos).GridObject;
            if (go != null && go.GridObjectType == GridObjectType.Mirror)
            {
                return true;
            }
        }
        return false;
    }

    public AnimalType GetAnimalType()
    {
        // The type counts as Junior whenever its enum name contains the case-sensitive text Jr
        // anywhere; every other type counts as Adult.
        if(GridObjectType.ToString().Contains("Jr"))
        {
            return AnimalType.Junior;
        }
        return AnimalType.Adult;
    }

    public void RaiseAnimalToHighBed()
    {
        // Passes an explicit height of 2 in place of the model's default raise height.
        Model.RaiseModel(2.0f);
    }

    /// <summary>
    /// The target is an offset added to the dragger's position, not an absolute position; the move
    /// is instant and ends with the dragger parented to the anchor.
    /// </summary>
    public void PlaceDraggableAnimal(Vector3 target, AnimalAnchorPoint anchor)
    {
        CancelAnimalTweens();
        ObjectDragger.transform.position += target;
        ObjectDragger.transform.parent = anchor.transform;
    }

    /// <summary>
    /// The model is unparented first so its relative tween is not shifted by the dragger's jump.
    /// The dragger and collider move by target plus 0.4 up, then the collider tweens down those 0.4
    /// over the duration. Dragging stays disabled and locked until HandleOnAnimalPlaced runs on
    /// completion.
    /// </summary>
    public void TweenDraggableAnimalToPosition(Vector3 target, AnimalAnchorPoint anchor, float duration = .3f)
    {
        CancelAnimalTweens();
        Model.transform.parent = null;
        Model.transform.DOMove(target, duration).SetRelative(true);
        ObjectDragger.transform.position += target + .4f * Vector3.up;
        ObjectDragger.transform.parent = anchor.transform;

        ObjectDragger.DraggedCollider.transform.position += target + .4f * Vector3.up;
        dragColliderOriginalTransform = ObjectDragger.DraggedCollider.transform.parent;
        ObjectDragger.DraggedCollider.transform.parent = ObjectDragger.transform;
        ObjectDragger.DraggedCollider.transform
            .DOMove(ObjectDragger.DraggedCollider.transform.position - .4f * Vector3.up, duration)
            .OnComplete(HandleOnAnimalPlaced);
        ObjectDragger.SetDraggable(false);
        ObjectDragger.LockDraggable();
    }

    /// <summary>
    /// Casts FurnitureInUse to InteractiveFurnitureWithAnchor, so it only works for anchored
    /// furniture. The furniture is notified after the model and collider are reattached, and
    /// dragging is unlocked before it is re-enabled.
    /// </summary>
    void HandleOnAnimalPlaced()
    {
        Model.transform.parent = ObjectDragger.transform;
        ObjectDragger.DraggedCollider.transform.SetParentCustom(dragColliderOriginalTransform);
        ((InteractiveFurnitureWithAnchor)FurnitureInUse).DoAnimalReachedAnchor();
        ObjectDragger.UnlockDraggable();
        ObjectDragger.SetDraggable(true);
    }

    /// <summary>
    /// Kills running tweens so they do not fight the 0.2 second tweens back to zero rotation and
    /// the model's original local position.
    /// </summary>
    public void ResetAnimalPosition()
    {
        CancelAnimalTweens();
        ObjectDragger.transform.DORotate(Vector3.zero, 0.2f);
        Model.transform.DOLocalRotate(Vector3.zero, 0.2f);
        Model.transform.DOLocalMove(Model.OriginalLocalPosition, 0.2f);
    }

    /// <summary>
    /// The Unity truthiness checks skip a model or dragger that is missing or already destroyed.
    /// </summary>
    private void CancelAnimalTweens()
    {
        if (Model)
        {
            Model.transform.DOKill();
        }
        if (ObjectDragger)
        {
            ObjectDragger.transform.DOKill();
            ObjectDragger.DraggedCollider.transform.DOKill();
        }
    }

    protected override void OnDestroy()
    {
        // Tweens are killed before the base teardown so none keep driving transforms of the
        // destroyed object.
        CancelAnimalTweens();
        base.OnDestroy();
    }

    /// <summary>
    /// Subscribed in Initialize; runs when the grid object is deleted, before it is destroyed.
    /// </summary>
    private void OnDeleteBeforeDestroyHandler(GridObject gridObject)
    {
        animal.OnDisable();
        // The house's drag tracker outlives the animal: its head stops following dragged objects.
        animal.AnimalObjectToFollowLogic.UnlistentToSmallObjectEvents();
    }
	#endregion
}
