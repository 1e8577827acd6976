/*
 * Paints along a fixed transform's forward ray under script control, using one configured id for
 * every stroke. StartPainting opens a stroke and sets a flag that makes Update continue it each
 * frame until StopPainting ends it.
 */
using UnityEngine;

namespace ZenvoRix
{
    public class PaintingDrawerOnCall : PaintingDrawer
    {
        [SerializeField]
        Transform drawPoint;
        [SerializeField]
        int drawId;
        [SerializeField]
        bool drawOnInitialized;

        bool draw;

        public override void Initialize()
        {
            base.Initialize();
            InitializeDrawPoint();
            // Runs after base initialization and the draw point fallback, so a stroke can start as
            // soon as the object loads.
            if (drawOnInitialized)
            {
                StartPainting();
            }
        }

        void InitializeDrawPoint()
        {
            if (drawPoint == null)
            {
                // Falls back to this object's own transform.
                drawPoint = transform;
            }
        }

        void Update()
        {
            if (draw)
            {
                Paint();
            }
        }

        public void DrawSingle()
        {
            // Sends only a start and leaves draw false, so Update makes no further calls.
            Ray drawRay = new Ray(drawPoint.position, drawPoint.forward);
            OnPaintingStart(drawId, drawPoint, drawRay);
        }

        public void StartPainting()
        {
            Ray drawRay = new Ray(drawPoint.position, drawPoint.forward);
            OnPaintingStart(drawId, drawPoint, drawRay);
            draw = true;
        }

        public void StopPainting()
        {
            Ray drawRay = new Ray(drawPoint.position, drawPoint.forward);
            OnPaintingEnd(drawId, drawPoint, drawRay);
            draw = false;
        }

        void Paint()
        {
            Ray drawRay = new Ray(drawPoint.position, drawPoint.forward);
            OnPainting(drawId, drawPoint, drawRay);
        }
    }
}
