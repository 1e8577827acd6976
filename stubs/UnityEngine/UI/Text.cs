// Part of the engine stand-in (Unity is not rebuilt): a UI text (state only; no font is loaded).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField]
        private string _text = "";
        [SerializeField]
        private int _fontSize = 14;
        [SerializeField]
        private FontStyle _fontStyle = FontStyle.Normal;
        [SerializeField]
        private TextAnchor _alignment = TextAnchor.UpperLeft;
        [SerializeField]
        private bool _supportRichText = true;
        [SerializeField]
        private bool _resizeTextForBestFit;
        [SerializeField]
        private int _resizeTextMinSize = 10;
        [SerializeField]
        private int _resizeTextMaxSize = 40;
        [SerializeField]
        private float _lineSpacing = 1f;

        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }

        public int fontSize
        {
            get { return _fontSize; }
            set { _fontSize = value; }
        }

        public FontStyle fontStyle
        {
            get { return _fontStyle; }
            set { _fontStyle = value; }
        }

        public TextAnchor alignment
        {
            get { return _alignment; }
            set { _alignment = value; }
        }

        public bool supportRichText
        {
            get { return _supportRichText; }
            set { _supportRichText = value; }
        }

        public bool resizeTextForBestFit
        {
            get { return _resizeTextForBestFit; }
            set { _resizeTextForBestFit = value; }
        }

        public int resizeTextMinSize
        {
            get { return _resizeTextMinSize; }
            set { _resizeTextMinSize = value; }
        }

        public int resizeTextMaxSize
        {
            get { return _resizeTextMaxSize; }
            set { _resizeTextMaxSize = value; }
        }

        public float lineSpacing
        {
            get { return _lineSpacing; }
            set { _lineSpacing = value; }
        }
    }
}
