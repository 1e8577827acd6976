// Part of the engine stand-in (Unity is not rebuilt): a UI canvas (render mode, camera, sorting). A
// screen-space canvas covers the screen: its local space maps to screen pixels through its pivot and
// scale factor; a world-space canvas goes through its camera (or the main camera).
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField]
        private RenderMode _renderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField]
        private Camera _worldCamera;
        [SerializeField]
        private float _planeDistance = 100f;
        [SerializeField]
        private int _sortingOrder;
        [SerializeField]
        private string _sortingLayerName = "Default";
        [SerializeField]
        private bool _overrideSorting;
        [SerializeField]
        private float _scaleFactor = 1f;
        [SerializeField]
        private float _referencePixelsPerUnit = 100f;
        [SerializeField]
        private bool _pixelPerfect;

        public RenderMode renderMode
        {
            get { return _renderMode; }
            set { _renderMode = value; }
        }

        public Camera worldCamera
        {
            get { return _worldCamera; }
            set { _worldCamera = value; }
        }

        public float planeDistance
        {
            get { return _planeDistance; }
            set { _planeDistance = value; }
        }

        public int sortingOrder
        {
            get { return _sortingOrder; }
            set { _sortingOrder = value; }
        }

        public string sortingLayerName
        {
            get { return _sortingLayerName; }
            set { _sortingLayerName = value; }
        }

        public bool overrideSorting
        {
            get { return _overrideSorting; }
            set { _overrideSorting = value; }
        }

        public float scaleFactor
        {
            get { return _scaleFactor; }
            set { _scaleFactor = value > 0f ? value : 1f; }
        }

        public float referencePixelsPerUnit
        {
            get { return _referencePixelsPerUnit; }
            set { _referencePixelsPerUnit = value; }
        }

        public bool pixelPerfect
        {
            get { return _pixelPerfect; }
            set { _pixelPerfect = value; }
        }

        public bool isRootCanvas
        {
            get
            {
                Transform p = transform.parent;
                return p == null || p.gameObject.GetComponentInParent<Canvas>(true) == null;
            }
        }

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null)
                        root = c;
                }
                return root;
            }
        }

        public Rect pixelRect
        {
            get { return new Rect(0f, 0f, Screen.width, Screen.height); }
        }

        public static void ForceUpdateCanvases()
        {
        }

        private Camera EventCamera
        {
            get { return _worldCamera != null ? _worldCamera : Camera.main; }
        }

        // A world point on this (root) canvas to screen pixels.
        internal Vector2 WorldToScreen(Vector3 world)
        {
            if (_renderMode == RenderMode.WorldSpace)
            {
                Camera cam = EventCamera;
                return cam == null ? new Vector2(world.x, world.y) : (Vector2)cam.WorldToScreenPoint(world);
            }
            Vector3 local = transform.InverseTransformPoint(world);
            RectTransform rt = transform as RectTransform;
            Vector2 pivot = rt == null ? new Vector2(0.5f, 0.5f) : rt.pivot;
            return new Vector2(local.x * _scaleFactor + pivot.x * Screen.width, local.y * _scaleFactor + pivot.y * Screen.height);
        }

        // A screen point to the world point on the plane of the given element of this (root) canvas.
        internal Vector3 ScreenToWorld(Vector2 screen, RectTransform onPlaneOf)
        {
            if (_renderMode == RenderMode.WorldSpace)
            {
                Camera cam = EventCamera;
                if (cam == null)
                    return new Vector3(screen.x, screen.y, 0f);
                Ray ray = cam.ScreenPointToRay(screen);
                Plane plane = new Plane(onPlaneOf.rotation * Vector3.back, onPlaneOf.position);
                float enter;
                return plane.Raycast(ray, out enter) ? ray.GetPoint(enter) : onPlaneOf.position;
            }
            RectTransform rt = transform as RectTransform;
            Vector2 pivot = rt == null ? new Vector2(0.5f, 0.5f) : rt.pivot;
            Vector3 local = new Vector3((screen.x - pivot.x * Screen.width) / _scaleFactor, (screen.y - pivot.y * Screen.height) / _scaleFactor,
                transform.InverseTransformPoint(onPlaneOf.position).z);
            return transform.TransformPoint(local);
        }
    }
}
