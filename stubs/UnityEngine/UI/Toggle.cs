// Part of the engine stand-in (Unity is not rebuilt): an on/off control; a click flips isOn, and every
// change of isOn raises onValueChanged.
using System;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// A stub of Unity's Toggle: a change of isOn sets the graphic's alpha at once, where Unity
    /// cross-fades it, and no toggle group is consulted.
    /// </summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public Graphic graphic;

        [SerializeField]
        private bool _isOn;
        [SerializeField]
        private ToggleEvent _onValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get { return _onValueChanged ?? (_onValueChanged = new ToggleEvent()); }
            set { _onValueChanged = value; }
        }

        public bool isOn
        {
            get { return _isOn; }
            set { Set(value, true); }
        }

        private void Set(bool value, bool sendCallback)
        {
            if (_isOn == value)
                return;
            _isOn = value;
            if (graphic != null)
                graphic.canvasRenderer.SetAlpha(value ? 1f : 0f);
            if (sendCallback)
                onValueChanged.Invoke(value);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
                return;
            isOn = !isOn;
        }
    }
}
