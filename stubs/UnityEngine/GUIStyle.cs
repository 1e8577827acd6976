// Part of the engine stand-in (Unity is not rebuilt): IMGUI styles (state only; nothing is drawn).
namespace UnityEngine
{
    /// <summary>
    /// Declares no members, unlike Unity's FontStyle, which has Normal, Bold, Italic and
    /// BoldAndItalic, so only the default value 0 can be stored.
    /// </summary>
    public enum FontStyle
    {
    }

    public sealed class GUIStyle
    {
        private GUIStyleState _normal = new GUIStyleState();
        private GUIStyleState _hover = new GUIStyleState();
        private GUIStyleState _active = new GUIStyleState();

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            if (other == null)
                return;
            name = other.name;
            _normal = new GUIStyleState(other._normal);
            _hover = new GUIStyleState(other._hover);
            _active = new GUIStyleState(other._active);
            alignment = other.alignment;
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            wordWrap = other.wordWrap;
            richText = other.richText;
            fixedWidth = other.fixedWidth;
            fixedHeight = other.fixedHeight;
        }

        public string name { get; set; } = "";

        public GUIStyleState normal
        {
            get { return _normal; }
            set { _normal = value; }
        }

        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;

        public int fontSize { get; set; }

        public FontStyle fontStyle { get; set; }

        public bool wordWrap { get; set; }

        public bool richText { get; set; } = true;

        public float fixedWidth { get; set; }

        public float fixedHeight { get; set; }
    }
}
