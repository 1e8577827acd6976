// Working replacement for DOTween (DG.Tweening): DOTweenAnimation, the DOTween Pro component whose tween
// is described by fields set in scene data, and its base ABSAnimationComponent.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public abstract class ABSAnimationComponent : MonoBehaviour
    {
        // The tween this component built (null until then). Not copied by Instantiate.
        [NonSerialized]
        public Tween tween;
    }

    /// <summary>
    /// Builds one tween from its fields as soon as it wakes (again at Start, or at the first call, if
    /// the fields were set after Awake) and plays it if autoPlay. The tween's target is this GameObject,
    /// so DOTween.Kill/Restart/PlayBackwards by this GameObject (and by id) reach it; it tweens 'target'
    /// (this object's transform if none). Move and LocalMove move anchoredPosition3D on a RectTransform.
    /// </summary>
    public class DOTweenAnimation : ABSAnimationComponent
    {
        // The material colour that Renderer targets tween.
        private const string MainColor = "_Color";

        public enum AnimationType
        {
            None,
            Move,
            LocalMove,
            Rotate,
            LocalRotate,
            // endValueV3
            Scale,
            // endValueColor, on a UI Graphic or a Renderer's material
            Color,
            // endValueFloat (alpha), on a UI Graphic or a Renderer's material
            Fade,
            // endValueFloat is the strength
            ShakePosition,
            ShakeRotation
        }

        public AnimationType animationType;
        public Component target;
        public float duration = 1f;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        // Used when easeType is Ease.INTERNAL_Custom.
        public AnimationCurve easeCurve;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public string id = "";
        public bool isRelative;
        public bool isFrom;
        public bool autoPlay = true;
        public bool autoKill = true;
        public Vector3 endValueV3;
        public float endValueFloat;
        public Color endValueColor = new Color(1f, 1f, 1f, 1f);

        private void Awake()
        {
            CreateTween();
        }

        private void Start()
        {
            CreateTween();
        }

        private void OnDestroy()
        {
            if (tween != null)
            {
                tween.Kill(false);
                tween = null;
            }
        }

        /// <summary>Plays the tweens of this GameObject.</summary>
        public void DOPlay()
        {
            CreateAllTweens();
            DOTween.Play(gameObject);
        }

        /// <summary>Restarts the tweens of this GameObject that have this id.</summary>
        public void DORestartById(string id)
        {
            CreateAllTweens();
            DOTween.Restart(gameObject, id);
        }

        /// <summary>The live tweens of this GameObject (of all its DOTweenAnimation components).</summary>
        public List<Tween> GetTweens()
        {
            CreateAllTweens();
            return DOTween.TweensByTarget(gameObject);
        }

        private void CreateAllTweens()
        {
            foreach (DOTweenAnimation animation in GetComponents<DOTweenAnimation>())
            {
                animation.CreateTween();
            }
        }

        private void CreateTween()
        {
            if (tween != null || animationType == AnimationType.None)
            {
                return;
            }
            Component tweened = target != null ? target : transform;
            Tweener t = Build(tweened);
            if (t == null)
            {
                Debug.LogWarning("DOTweenAnimation on " + name + ": " + animationType + " cannot tween " + tweened.GetType().Name);
                return;
            }
            t.target = gameObject;
            t.watched = tweened;
            t.id = id;
            t.SetDelay(delay).SetLoops(loops, loopType).SetAutoKill(autoKill).SetRelative(isRelative);
            if (easeType == Ease.INTERNAL_Custom)
            {
                t.SetEase(easeCurve);
            }
            else
            {
                t.SetEase(easeType);
            }
            if (isFrom)
            {
                t.MakeFrom();
            }
            if (!autoPlay)
            {
                t.Pause();
            }
            tween = t;
        }

        private Tweener Build(Component tweened)
        {
            Transform tr = tweened.transform;
            switch (animationType)
            {
                case AnimationType.Move:
                case AnimationType.LocalMove:
                {
                    RectTransform rect = tweened as RectTransform;
                    if (rect == null)
                    {
                        rect = tweened.GetComponent<RectTransform>();
                    }
                    if (rect != null)
                    {
                        return Register(new ValueTweener<Vector3>(() => rect.anchoredPosition3D, v => rect.anchoredPosition3D = v,
                            endValueV3, duration, ValueOps.Vec3, false));
                    }
                    return animationType == AnimationType.Move ? tr.DOMove(endValueV3, duration) : tr.DOLocalMove(endValueV3, duration);
                }
                case AnimationType.Rotate:
                    return tr.DORotate(endValueV3, duration);
                case AnimationType.LocalRotate:
                    return tr.DOLocalRotate(endValueV3, duration);
                case AnimationType.Scale:
                    return tr.DOScale(endValueV3, duration);
                case AnimationType.ShakePosition:
                    return tr.DOShakePosition(duration, endValueFloat);
                case AnimationType.ShakeRotation:
                    return tr.DOShakeRotation(duration, endValueFloat);
                case AnimationType.Color:
                case AnimationType.Fade:
                    return BuildColor(tweened);
                default:
                    return null;
            }
        }

        private Tweener BuildColor(Component tweened)
        {
            bool fade = animationType == AnimationType.Fade;
            Graphic graphic = tweened as Graphic;
            if (graphic == null)
            {
                graphic = tweened.GetComponent<Graphic>();
            }
            if (graphic != null)
            {
                if (fade)
                {
                    return Register(new ValueTweener<float>(() => graphic.color.a, a =>
                    {
                        Color c = graphic.color;
                        c.a = a;
                        graphic.color = c;
                    }, endValueFloat, duration, ValueOps.Float, false));
                }
                return Register(new ValueTweener<Color>(() => graphic.color, c => graphic.color = c, endValueColor, duration, ValueOps.Col, false));
            }
            Renderer renderer = tweened as Renderer;
            if (renderer == null)
            {
                renderer = tweened.GetComponent<Renderer>();
            }
            if (renderer != null)
            {
                Material material = renderer.material;
                if (fade)
                {
                    return Register(new ValueTweener<float>(() => material.GetColor(MainColor).a, a =>
                    {
                        Color c = material.GetColor(MainColor);
                        c.a = a;
                        material.SetColor(MainColor, c);
                    }, endValueFloat, duration, ValueOps.Float, false));
                }
                return Register(new ValueTweener<Color>(() => material.GetColor(MainColor), c => material.SetColor(MainColor, c),
                    endValueColor, duration, ValueOps.Col, false));
            }
            return null;
        }

        private static Tweener Register(Tweener t)
        {
            DOTween.Register(t);
            return t;
        }
    }
}
