using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the scene UIs. The enabled one is the current UI, reached through GetCurrentUI. It
/// listens to its child UIElements and reports each triggered element; the device back key
/// (Escape on the engine's input) is reported as OnBackButtonClicked.
/// </summary>
public class InGameUI : MonoBehaviour
{
    private static InGameUI _currentUI;

    private readonly Dictionary<string, UIElement> _elementsById = new Dictionary<string, UIElement>();
    private UIElement[] _elements = new UIElement[0];
    private bool _uiElementsInitialized;

    public event Action<UIElement> OnUIElementTriggered;

    /// <summary>
    /// The device back key. The on-screen back button arrives through OnUIElementTriggered with
    /// the id "BackButton"; screens that honour both subscribe to both.
    /// </summary>
    public event Action OnBackButtonClicked;

    /// <summary>
    /// The UI enabled in the scene; found and set up on first use if its Awake has not run yet.
    /// </summary>
    public static InGameUI GetCurrentUI()
    {
        if (_currentUI == null)
        {
            _currentUI = FindObjectOfType<InGameUI>();
        }
        if (_currentUI != null)
        {
            _currentUI.EnsureUIElementsInitialized();
        }
        return _currentUI;
    }

    public static T GetCurrentUI<T>() where T : InGameUI
    {
        return GetCurrentUI() as T;
    }

    protected void Awake()
    {
        EnsureUIElementsInitialized();
    }

    protected void OnEnable()
    {
        _currentUI = this;
    }

    protected void OnDisable()
    {
        if (_currentUI == this)
        {
            _currentUI = null;
        }
    }

    protected void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && OnBackButtonClicked != null)
        {
            OnBackButtonClicked();
        }
    }

    private void EnsureUIElementsInitialized()
    {
        if (!_uiElementsInitialized)
        {
            _uiElementsInitialized = true;
            InitializeUIElements();
        }
    }

    /// <summary>
    /// Finds the child elements, hidden ones included, and listens to their triggers. When two
    /// elements share an id, the first one found is the one looked up by id.
    /// </summary>
    protected virtual void InitializeUIElements()
    {
        for (int i = 0; i < _elements.Length; i++)
        {
            if (_elements[i] != null)
            {
                _elements[i].OnTriggered -= HandleOnElementTriggered;
            }
        }
        _elementsById.Clear();

        _elements = GetComponentsInChildren<UIElement>(true);
        for (int i = 0; i < _elements.Length; i++)
        {
            UIElement element = _elements[i];
            element.OnTriggered += HandleOnElementTriggered;
            if (!_elementsById.ContainsKey(element.ElementID))
            {
                _elementsById.Add(element.ElementID, element);
            }
        }
    }

    /// <summary>
    /// The child element with that id, or null.
    /// </summary>
    protected UIElement GetUIElement(string elementId)
    {
        EnsureUIElementsInitialized();
        UIElement element;
        _elementsById.TryGetValue(elementId, out element);
        return element;
    }

    protected void SetUIElementVisible(string elementId, bool visible)
    {
        UIElement element = GetUIElement(elementId);
        if (element == null)
        {
            return;
        }
        if (visible)
        {
            element.Show();
        }
        else
        {
            element.Hide();
        }
    }

    private void HandleOnElementTriggered(UIElement element)
    {
        if (OnUIElementTriggered != null)
        {
            OnUIElementTriggered(element);
        }
    }
}
