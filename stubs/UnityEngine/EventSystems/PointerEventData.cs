// Part of the engine stand-in (Unity is not rebuilt): one pointer (a finger) as the EventSystem tracks it.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0
        }

        public List<GameObject> hovered = new List<GameObject>();

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            eligibleForClick = false;
            pointerId = -1;
            position = Vector2.zero;
            delta = Vector2.zero;
            pressPosition = Vector2.zero;
            button = InputButton.Left;
        }

        public GameObject pointerEnter { get; set; }

        public RaycastResult pointerCurrentRaycast { get; set; }

        public bool eligibleForClick { get; set; }

        public int pointerId { get; set; }

        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }

        public Vector2 pressPosition { get; set; }

        public InputButton button { get; set; }

        private GameObject _pointerPress;

        public GameObject pointerPress
        {
            get { return _pointerPress; }
            // Unity's setter also keeps the previous value in lastPress. This stub has no
            // lastPress and only assigns.
            set
            {
                if (_pointerPress == value)
                    return;
                _pointerPress = value;
            }
        }

        public override string ToString()
        {
            return "<b>Position</b>: " + position + "\n<b>delta</b>: " + delta + "\n<b>pointerId</b>: " + pointerId
                + "\n<b>pointerEnter</b>: " + pointerEnter + "\n<b>pointerPress</b>: " + pointerPress;
        }
    }
}
