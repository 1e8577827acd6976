// Part of the engine stand-in (Unity is not rebuilt): base of the UI graphics (colour, raycast target,
// material, cross-fades of the canvas renderer's alpha and colour over frames). Nothing is drawn.
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        private Color _color = Color.white;
        [SerializeField]
        private bool _raycastTarget = true;
        private Coroutine _alphaFade;

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public virtual bool raycastTarget
        {
            get { return _raycastTarget; }
            set { _raycastTarget = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public Canvas canvas
        {
            get { return gameObject.GetComponentInParent<Canvas>(true); }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                CanvasRenderer r = GetComponent<CanvasRenderer>();
                return r != null ? r : gameObject.AddComponent<CanvasRenderer>();
            }
        }

        // Fades the canvas renderer's alpha to `alpha` over `duration` seconds of frames (at once when
        // the duration is 0 or the object is inactive).
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            CanvasRenderer r = canvasRenderer;
            if (_alphaFade != null)
                StopCoroutine(_alphaFade);
            _alphaFade = null;
            if (duration <= 0f || !gameObject.activeInHierarchy)
            {
                r.SetAlpha(alpha);
                return;
            }
            _alphaFade = StartCoroutine(Fade(r.GetAlpha(), alpha, duration, ignoreTimeScale, a => r.SetAlpha(a)));
        }

        private static IEnumerator Fade(float from, float to, float duration, bool ignoreTimeScale, System.Action<float> apply)
        {
            float elapsed = 0f;
            while (elapsed < duration)
            {
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                apply(Mathf.Lerp(from, to, Mathf.Clamp01(elapsed / duration)));
                yield return null;
            }
            apply(to);
        }
    }
}
