// Part of the engine stand-in (Unity is not rebuilt): a camera with real perspective and orthographic
// projection against the screen size the host sets (or its target texture). Render() draws nothing:
// it clears its target texture to its clear colour.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only two of Unity's clear flags are named; depth-only (3) and nothing (4) are missing. A
    /// camera cast to either of those values is skipped by Render and ScreenColor.
    /// </summary>
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2
    }

    public class Camera : Behaviour
    {
        [SerializeField]
        private bool _orthographic;
        [SerializeField]
        private float _orthographicSize = 5f;
        [SerializeField]
        private float _fieldOfView = 60f;
        [SerializeField]
        private float _nearClipPlane = 0.3f;
        [SerializeField]
        private float _farClipPlane = 1000f;
        [SerializeField]
        private float _depth;
        [SerializeField]
        private int _cullingMask = -1;
        [SerializeField]
        private CameraClearFlags _clearFlags = CameraClearFlags.Skybox;
        [SerializeField]
        private Color _backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0.019607844f);
        [SerializeField]
        private Rect _rect = new Rect(0f, 0f, 1f, 1f);
        [SerializeField]
        private RenderTexture _targetTexture;
        private float _aspect = -1f;

        // The first enabled camera tagged MainCamera, else the first enabled camera, else the first
        // camera (on an active object).
        public static Camera main
        {
            get
            {
                Camera firstEnabled = null;
                Camera first = null;
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (first == null)
                        first = c;
                    if (!c.isActiveAndEnabled)
                        continue;
                    if (c.CompareTag("MainCamera"))
                        return c;
                    if (firstEnabled == null)
                        firstEnabled = c;
                }
                // Unity returns null when no enabled camera carries the MainCamera tag; both of
                // these fallbacks exist only in this stub.
                return firstEnabled != null ? firstEnabled : first;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (c.isActiveAndEnabled)
                        list.Add(c);
                }
                return list.ToArray();
            }
        }

        public bool orthographic
        {
            get { return _orthographic; }
            set { _orthographic = value; }
        }

        public float orthographicSize
        {
            get { return _orthographicSize; }
            set { _orthographicSize = value; }
        }

        public float nearClipPlane
        {
            get { return _nearClipPlane; }
            set { _nearClipPlane = value; }
        }

        public float farClipPlane
        {
            get { return _farClipPlane; }
            set { _farClipPlane = value; }
        }

        public int cullingMask
        {
            get { return _cullingMask; }
            set { _cullingMask = value; }
        }

        public RenderTexture targetTexture
        {
            get { return _targetTexture; }
            set { _targetTexture = value; }
        }

        public Rect pixelRect
        {
            get
            {
                float w = TargetWidth;
                float h = TargetHeight;
                return new Rect(_rect.x * w, _rect.y * h, _rect.width * w, _rect.height * h);
            }
        }

        public int pixelWidth
        {
            get { return Mathf.Max(1, Mathf.RoundToInt(_rect.width * TargetWidth)); }
        }

        public int pixelHeight
        {
            get { return Mathf.Max(1, Mathf.RoundToInt(_rect.height * TargetHeight)); }
        }

        public float aspect
        {
            get { return _aspect > 0f ? _aspect : (float)pixelWidth / pixelHeight; }
            set { _aspect = value; }
        }

        private float TargetWidth
        {
            get { return _targetTexture != null ? _targetTexture.width : Screen.width; }
        }

        private float TargetHeight
        {
            get { return _targetTexture != null ? _targetTexture.height : Screen.height; }
        }

        // Unity's camera space: x right, y up, looking down -z; no scale.
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Matrix4x4 worldToLocal = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
                return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * worldToLocal;
            }
        }

        // OpenGL-style projection of camera space to clip space.
        public Matrix4x4 projectionMatrix
        {
            get
            {
                float n = _nearClipPlane;
                float f = _farClipPlane;
                Matrix4x4 m = Matrix4x4.zero;
                if (_orthographic)
                {
                    float h = _orthographicSize;
                    float w = h * aspect;
                    m[0, 0] = 1f / w;
                    m[1, 1] = 1f / h;
                    m[2, 2] = -2f / (f - n);
                    m[2, 3] = -(f + n) / (f - n);
                    m[3, 3] = 1f;
                }
                else
                {
                    float c = 1f / Mathf.Tan(_fieldOfView * 0.5f * Mathf.Deg2Rad);
                    m[0, 0] = c / aspect;
                    m[1, 1] = c;
                    m[2, 2] = -(f + n) / (f - n);
                    m[2, 3] = -2f * f * n / (f - n);
                    m[3, 2] = -1f;
                }
                return m;
            }
        }

        // ---- conversions (viewport 0..1 over the camera's pixel rect; z = depth along the view) ----

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfH = HalfHeightAt(local.z);
            float halfW = halfH * aspect;
            if (Mathf.Abs(halfH) < 1e-12f)
                return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(0.5f + local.x / (2f * halfW), 0.5f + local.y / (2f * halfH), local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfH = HalfHeightAt(position.z);
            float halfW = halfH * aspect;
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfW, (position.y - 0.5f) * 2f * halfH, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        // From the near plane through the point (perspective), or along the view (orthographic).
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, _nearClipPlane));
            if (_orthographic)
                return new Ray(origin, transform.forward);
            return new Ray(origin, origin - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }

        // Half the view height at a distance along the view.
        private float HalfHeightAt(float distance)
        {
            if (_orthographic)
                return _orthographicSize;
            return distance * Mathf.Tan(_fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        // Nothing is drawn: the target texture (if any) is cleared to the clear colour.
        public void Render()
        {
            // A Skybox camera is also filled with its background colour, where Unity would draw
            // the skybox; the culling mask and depth play no part.
            if (_targetTexture != null && (_clearFlags == CameraClearFlags.SolidColor || _clearFlags == CameraClearFlags.Skybox))
                _targetTexture.Fill(_backgroundColor);
        }

        // The colour the screen holds: the clear colour of the last camera drawn to it (highest depth)
        // that clears with a colour; black when there is none.
        internal static Color ScreenColor
        {
            get
            {
                Camera top = null;
                foreach (Camera c in allCameras)
                {
                    if (c._targetTexture != null)
                        continue;
                    if (c._clearFlags != CameraClearFlags.SolidColor && c._clearFlags != CameraClearFlags.Skybox)
                        continue;
                    if (top == null || c._depth >= top._depth)
                        top = c;
                }
                return top == null ? Color.black : top._backgroundColor;
            }
        }
    }
}
