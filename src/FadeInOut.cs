using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen fade of the scene: FadeIn covers the screen, FadeOut uncovers it. The cover's alpha
/// moves a little each frame; the matching event is raised when it arrives.
/// </summary>
public class FadeInOut : MonoBehaviour
{
    private static FadeInOut _instance;

    /// <summary>
    /// The full-screen graphic that covers the scene (black image). Optional: without it the fade
    /// keeps its timing and events.
    /// </summary>
    [SerializeField]
    private Graphic fadeGraphic;

    private float _alpha;
    private float _startAlpha;
    private float _targetAlpha;
    private float _duration;
    private float _elapsed;
    private bool _fading;

    public event Action FadeInCompleted;
    public event Action FadeOutCompleted;

    public static FadeInOut Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<FadeInOut>();
                if (_instance == null)
                {
                    _instance = new GameObject("FadeInOut").AddComponent<FadeInOut>();
                }
            }
            return _instance;
        }
    }

    protected void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        Init();
    }

    protected void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// Starts uncovered, with no fade running.
    /// </summary>
    public void Init()
    {
        if (fadeGraphic == null)
        {
            fadeGraphic = GetComponent<Graphic>();
        }
        _fading = false;
        SetAlpha(0f);
    }

    public void FadeIn(float duration)
    {
        StartFade(1f, duration);
    }

    public void FadeOut(float duration)
    {
        StartFade(0f, duration);
    }

    /// <summary>
    /// A new fade replaces a running one and starts from the current alpha. A zero duration ends
    /// at once.
    /// </summary>
    private void StartFade(float targetAlpha, float duration)
    {
        _startAlpha = _alpha;
        _targetAlpha = targetAlpha;
        _duration = duration;
        _elapsed = 0f;
        _fading = true;
        if (duration <= 0f)
        {
            CompleteFade();
        }
    }

    protected void Update()
    {
        if (!_fading)
        {
            return;
        }
        _elapsed += Time.deltaTime;
        if (_elapsed >= _duration)
        {
            CompleteFade();
        }
        else
        {
            SetAlpha(Mathf.Lerp(_startAlpha, _targetAlpha, _elapsed / _duration));
        }
    }

    private void CompleteFade()
    {
        _fading = false;
        SetAlpha(_targetAlpha);
        if (_targetAlpha >= 1f)
        {
            if (FadeInCompleted != null)
            {
                FadeInCompleted();
            }
        }
        else if (FadeOutCompleted != null)
        {
            FadeOutCompleted();
        }
    }

    /// <summary>
    /// The cover blocks UI touches only while it is visible.
    /// </summary>
    private void SetAlpha(float alpha)
    {
        _alpha = alpha;
        if (fadeGraphic != null)
        {
            Color color = fadeGraphic.color;
            color.a = alpha;
            fadeGraphic.color = color;
            fadeGraphic.raycastTarget = alpha > 0f;
            fadeGraphic.enabled = alpha > 0f;
        }
    }
}
