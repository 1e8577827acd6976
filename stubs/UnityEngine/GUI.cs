// Part of the engine stand-in (Unity is not rebuilt): immediate-mode GUI for the tester panels. Nothing
// is drawn. The engine's frames do not run OnGUI; a host presses a button by its label with
// GUI.PressButton(label), which runs one OnGUI pass of the enabled scripts in which the first
// GUI.Button with that label (or with a texture of that name) returns true.

namespace UnityEngine
{
    public static class GUI
    {
        private static GUISkin s_skin;
        private static string s_pressedLabel;
        private static bool s_pressConsumed;

        public static GUISkin skin
        {
            get { return s_skin ?? (s_skin = new GUISkin()); }
            set { s_skin = value; }
        }

        public static bool enabled { get; set; } = true;

        // Host call: runs OnGUI on every enabled script with the button `label` pressed. Returns whether
        // a button with that label was there.
        public static bool PressButton(string label)
        {
            s_pressedLabel = label;
            s_pressConsumed = false;
            try
            {
                foreach (MonoBehaviour mb in EngineHost.LiveBehaviours(true))
                {
                    if (!mb._destroyed && mb._enableCalled)
                        mb.CallMessage("OnGUI");
                }
                return s_pressConsumed;
            }
            finally
            {
                s_pressedLabel = null;
            }
        }

        private static bool Pressed(string label)
        {
            if (s_pressedLabel == null || s_pressConsumed || !enabled || label != s_pressedLabel)
                return false;
            s_pressConsumed = true;
            return true;
        }

        public static bool Button(Rect position, string text)
        {
            return Pressed(text);
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            return Pressed(text);
        }

        public static bool Button(Rect position, Texture image)
        {
            return image != null && Pressed(image.name);
        }

        public static void Label(Rect position, string text)
        {
        }

        public static string TextField(Rect position, string text)
        {
            return text;
        }

        public static string TextField(Rect position, string text, GUIStyle style)
        {
            return text;
        }

        public static string TextArea(Rect position, string text, GUIStyle style)
        {
            return text;
        }
    }
}
