/*
 * Paints where touches land on screen. It subscribes to DPInput's touch down, move and up events,
 * casts each touch position through cameraToUse, and passes the ray and finger id to the base
 * stroke handlers.
 */
using UnityEngine;

namespace ZenvoRix
{
    public class PaintingDrawerOnTouch : PaintingDrawer
    {
        [SerializeField]
        private Camera cameraToUse;

        void OnDestroy()
        {
            // Skips unsubscribing when no DPInput instance remains.
            if (DPInput.Instance != null)
            {
                DPInput.Instance.OnTouchDown -= OnTouchDown;
                DPInput.Instance.OnTouching -= OnTouching;
                DPInput.Instance.OnTouchUp -= OnTouchUp;
            }
        }

        public override void Initialize()
        {
            base.Initialize();

            DPInput.Instance.OnTouchDown += OnTouchDown;
            DPInput.Instance.OnTouching += OnTouching;
            DPInput.Instance.OnTouchUp += OnTouchUp;
        }

        void OnTouchDown(DPTouch touch)
        {
            Ray screenRay = cameraToUse.ScreenPointToRay(touch.touchPosition);
            // The camera transform orients the extra multi-texture rays, so their offsets follow
            // the screen's right and up.
            OnPaintingStart(touch.fingerId, cameraToUse.transform, screenRay);
        }

        void OnTouching(DPTouch touch)
        {
            Ray screenRay = cameraToUse.ScreenPointToRay(touch.touchPosition);
            OnPainting(touch.fingerId, cameraToUse.transform, screenRay);
        }

        void OnTouchUp(DPTouch touch)
        {
            Ray screenRay = cameraToUse.ScreenPointToRay(touch.touchPosition);
            OnPaintingEnd(touch.fingerId, cameraToUse.transform, screenRay);
        }
    }
}
