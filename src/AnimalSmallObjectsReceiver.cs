/*
 * Lets an animal take small objects into its left hand, right hand or mouth, wear clothes, and
 * drop what it holds. ReceiveSmallObjectInternal is the entry point. A Clothe goes to the nested
 * ClothesReceiver, which swaps the material texture and drops the old garment on the ground. Any
 * other object gets an anchor from SelectAnchor and is attached by PlaceAndRegisterSmallObject.
 * Hand attachments are also registered with the AnimalSmallObjectsHolder, so
 * DetachSmallObjectInternal and the drop methods must keep anchors and holder in step. Initialize
 * must run before any of this, because it fetches the Animal and holder components and wires the
 * anchors' callbacks.
 */
using UnityEngine;
using System.Collections;

public class AnimalSmallObjectsReceiver : SOReceiver {
    [SerializeField] private ClothesReceiver clothesReceiver;
    [SerializeField] private AnimalAnchor leftHandAnchor;
    [SerializeField] private AnimalAnchor rightHandAnchor;
    [SerializeField] private AnimalAnchor mouthAnchor;
    [SerializeField] private Transform dropPoint;
    [SerializeField] private Transform dropPoint2;

    private Animal animal;

    private AnimalSmallObjectsHolder animalSOHolder;

    public int GetCurrentClothesId()
    {
        return this.clothesReceiver.CurrentClothTextureId;
    }
    public Animal Animal => animal;

    #region Init
    /// <summary>
    /// Each hand anchor gets two callbacks that call HoldObjectWithHand and
    /// StopHoldingObjectWithHand for its own side. The mouth gets only the first callback, with
    /// null as the second. That callback detaches an eatable object from the mouth before Eat and
    /// leaves a drinkable attached while Drink runs.
    /// </summary>
    public override void Initialize() {
        base.Initialize();
        animal = GetComponent<Animal>();
        leftHandAnchor.Init(
            (so) => {animal.HoldObjectWithHand(AnimalHand.Left); },
            (so) => {animal.StopHoldingObjectWithHand(AnimalHand.Left); });

        rightHandAnchor.Init(
            (so) => { animal.HoldObjectWithHand(AnimalHand.Right); },
            (so)=> { animal.StopHoldingObjectWithHand(AnimalHand.Right); });

        mouthAnchor.Init(
            (so) => {
                if (so is EatableSmallObject) {
                    mouthAnchor.DetachSmallObject();
                    animal.Eat(so);
                } else if (so is DrinkableSmallObject) {
                    animal.Drink(so);
                }
            },null);

        animalSOHolder = GetComponent<AnimalSmallObjectsHolder>();

        // Reapplies the serialized clothes id to the material at start-up. SetClotheId does not
        // use the particles handler, so it can run before clothesReceiver.Init.
        InitiateCurrentClothe();

        clothesReceiver.Init(GetComponent<ParticlesColorHandler>());

        // Stops any running change-clothes effect before the grid object is destroyed.
        GetComponent<GridObject>().OnDeleteBeforeDestroy += OnDeleteBeforeDestroyHandler;
    }

    private void OnDeleteBeforeDestroyHandler(GridObject gridObject) {
        clothesReceiver.OnDeleteBeforeDestroyHandler();
    }

    void InitiateCurrentClothe() {
        SetClotheByID(clothesReceiver.CurrentClothTextureId);
    }
    #endregion

    #region Management Clothes

    public void RemoveClothe()
    {
        clothesReceiver.RemoveClothe();
    }
    /// <summary>
    /// The clothe is consumed: its id or texture is copied onto the animal, then its GameObject is
    /// destroyed.
    /// </summary>
    public void ReceiveClothe(Clothe clothe)
    {
        clothesReceiver.ReceiveClothe(clothe);
        animal.PlayOneShot("SO_Animal@Changeclothes");

        Destroy(clothe.gameObject);
    }
    public void SetClotheByID(int clotheId)
    {
        clothesReceiver.SetClotheId(clotheId);
    }
    public void SetClotheByTexture(Texture texture)
    {
        clothesReceiver.SetClotheTex(texture);
    }
    /// <summary>
    /// Returns a texture only while an AR texture is worn (id -1); for inventory clothes it returns
    /// null.
    /// </summary>
    public Texture2D GetClotheTexture()
    {
        if (clothesReceiver.HasARTexture)
        {
            return clothesReceiver.ClotheTexture;
        }
        return null;
    }
    #endregion

    #region 3D MODEL INTERACTION METHODS
    /// <summary>
    /// Objects that are neither eatable nor drinkable only ever go to a hand. The mouth wins only
    /// when it is free, the drinkable (if any) is not empty, and it is strictly closer than both
    /// hands. For example, mouth 0.2, left 0.5 and right 0.4 gives the mouth; any tie gives a hand.
    /// </summary>
    private AnimalAnchor SelectAnchor(SmallObject smallObject, Vector3 hitPoint) {
        if (!(smallObject is EatableSmallObject) && !(smallObject is DrinkableSmallObject)) return SelectLeftOrRightHandAnchor(hitPoint);
        
        bool mouthIsUsed = mouthAnchor.currentSmallObject != null;

        float distanceToMouth = mouthAnchor.GetDistanceFromRaycastHit(hitPoint);
        float distanceToLeftHand = leftHandAnchor.GetDistanceFromRaycastHit(hitPoint);
        float distanceToRightHand = rightHandAnchor.GetDistanceFromRaycastHit(hitPoint);

        //if object is drinkable, we need to know if it have liquid. If it's empty, we have to choose otherone:
        bool drinkNeedLiquid = false;
        if(smallObject is DrinkableSmallObject)
        {
            DrinkableSmallObject DrinkableSO = smallObject as DrinkableSmallObject;
            if(DrinkableSO.LiquidContainer!=null)
                drinkNeedLiquid = DrinkableSO.LiquidContainer._ContainerState==LiquidContainer.ContainerState.Empty;
        }
        //if distance to mouth is the smallest one && is free, then assign mouth
        if (distanceToMouth < distanceToLeftHand && distanceToMouth < distanceToRightHand && !mouthIsUsed && !drinkNeedLiquid) {
            return mouthAnchor;
        }

        // Passes the distances already measured, so the hand choice does not measure them again.
        return SelectLeftOrRightHandAnchor(hitPoint, distanceToLeftHand, distanceToRightHand);
    }

    /// <summary>
    /// Occupancy decides first: if exactly one hand holds something, the other hand is returned. If
    /// both hands are empty or both are full, the closer hand wins, with a tie going to the right
    /// hand. The -1 defaults mean "not yet measured" and trigger a fresh distance query.
    /// </summary>
    private AnimalAnchor SelectLeftOrRightHandAnchor(Vector3 hitPoint, float distanceToLeftHand=-1, float distanceToRightHand = -1) {
        //check if one of hand is empty:
        bool anitAnchorInLeftHand = leftHandAnchor.currentSmallObject != null;
        bool anitAnchorInRightHand = rightHandAnchor.currentSmallObject != null;
        //if in left hand, antianchor and not on right one, then return it
        if (anitAnchorInLeftHand && !anitAnchorInRightHand)
            return rightHandAnchor;
        //or if in right hand, antianchor bot not on left one
        if (!anitAnchorInLeftHand && anitAnchorInRightHand)
            return leftHandAnchor;

        //if no one is specified, proceed to find wich hand is closer

        if (distanceToLeftHand == -1) distanceToLeftHand = leftHandAnchor.GetDistanceFromRaycastHit(hitPoint);
        if (distanceToRightHand == -1) distanceToRightHand = rightHandAnchor.GetDistanceFromRaycastHit(hitPoint);

        return (distanceToLeftHand < distanceToRightHand) ? leftHandAnchor : rightHandAnchor;
    }

    /// <summary>
    /// The target pose starts at zero position and zero rotation and keeps those values when no
    /// adjustment applies. Only hand anchors are registered with the holder, keyed by anchor id;
    /// the mouth is not.
    /// </summary>
    private void PlaceAndRegisterSmallObject(SmallObject smallObject, AnimalAnchor selectedAnchor, bool interpolate=false, bool overrideParent=false) {
        var targetLocalPos = Vector3.zero;
        var targetLocalRotation = Quaternion.Euler(Vector3.zero);

        SetTargetLocalPoint(ref targetLocalPos, ref targetLocalRotation, smallObject, selectedAnchor);

        selectedAnchor.AttachSmallObject(smallObject, selectedAnchor.transform, targetLocalPos, targetLocalRotation, interpolate, overrideParent);

        if (AnchorIsHand(selectedAnchor)) {
            animalSOHolder.ExternalHoldSO(smallObject, selectedAnchor.AnchorId);
        }
    }

    
    /// <summary>
    /// A drinkable on a non-hand anchor (the mouth) uses its own pointOnMouth pose. Every other
    /// case goes through the position adjuster.
    /// </summary>
    private void SetTargetLocalPoint(ref Vector3 targetLocalPos, ref Quaternion targetLocalRotation, SmallObject smallObject, AnimalAnchor anchor) {
        if (!AnchorIsHand(anchor) && smallObject is DrinkableSmallObject) {
            var drinkableSO = smallObject as DrinkableSmallObject;
            targetLocalPos = drinkableSO.pointOnMouth.localPosition;
            targetLocalRotation = drinkableSO.pointOnMouth.localRotation;
            //empty liquid and hide it to prevent problems with animator
            if(drinkableSO.LiquidContainer!=null)
                drinkableSO.LiquidContainer.EmptyContainer();
        } else {
            UsePositionAdjuster(smallObject, anchor, ref targetLocalPos, ref targetLocalRotation);
        }
    }

    /// <summary>
    /// Returns whether an adjustment was applied. The caller ignores the result and relies only on
    /// the ref values, which stay unchanged on false.
    /// </summary>
    private bool UsePositionAdjuster(SmallObject smallObject, AnimalAnchor anchor, ref Vector3 targetLocalPos, ref Quaternion targetLocalRotation) {
        if (smallObject.PositionAdjuster != null) {
            string adjusterId = GetPositionAdjusterId(anchor);
            SOPositionAdjuster.Adjustment adjustment = smallObject.PositionAdjuster.GetAdjustment(adjusterId);

            if (adjustment != null) {
                targetLocalPos = adjustment.localPosition;
                targetLocalRotation = Quaternion.Euler(adjustment.localRotation);
                return true;
            }
        }
        return false;
    }
    #endregion

    #region DROP SMALLOBJECTS
    /// <summary>
    /// The mouth object is dropped with the last flag true, hand objects with false. When both
    /// hands are full, the right hand drops at dropPoint and the left at dropPoint2, so the two
    /// objects do not land on the same spot.
    /// </summary>
    public void DropSmallObjects()
    {
        bool leftHanded = leftHandAnchor.currentSmallObject != null;
        bool rightHanded = rightHandAnchor.currentSmallObject != null;
        bool mouthed = mouthAnchor.currentSmallObject != null;

        if (mouthed) {
            mouthAnchor.TryDropCurrentSmallObject(dropPoint, animalSOHolder, true);
        }

        if (leftHanded || rightHanded) {           
            if (!leftHanded && rightHanded) {
                rightHandAnchor.TryDropCurrentSmallObject(dropPoint, animalSOHolder, false);
            } else if (leftHanded && !rightHanded) {
                leftHandAnchor.TryDropCurrentSmallObject(dropPoint, animalSOHolder, false);
            } else {
                rightHandAnchor.TryDropCurrentSmallObject(dropPoint, animalSOHolder, false);
                leftHandAnchor.TryDropCurrentSmallObject(dropPoint2, animalSOHolder, false);
            }
        }
    }
    #endregion

    #region SOReceiver OverridedMethods

    /// <summary>
    /// Any id other than the left hand's resolves to the right hand's position. The anchor is still
    /// chosen by SelectAnchor, so this position only steers the distance comparison, and occupancy
    /// rules can still pick the other hand.
    /// </summary>
    public void DirectlyPlaceOnAnchor(SmallObject so, int anchorId) {
        Vector3 hitPoint;
        hitPoint = anchorId == leftHandAnchor.AnchorId ?
            leftHandAnchor.transform.position : rightHandAnchor.transform.position;
        ReceiveSmallObject(so, hitPoint);
    }

    /// <summary>
    /// Returns false when the animal refuses objects, which leaves the object to the caller.
    /// </summary>
    protected override bool ReceiveSmallObjectInternal(SmallObject smallObject, Vector3 hitPoint) {
        bool receiverInUse = false;

        if (animal.CanReceiveSmallObjects()) {
            if (smallObject is Clothe) {
                var Clothe = (Clothe)smallObject;
                ReceiveClothe(Clothe);
                receiverInUse = true;
            } else {
                AnimalAnchor selectedAnchor = SelectAnchor(smallObject, hitPoint);
                if (selectedAnchor != null) {
                    // A chosen hand first drops whatever it holds at dropPoint. The mouth needs no
                    // drop, because SelectAnchor returns it only when it is free.
                    if (AnchorIsHand(selectedAnchor)) {
                        selectedAnchor.TryDropCurrentSmallObject(dropPoint, animalSOHolder, false);
                    }

                    PlaceAndRegisterSmallObject(smallObject, selectedAnchor);

                    receiverInUse = true;
                }
            }
        }
        return receiverInUse;
    }

    /// <summary>
    /// Only the first anchor that matches is detached, checked in the order left, right, mouth. The
    /// holder is told to unhold the object in every case, even when no anchor held it.
    /// </summary>
    protected override void DetachSmallObjectInternal(SmallObject smallObject) {
        base.DetachSmallObjectInternal(smallObject);

        if (leftHandAnchor.currentSmallObject == smallObject) {
            leftHandAnchor.DetachSmallObject();
        } else if (rightHandAnchor.currentSmallObject == smallObject) {
            rightHandAnchor.DetachSmallObject();
        } else if (mouthAnchor.currentSmallObject == smallObject) {
            mouthAnchor.DetachSmallObject();
        }

        animalSOHolder.ExternalUnholdSO(smallObject);
    }

    #endregion

    #region KEEP METHODS
    /// <summary>
    /// Exactly one branch runs. With both hands full, the mouth object is dropped and
    /// OnSmallObjectDetachedHandler is subscribed for that single detach. Otherwise the mouth is
    /// emptied and so is moved into the free hand, left first, with interpolate and overrideParent
    /// set.
    /// </summary>
    public void TryKeepSmallObject(SmallObject so) {
        //correct the scalse that eatbleSO changed with AnimalInspector
        so.transform.localScale = Vector3.one;

        if (leftHandAnchor.currentSmallObject != null && rightHandAnchor.currentSmallObject != null) {
            mouthAnchor.OnSmallObjectDetached += OnSmallObjectDetachedHandler;
            mouthAnchor.TryDropCurrentSmallObject(dropPoint, animalSOHolder, true);
        } else if (leftHandAnchor.currentSmallObject == null) {
            mouthAnchor.DetachSmallObject();
            PlaceAndRegisterSmallObject(so, leftHandAnchor, true, true);
        } else if (rightHandAnchor.currentSmallObject == null) {
            mouthAnchor.DetachSmallObject();
            PlaceAndRegisterSmallObject(so, rightHandAnchor, true, true);
        }
    }

    /// <summary>
    /// Unsubscribes itself so it runs once per keep request, then turns physics and colliders back
    /// on for the dropped object.
    /// </summary>
    void OnSmallObjectDetachedHandler(SmallObject so) {
        mouthAnchor.OnSmallObjectDetached -= OnSmallObjectDetachedHandler;
        so.ActivatePhysic(true,false);
        so.EnableColliders();

    }
    #endregion

    #region UTILS
    /// <summary>
    /// Anchor ids 0 and 1 are the hands; every other id counts as a non-hand anchor.
    /// </summary>
    bool AnchorIsHand(AnimalAnchor anchor) {
        return anchor.AnchorId == 0 || anchor.AnchorId == 1;
    }

    /// <summary>
    /// Picks the adjuster key by hand and by IsJuniorAnimal. Ids other than 0 and 1 get
    /// string.Empty.
    /// </summary>
    string GetPositionAdjusterId(AnimalAnchor anchor) {
        string adjusterId = string.Empty;

        if (anchor.AnchorId == 0) {
            adjusterId = !animal.IsJuniorAnimal() ? "AnimalLeft" : "JrAnimalLeft";
        } else if (anchor.AnchorId == 1) {
            adjusterId = !animal.IsJuniorAnimal() ? "Animal" : "JrAnimal";
        }
        return adjusterId;
    }
    #endregion

    #region CLOTHES MANAGEMENT
    /// <summary>
    /// Holds the garment state of one animal. currentClothTextureID is -1 while an AR texture is
    /// worn; 0 is the id RemoveClothe sets. Any other value is an index into clothesInventory. The
    /// _UseSecondUV float is 1 for AR textures and 0 for inventory textures.
    /// </summary>
    [System.Serializable]
    public class ClothesReceiver {
        [SerializeField] Renderer clotheRenderer;
        [SerializeField] Clothe clothePrefab;
        [SerializeField] ClothesInventory clothesInventory;
        /// <summary>
        /// Current clothe will be setup in this point before destroy it.
        /// </summary>
        [SerializeField] Transform removedClothPoint;
        /// <summary>
        /// Particles will be setup in this point when clothes is changed.
        /// </summary>
        [SerializeField] Transform cloudEffectPoint;

        [SerializeField]
        private int currentClothTextureID = -1;

        private ParticlesColorHandler particlesColorHandler;

        private PoolingEffectPair effectPair;
        private Task stopEffectTask;

        public int CurrentClothTextureId => currentClothTextureID;

        public bool HasARTexture => currentClothTextureID == -1;

        public Texture2D ClotheTexture => (Texture2D)clotheRenderer.material.GetTexture("_ClothesTex");

        public void Init(ParticlesColorHandler particlesColorHandler) {
            this.particlesColorHandler = particlesColorHandler;
        }

        /// <summary>
        /// The effect and the ground drop are skipped when the id is already 0. The id is still set
        /// to 0 again.
        /// </summary>
        public void RemoveClothe() {
            if (currentClothTextureID != 0) {
                PlayChangeClotheEffect();
            }
            SetClotheId(0);
        }

        /// <summary>
        /// The effect runs before the new id or texture is set, because PlayChangeClotheEffect
        /// drops a copy of the garment currently worn. For example, wearing id 3 and receiving id 5
        /// drops a clothe with id 3, then applies 5.
        /// </summary>
        public void ReceiveClothe(Clothe Clothe) {
            PlayChangeClotheEffect();
            if (Clothe.ArTexture != null) {
                SetClotheTex(Clothe.ArTexture);
            } else {
                SetClotheId(Clothe.ClotheTextureId);
            }
        }
        /// <summary>
        /// Renderer.material returns this renderer's own material instance, so the change affects
        /// only this animal.
        /// </summary>
        public void SetClotheId(int id)
        {
            ClothesInventory.ClotheTexture texture = clothesInventory.GetTexture(id);
            currentClothTextureID = id;
            clotheRenderer.material.SetFloat("_UseSecondUV", 0);
            clotheRenderer.material.SetTexture("_ClothesTex", texture.texture);
        }
        public void SetClotheTex(Texture arTexture) {
            currentClothTextureID = -1;
            clotheRenderer.material.SetFloat("_UseSecondUV", 1);
            clotheRenderer.material.SetTexture("_ClothesTex", arTexture);
        }

        /// <summary>
        /// The effect is played only when a house is in the scene. Stopping the earlier task before
        /// creating a new one ensures that an older two-second timer cannot stop the newly played
        /// effect. The ground drop runs even with no house. Because -1 is not 0, an AR texture is
        /// dropped too.
        /// </summary>
        void PlayChangeClotheEffect() {
            if (HouseController.HouseInScene()) {
                if (stopEffectTask != null) {
                    stopEffectTask.Stop();
                }
                stopEffectTask = new Task(StopEffect(),true);
                effectPair = HouseController.Instance.EffectManager.PlayPoolingEffect(EffectsType.ChangeClothes, cloudEffectPoint.position, cloudEffectPoint.rotation, 0, cloudEffectPoint);
                particlesColorHandler.OnPlayParticlesAtPosition(cloudEffectPoint);
            }
            if (CurrentClothTextureId != 0) {
                SetCurrentClotheOnGround();
            }
        }

        IEnumerator StopEffect() {
            yield return new WaitForSeconds(2);
            TryStopEffectPair();
        }

        /// <summary>
        /// Puts current textured garment in ground and removes the shader applied
        /// </summary>
        void SetCurrentClotheOnGround() {
            // The dropped garment copies either the AR texture from the material or the inventory
            // id. It joins the current room only when a HouseController exists.
            var newClothe = (Clothe)SmallObjectInstantiator.Instantiate(clothePrefab.gameObject);

            newClothe.transform.position = removedClothPoint.position;
            newClothe.transform.rotation = removedClothPoint.rotation;
            newClothe.DeactivateClickTransferer();
            newClothe.ShowModelOutsideWardrobe();
            newClothe.transform.localScale = Vector3.one;
            newClothe.ActivatePhysic(true, false);

            if (HasARTexture) {
                newClothe.ArTexture = clotheRenderer.material.GetTexture("_ClothesTex");
            } else {
                newClothe.ClotheTextureId = CurrentClothTextureId;
            }

            if (HouseController.HouseInScene()) {
                HouseController.Instance.AddNewSOToRoom(newClothe, HouseController.Instance.CurrentRoom.RoomPosition);
            } else {
                Debug.LogWarning("There is no HouseController in this scene. The object will not be added to the current room.");
            }
        }

        public void OnDeleteBeforeDestroyHandler() {
            TryStopEffectPair();
        }

        /// <summary>
        /// Needs both a played effect and a live HouseController; otherwise it does nothing.
        /// </summary>
        void TryStopEffectPair() {
            if (effectPair != null && HouseController.Instance != null) {
                HouseController.Instance.EffectManager.StopPoolingEffect(effectPair);
            }
        }
    }
    #endregion
}
