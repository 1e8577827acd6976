// Part of the engine stand-in (Unity is not rebuilt): the transform of a UI element: a rectangle given by
// anchors in its parent's rectangle, a pivot and a size delta. anchoredPosition is the local position
// measured from the anchor reference point. The rectangle of a root screen-space canvas is the screen.
namespace UnityEngine
{
    /// <summary>
    /// Works out a UI rectangle from stored anchors, pivot and sizeDelta. Its size is the parent's
    /// rect scaled by the anchor spread plus sizeDelta, or the screen divided by the scale factor
    /// when the object holds a root canvas that is not in world space. anchoredPosition is
    /// localPosition minus the anchor reference point, which is the anchor box in the parent's rect
    /// interpolated by the pivot. The corners and screen rectangle come from that rect.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        [SerializeField]
        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField]
        private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField]
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);
        [SerializeField]
        private Vector2 _sizeDelta = new Vector2(100f, 100f);

        private RectTransform()
        {
        }

        public Vector2 anchorMin
        {
            get { return _anchorMin; }
            set { _anchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return _anchorMax; }
            set { _anchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return _pivot; }
            set { _pivot = value; }
        }

        public Vector2 sizeDelta
        {
            get
            {
                Vector2 screen;
                return DrivenByCanvas(out screen) ? screen : _sizeDelta;
            }
            set { _sizeDelta = value; }
        }

        public Vector2 anchoredPosition
        {
            get
            {
                Vector3 p = localPosition;
                Vector2 r = AnchorReference();
                return new Vector2(p.x - r.x, p.y - r.y);
            }
            // Only localPosition is stored here. Moving the anchors or pivot, or resizing the
            // parent, therefore keeps localPosition and changes anchoredPosition. Unity keeps
            // anchoredPosition instead and moves the element.
            set
            {
                Vector2 r = AnchorReference();
                localPosition = new Vector3(r.x + value.x, r.y + value.y, localPosition.z);
            }
        }

        public Vector3 anchoredPosition3D
        {
            get
            {
                Vector2 a = anchoredPosition;
                return new Vector3(a.x, a.y, localPosition.z);
            }
            set
            {
                Vector2 r = AnchorReference();
                localPosition = new Vector3(r.x + value.x, r.y + value.y, value.z);
            }
        }

        // The rectangle in this transform's local space (the pivot at the origin).
        public Rect rect
        {
            get
            {
                Vector2 size = Size();
                return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
            }
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetLocalCorners with an array that is null or has less than 4 elements.");
                return;
            }
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            if (fourCornersArray == null || fourCornersArray.Length < 4)
                return;
            for (int i = 0; i < 4; i++)
                fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }

        // ---- layout ----

        private Vector2 Size()
        {
            Vector2 screen;
            if (DrivenByCanvas(out screen))
                return screen;
            Vector2 parentSize = ParentSize();
            return new Vector2(parentSize.x * (_anchorMax.x - _anchorMin.x) + _sizeDelta.x,
                parentSize.y * (_anchorMax.y - _anchorMin.y) + _sizeDelta.y);
        }

        private Vector2 ParentSize()
        {
            RectTransform p = parent as RectTransform;
            return p == null ? Vector2.zero : p.rect.size;
        }

        // The anchor reference point in the parent's local space.
        private Vector2 AnchorReference()
        {
            RectTransform p = parent as RectTransform;
            if (p == null)
                return Vector2.zero;
            Rect pr = p.rect;
            Vector2 min = new Vector2(pr.x + pr.width * _anchorMin.x, pr.y + pr.height * _anchorMin.y);
            Vector2 max = new Vector2(pr.x + pr.width * _anchorMax.x, pr.y + pr.height * _anchorMax.y);
            return new Vector2(min.x + (max.x - min.x) * _pivot.x, min.y + (max.y - min.y) * _pivot.y);
        }

        // A root canvas that is not in world space covers the screen (in canvas units).
        private bool DrivenByCanvas(out Vector2 size)
        {
            size = Vector2.zero;
            Canvas c = gameObject == null ? null : gameObject.GetComponent<Canvas>();
            if (c == null || !c.isRootCanvas || c.renderMode == RenderMode.WorldSpace)
                return false;
            float scale = c.scaleFactor > 0f ? c.scaleFactor : 1f;
            size = new Vector2(Screen.width / scale, Screen.height / scale);
            return true;
        }

        // The rectangle on the screen (pixels, origin bottom-left) that this element covers, through its
        // root canvas; false when it is on no canvas.
        internal bool TryGetScreenRect(out Rect screenRect)
        {
            screenRect = new Rect(0f, 0f, 0f, 0f);
            Canvas canvas = gameObject.GetComponentInParent<Canvas>(true);
            if (canvas == null)
                return false;
            Canvas root = canvas.rootCanvas;
            Vector3[] corners = new Vector3[4];
            GetWorldCorners(corners);
            Vector2 min = new Vector2(float.PositiveInfinity, float.PositiveInfinity);
            Vector2 max = new Vector2(float.NegativeInfinity, float.NegativeInfinity);
            foreach (Vector3 w in corners)
            {
                Vector2 s = root.WorldToScreen(w);
                min = Vector2.Min(min, s);
                max = Vector2.Max(max, s);
            }
            screenRect = new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
            return true;
        }
    }
}
