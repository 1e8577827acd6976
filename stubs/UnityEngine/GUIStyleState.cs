// Part of the engine stand-in (Unity is not rebuilt): the look of an IMGUI style in one state.
namespace UnityEngine
{
    public sealed class GUIStyleState
    {
        public GUIStyleState()
        {
            textColor = Color.black;
        }

        internal GUIStyleState(GUIStyleState other)
        {
            textColor = other.textColor;
            background = other.background;
        }

        public Color textColor { get; set; }

        public Texture2D background { get; set; }
    }
}
