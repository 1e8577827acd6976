// Part of the engine stand-in (Unity is not rebuilt): what a UI graphic draws with; it keeps the alpha
// that CrossFadeAlpha animates.
namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        [SerializeField]
        private float _alpha = 1f;

        public float GetAlpha()
        {
            return _alpha;
        }

        public void SetAlpha(float alpha)
        {
            _alpha = alpha;
        }
    }
}
