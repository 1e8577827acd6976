// Part of the engine stand-in (Unity is not rebuilt): what a UI graphic draws with; it keeps the alpha
// and colour that CrossFadeAlpha/CrossFadeColor animate.
namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        [SerializeField]
        private float _alpha = 1f;
        [SerializeField]
        private Color _color = Color.white;

        public bool cull { get; set; }

        public float GetAlpha()
        {
            return _alpha;
        }

        public void SetAlpha(float alpha)
        {
            _alpha = alpha;
        }

        public Color GetColor()
        {
            return _color;
        }

        public void SetColor(Color color)
        {
            _color = color;
        }
    }
}
