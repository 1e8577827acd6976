using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An element of a scene UI, known by its ElementID. Triggering it tells the InGameUI that owns
/// it; a Button on the same object triggers it when clicked.
/// </summary>
public class UIElement : MonoBehaviour
{
    [SerializeField]
    private string elementID;

    private Button _button;

    /// <summary>
    /// Raised by Trigger; the owning InGameUI listens to it.
    /// </summary>
    public event Action<UIElement> OnTriggered;

    /// <summary>
    /// The serialized id, or the GameObject's name when none was set.
    /// </summary>
    public string ElementID
    {
        get { return string.IsNullOrEmpty(elementID) ? gameObject.name : elementID; }
    }

    protected void Awake()
    {
        _button = GetComponent<Button>();
        if (_button != null)
        {
            _button.onClick.AddListener(Trigger);
        }

        InGameUI ownerUI = GetComponentInParent<InGameUI>();
        if (ownerUI != null)
        {
            ownerUI.AddUIElement(this);
        }
    }

    public virtual void Trigger()
    {
        if (OnTriggered != null)
        {
            OnTriggered(this);
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
