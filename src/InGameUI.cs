using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the scene UIs. The enabled one is the current UI, reached through GetCurrentUI. It
/// listens to its child UIElements and reports each triggered element; the device's back key is
/// reported as OnBackButtonClicked.
/// </summary>
public class InGameUI : MonoBehaviour
{
    private static InGameUI _currentUI;

    private readonly Dictionary<string, UIElement> _elementsById = new Dictionary<string, UIElement>();
    private bool _uiElementsInitialized;

    public event Action<UIElement> OnUIElementTriggered;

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
        CollectUIElements();
    }

    /// <summary>
    /// Called by an element as it awakes, so that elements added after this UI are heard too.
    /// </summary>
    internal void AddUIElement(UIElement element)
    {
        element.OnTriggered -= HandleOnElementTriggered;
        element.OnTriggered += HandleOnElementTriggered;
        if (!_elementsById.ContainsKey(element.ElementID))
        {
            _elementsById.Add(element.ElementID, element);
        }
    }

    private void CollectUIElements()
    {
        UIElement[] elements = GetComponentsInChildren<UIElement>(true);
        for (int i = 0; i < elements.Length; i++)
        {
            AddUIElement(elements[i]);
        }
    }

    /// <summary>
    /// The child element with that id, or null. An id not known yet makes the UI look through its
    /// children again.
    /// </summary>
    protected UIElement GetUIElement(string elementId)
    {
        EnsureUIElementsInitialized();
        UIElement element;
        if (!_elementsById.TryGetValue(elementId, out element) || element == null)
        {
            _elementsById.Remove(elementId);
            CollectUIElements();
            _elementsById.TryGetValue(elementId, out element);
        }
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

    /// <summary>
    /// The device's back key. The BackButton element is reported as a triggered element only:
    /// the actions listen to both and must not handle one press twice.
    /// </summary>
    protected void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && OnBackButtonClicked != null)
        {
            OnBackButtonClicked();
        }
    }
}
