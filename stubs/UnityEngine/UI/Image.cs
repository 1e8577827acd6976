// Part of the engine stand-in (Unity is not rebuilt): a UI image showing a sprite (state only).
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        public enum FillMethod
        {
            Horizontal = 0,
            Vertical = 1,
            Radial90 = 2,
            Radial180 = 3,
            Radial360 = 4
        }

        [SerializeField]
        private Sprite _sprite;
        [SerializeField]
        private Sprite _overrideSprite;
        [SerializeField]
        private Type _type = Type.Simple;
        [SerializeField]
        private FillMethod _fillMethod = FillMethod.Radial360;
        [SerializeField]
        private float _fillAmount = 1f;
        [SerializeField]
        private bool _fillClockwise = true;
        [SerializeField]
        private int _fillOrigin;
        [SerializeField]
        private bool _preserveAspect;

        public Sprite sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }

        public Sprite overrideSprite
        {
            get { return _overrideSprite != null ? _overrideSprite : _sprite; }
            set { _overrideSprite = value; }
        }

        public Type type
        {
            get { return _type; }
            set { _type = value; }
        }

        public FillMethod fillMethod
        {
            get { return _fillMethod; }
            set { _fillMethod = value; }
        }

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }

        public bool fillClockwise
        {
            get { return _fillClockwise; }
            set { _fillClockwise = value; }
        }

        public int fillOrigin
        {
            get { return _fillOrigin; }
            set { _fillOrigin = value; }
        }

        public bool preserveAspect
        {
            get { return _preserveAspect; }
            set { _preserveAspect = value; }
        }

        public override Texture mainTexture
        {
            get
            {
                Sprite s = overrideSprite;
                return s == null ? null : s.texture;
            }
        }

        // The rect takes the sprite's size in pixels.
        public override void SetNativeSize()
        {
            Sprite s = overrideSprite;
            RectTransform rt = rectTransform;
            if (s == null || rt == null)
                return;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }
    }
}
