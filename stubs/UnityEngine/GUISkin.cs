// Part of the engine stand-in (Unity is not rebuilt): the IMGUI skin (its styles only).
namespace UnityEngine
{
    public sealed class GUISkin : ScriptableObject
    {
        private GUIStyle _button = new GUIStyle { name = "button", alignment = TextAnchor.MiddleCenter };

        public GUIStyle button
        {
            get { return _button; }
            set { _button = value; }
        }
    }
}
