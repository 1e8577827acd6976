/*
 * Paints along a draw point's forward ray while a DPDrag component on the same object is dragged,
 * with the drag's finger id as the touch id. Initialize subscribes the three handlers to the
 * drag's start, move and stop events and OnDestroy removes them, so the object needs a DPDrag.
 */
using UnityEngine;

namespace ZenvoRix
{
    public class PaintingDrawerOnDrag : PaintingDrawer
    {
        [SerializeField]
        Transform drawPoint;
        
        void OnDestroy()
        {
            DPDrag drag = GetComponent<DPDrag>();
            drag.OnDragStart -= OnDragStart;
            drag.OnDragging -= OnDragging;
            drag.OnDragStop -= OnDragStop;
        }

        public override void Initialize()
        {
            base.Initialize();

            DPDrag drag = GetComponent<DPDrag>();
            drag.OnDragStart += OnDragStart;
            drag.OnDragging += OnDragging;
            drag.OnDragStop += OnDragStop;

            InitializeDrawPoint();
        }

        void InitializeDrawPoint()
        {
            if (drawPoint == null)
            {
                drawPoint = transform;
            }
        }

        void OnDragStart(DPDrag drag)
        {
            // The ray comes from drawPoint, and drawPoint also sets the right and up axes for the
            // multi-texture rays.
            Ray drawRay = new Ray(drawPoint.position, drawPoint.forward);
            OnPaintingStart(drag.CurrentTouch.fingerId, drawPoint, drawRay);
        }

        void OnDragging(DPDrag drag)
        {
            Ray drawRay = new Ray(drawPoint.position, drawPoint.forward);
            OnPainting(drag.CurrentTouch.fingerId, drawPoint, drawRay);
        }

        void OnDragStop(DPDrag drag)
        {
            Ray drawRay = new Ray(drawPoint.position, drawPoint.forward);
            OnPaintingEnd(drag.CurrentTouch.fingerId, drawPoint, drawRay);
        }
    }
}
