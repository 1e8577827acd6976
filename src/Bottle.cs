/*
 * Pours a bottle into a liquid container while the bottle is being dragged. During a drag, a
 * raycaster reports LiquidContainer-layer hits every 0.3 s. Once a container has been hit for
 * longer than timeToTrigger and stands upright, the model is taken off its parent, drawn on the
 * OnTop layer, moved to the fill point and tilted. When the tilt ends the container is filled, and
 * after pouringDuration the model tweens back. The pouring flag keeps drag events from restarting
 * raycasts or snapping the model back mid-pour. ResetPosition ends every pour, and Initialize must
 * run before any drag event arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ZenvoRix;

public class Bottle : MonoBehaviour, IInitializable
{
		[SerializeField] private LiquidType liquidType;

        [SerializeField] private Transform bottleModelPoint;
        [SerializeField] private Transform raycastPoint;
        [SerializeField] private Transform pouringPoint;
        [SerializeField] private Transform bottleBase;
        private float horizontalPosition;
        private float verticalPosition;
        [SerializeField] private float timeToTrigger = 0.8f;
        [SerializeField] private float pouringDuration = 1.3f;
        [SerializeField] private float pouringAngle = 60.0f;


        private Renderer bottleRenderer;
        private int originalLayer;

        private SOUtilRaycaster raycaster;

        private StopWatch watch;

        private HouseObjectSoundPlayer soundPlayer;
        private IEnumerator raycastCoroutine;

        private const float intervalDuration = 0.3f;
        private SmallObject smallObject;
        bool pouring = false;
        private Transform originalParent;
        private LiquidContainer liquidContainerBeingFilled;
        public void Initialize()
        {
                CalculatePouringPosition();
                // The callback gets whether the ray hit and the hit info.
                this.raycaster = new SOUtilRaycaster(LayerMask.NameToLayer("LiquidContainer"), intervalDuration, this.raycastPoint, HandleOnRaycasted);
                this.smallObject = GetComponent<SmallObject>();
                this.smallObject.OnDragStart += HandleOnDragStart;
                this.smallObject.OnDragStop +=  HandleOnDragStop;
                this.smallObject.OnReachedTrashBin += HandleOnReachTrashbin;
                this.smallObject.OnLeftTrashbin += HandleOnLeftTrashbin;

                this.bottleRenderer = GetComponentInChildren<Renderer>();
                this.originalLayer = this.bottleRenderer.gameObject.layer;
                this.watch = new StopWatch();
                this.soundPlayer = GetComponent<HouseObjectSoundPlayer>();

        }

    private void CalculatePouringPosition()
    {
         // Offsets come from the transforms at Initialize, so they match the pose at that time.
         // For example, with pouringAngle 60 and the spout straight above the base, angle is 0 and
         // alpha is 30. For a base-to-spout distance d, that gives horizontal ≈ 0.87d and vertical
         // 0.5d.
         float angle = Vector3.Angle(Vector3.up, this.pouringPoint.position - this.bottleBase.position);
         float alpha = (90f - pouringAngle) - angle ;
         this.horizontalPosition = Mathf.Cos(Mathf.Deg2Rad * alpha) * Vector3.Magnitude(this.pouringPoint.position - this.bottleBase.position);
         this.verticalPosition = Mathf.Sin(Mathf.Deg2Rad * alpha) * Vector3.Magnitude(this.pouringPoint.position - this.bottleBase.position);
    }

        #region Private methods

        /// <summary>
        /// Mid-pour, raycasting resumes once the bottle is back (HandleOnBottleTweenedBack).
        /// </summary>
        private void HandleOnDragStart(SmallObject so)
        {
                // Mid-pour, raycasting resumes once the bottle is back (HandleOnBottleTweenedBack).
                if (!pouring) {
                        ActivateRaycast();
                }
        }

        private void HandleOnDragStop(SmallObject so)
        {

			if (!pouring) {
                DeactivateRaycast();
				ResetPosition(true);
            }
        }

        private void ActivateRaycast()
        {
                this.watch.Reset();
                this.raycaster.ActivateRaycast();
        }

        private void DeactivateRaycast()
        {
                this.raycaster.DeactivateRaycast();
        }

        private void HandleOnRaycasted(bool raycasted, RaycastHit info)
        {
                if(!raycasted)
                {
                        watch.Reset();
                        return;
                }

                // Any miss resets the watch, so only an unbroken run of hits longer than
                // timeToTrigger (0.8 s by default) starts a pour. It is checked only when the
                // raycaster calls back.
                if(watch.GetTime() > timeToTrigger)
                {
                        // The hit collider is assumed to carry a LiquidContainer; a container
                        // lying down is skipped and hits keep being checked.
                        bool rotationOk =  info.collider.GetComponent<LiquidContainer>().IsStandingUp();

                        if(rotationOk)
                        {
                                FillLiquidContainer(info.collider.GetComponent<LiquidContainer>());
                                // Raycasting stays off for the whole pour and restarts in
                                // HandleOnBottleTweenedBack if the bottle is still dragged.
                                DeactivateRaycast();
                        }
                }
        }

        private void FillLiquidContainer(LiquidContainer liquidContainer)
        {
		pouring = true;
				liquidContainerBeingFilled = liquidContainer;
				Transform fillPoint = liquidContainerBeingFilled.FillPoint;

				Vector3 desiredPosition = fillPoint.position 
					+ horizontalPosition*Vector3.right - verticalPosition * Vector3.up;

				// Unparenting lets the world-space tweens run without following the dragged
				// object; ResetPosition restores the parent.
				originalParent = bottleModelPoint.parent;
				bottleModelPoint.parent = null;
				RenderOnTop();
				Rotate();
				MoveToFillPoint(desiredPosition);
				// The container is filled only when the Pour tween completes, through FillGlass.
				Pour();
		
				// Called by name; ResetPosition's CancelInvoke removes it if the pour is
				// interrupted.
				Invoke("ResetAfterPouring", pouringDuration);


        }

	DG.Tweening.Tweener Rotate()
	{
		return bottleModelPoint.DORotate(new Vector3(0f, 90f, 0f), 0.5f).SetRelative(true);
	}

	DG.Tweening.Tweener MoveToFillPoint(Vector3 target)
	{
		return bottleModelPoint.DOMove(target, 0.8f, false);
	}

	DG.Tweening.Tweener Pour()
	{
		return bottleModelPoint.DORotate(new Vector3(-pouringAngle, 90f, 0f), 0.5f)
			.SetRelative(true).OnComplete(this.FillGlass);
	}

	void FillGlass()
	{
			soundPlayer.Play("SO_SM@PourLiquid");
			liquidContainerBeingFilled.FillContainer(liquidType);
			// The pour sound plays for one second after filling.
			Invoke("StopSound", 1f);
	}

	void StopSound()
	{
			soundPlayer.Stop("SO_SM@PourLiquid");
	}

	void ResetAfterPouring()
	{
		pouring = false;
		ResetPosition(false);
	}

	/// <summary>
	/// immediately=true snaps the model back at once and leaves raycasting to the caller. false
	/// tweens it back and resumes raycasting when the move finishes.
	/// </summary>
	private void ResetPosition(bool immediately)
	{
			soundPlayer.Stop("SO_SM@PourLiquid");
			// Cancels any pending ResetAfterPouring and StopSound before restoring the bottle, so the
			// pour ends here.
			CancelInvoke();
			pouring = false;
			// The parent is restored only if the model was detached, so a drag that never poured
			// keeps its hierarchy.
			if(bottleModelPoint.parent == null)
			{
					bottleModelPoint.parent = originalParent;
			}

			if(immediately) // Used when the user interrupts the pour action before it finishes
			{
					StopRenderOnTop();
					// Killing the tweens also drops the pending FillGlass, so an interrupted pour
					// does not fill the container.
					bottleModelPoint.DOKill();
					bottleModelPoint.localPosition = Vector3.zero;
					bottleModelPoint.localRotation = Quaternion.Euler(Vector3.zero);
			}
			else
			{
					bottleModelPoint.DOLocalRotate(Vector3.zero, 0.5f);
					bottleModelPoint.DOLocalMove(Vector3.zero, 0.8f).OnComplete(HandleOnBottleTweenedBack) ;
			}
	}

	private void HandleOnBottleTweenedBack()
	{
		StopRenderOnTop();
		// Raycasting resumes only if the user is still dragging; otherwise it stays off until the
		// next drag start.
		if(this.smallObject.BeingDragged)
		{
			ActivateRaycast();
		}
	}


        private void RenderOnTop()
        {
                CameraOnTop.SetCamera(Camera.main);
                bottleRenderer.gameObject.layer = LayerMask.NameToLayer("OnTop");
        }

        private void StopRenderOnTop()
        {


                bottleRenderer.gameObject.layer = this.originalLayer;
        }

        /// <summary>
        /// Reaching the trash bin stops any pour at once and stops searching for containers until
        /// the bin is left.
        /// </summary>
        private void HandleOnReachTrashbin()
        {

                ResetPosition(true);
                DeactivateRaycast();
        }

        private void HandleOnLeftTrashbin()
        {
                if(this.smallObject.BeingDragged)
                {
                        ActivateRaycast();
                }
        }

        /// <summary>
        /// Removes the handlers added in Initialize and stops tweens and raycasts so none outlive
        /// the object.
        /// </summary>
        private void OnDestroy()
        {
                this.smallObject.OnDragStart -= HandleOnDragStart;
                this.smallObject.OnDragStop -=  HandleOnDragStop;
                this.smallObject.OnReachedTrashBin -= HandleOnReachTrashbin;
                this.smallObject.OnLeftTrashbin -= HandleOnLeftTrashbin;

                this.bottleModelPoint.DOKill();
                DeactivateRaycast();
        }

        #endregion


}
