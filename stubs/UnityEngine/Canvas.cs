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
        private int _sortingOrder;
        [SerializeField]
        private float _scaleFactor = 1f;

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

        public int sortingOrder
        {
            get { return _sortingOrder; }
            set { _sortingOrder = value; }
        }

        public float scaleFactor
        {
            get { return _scaleFactor; }
            set { _scaleFactor = value > 0f ? value : 1f; }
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
    }
}
