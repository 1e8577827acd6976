// Part of the engine stand-in (Unity is not rebuilt): the UI event system. `current` is set by the
// first one enabled (and cleared when it is disabled). Each frame the current, enabled one turns the
// host's touches into pointer events: down/up/click and enter/exit, sent to the handlers of the UI
// graphic whose RectTransform rectangle on the screen is under the finger (topmost first).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static EventSystem s_current;
        private Dictionary<int, PointerEventData> _pointers;

        public static EventSystem current
        {
            get { return s_current; }
            set { s_current = value; }
        }

        internal override void OnEngineEnable()
        {
            if (s_current == null)
                s_current = this;
            base.OnEngineEnable();
        }

        internal override void OnEngineDisable()
        {
            base.OnEngineDisable();
            // Unity keeps every enabled event system in a list and makes the next one current when
            // the current one is disabled. Here current just becomes null, and it stays null until
            // another EventSystem is enabled.
            if (s_current == (object)this)
                s_current = null;
            ReleaseAll();
        }

        // ---- pointer processing ----

        private void Update()
        {
            // Unity runs pointer input through an input module and raycaster components, and those
            // also handle the mouse. This stub reads only Input.touches, does it here itself, and
            // asks UIRaycaster for hits.
            if (s_current != (object)this)
                return;
            if (_pointers == null)
                _pointers = new Dictionary<int, PointerEventData>();
            HashSet<int> seen = new HashSet<int>();
            foreach (Touch touch in Input.touches)
            {
                if (!seen.Add(touch.fingerId))
                    continue;
                PointerEventData p;
                bool isNew = false;
                if (!_pointers.TryGetValue(touch.fingerId, out p))
                {
                    isNew = true;
                    if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                        continue;
                    p = new PointerEventData(this);
                    p.pointerId = touch.fingerId;
                    _pointers[touch.fingerId] = p;
                }
                p.delta = touch.position - p.position;
                p.position = touch.position;
                List<RaycastResult> hits = UIRaycaster.Raycast(touch.position);
                RaycastResult top = hits.Count > 0 ? hits[0] : new RaycastResult();
                p.pointerCurrentRaycast = top;
                GameObject over = top.gameObject;
                bool released = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
                // A finger first seen without Began is pressed where it is.
                if (touch.phase == TouchPhase.Began || isNew)
                    Press(p, over);
                if (released)
                {
                    Release(p, over, touch.phase == TouchPhase.Ended);
                    _pointers.Remove(touch.fingerId);
                }
                else
                {
                    HandleEnterExit(p, over);
                }
            }
            // A finger the host no longer reports is lifted without a click.
            foreach (int id in new List<int>(_pointers.Keys))
            {
                if (seen.Contains(id))
                    continue;
                PointerEventData p = _pointers[id];
                _pointers.Remove(id);
                Release(p, null, false);
            }
        }

        /// <summary>
        /// On a press, Unity's input module also records click time and count, changes the selected
        /// object and prepares drags. This stub only sends pointer down and keeps the click target.
        /// </summary>
        private void Press(PointerEventData p, GameObject over)
        {
            p.eligibleForClick = true;
            p.delta = Vector2.zero;
            p.pressPosition = p.position;
            if (p.pointerEnter != over)
                HandleEnterExit(p, over);
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(over, p, ExecuteEvents.pointerDownHandler);
            if (pressed == null)
                pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            p.pointerPress = pressed;
        }

        private void Release(PointerEventData p, GameObject over, bool allowClick)
        {
            if (p.pointerPress != null)
                ExecuteEvents.Execute(p.pointerPress, p, ExecuteEvents.pointerUpHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            if (allowClick && p.pointerPress != null && p.pointerPress == clickHandler && p.eligibleForClick)
                ExecuteEvents.Execute(p.pointerPress, p, ExecuteEvents.pointerClickHandler);
            p.eligibleForClick = false;
            p.pointerPress = null;
            HandleEnterExit(p, null);
        }

        private void ReleaseAll()
        {
            if (_pointers == null)
                return;
            foreach (PointerEventData p in new List<PointerEventData>(_pointers.Values))
                Release(p, null, false);
            _pointers.Clear();
        }

        // Exit for the objects the pointer left, enter for those it came into (each object up to the
        // first parent both share).
        private static void HandleEnterExit(PointerEventData p, GameObject newTarget)
        {
            if (newTarget == null || p.pointerEnter == null)
            {
                foreach (GameObject h in p.hovered.ToArray())
                    ExecuteEvents.Execute(h, p, ExecuteEvents.pointerExitHandler);
                p.hovered.Clear();
                if (newTarget == null)
                {
                    p.pointerEnter = null;
                    return;
                }
            }
            if (p.pointerEnter == newTarget)
                return;
            GameObject common = CommonRoot(p.pointerEnter, newTarget);
            if (p.pointerEnter != null)
            {
                for (Transform t = p.pointerEnter.transform; t != null; t = t.parent)
                {
                    if (common != null && t == common.transform)
                        break;
                    ExecuteEvents.Execute(t.gameObject, p, ExecuteEvents.pointerExitHandler);
                    p.hovered.Remove(t.gameObject);
                }
            }
            p.pointerEnter = newTarget;
            for (Transform t = newTarget.transform; t != null; t = t.parent)
            {
                if (common != null && t == common.transform)
                    break;
                ExecuteEvents.Execute(t.gameObject, p, ExecuteEvents.pointerEnterHandler);
                if (!p.hovered.Contains(t.gameObject))
                    p.hovered.Add(t.gameObject);
            }
        }

        private static GameObject CommonRoot(GameObject a, GameObject b)
        {
            if (a == null || b == null)
                return null;
            for (Transform ta = a.transform; ta != null; ta = ta.parent)
            {
                for (Transform tb = b.transform; tb != null; tb = tb.parent)
                {
                    if (ta == tb)
                        return ta.gameObject;
                }
            }
            return null;
        }
    }
}
