// Part of the engine stand-in (Unity is not rebuilt): the IMGUI skin (its styles only).
namespace UnityEngine
{
    public sealed class GUISkin : ScriptableObject
    {
        private GUIStyle _button = new GUIStyle { name = "button", alignment = TextAnchor.MiddleCenter };
        private GUIStyle _label = new GUIStyle { name = "label" };
        private GUIStyle _textField = new GUIStyle { name = "textfield" };
        private GUIStyle _textArea = new GUIStyle { name = "textarea" };
        private GUIStyle _box = new GUIStyle { name = "box", alignment = TextAnchor.UpperCenter };

        public GUIStyle button
        {
            get { return _button; }
            set { _button = value; }
        }

        public GUIStyle label
        {
            get { return _label; }
            set { _label = value; }
        }

        public GUIStyle textField
        {
            get { return _textField; }
            set { _textField = value; }
        }

        public GUIStyle textArea
        {
            get { return _textArea; }
            set { _textArea = value; }
        }

        public GUIStyle box
        {
            get { return _box; }
            set { _box = value; }
        }
    }
}
