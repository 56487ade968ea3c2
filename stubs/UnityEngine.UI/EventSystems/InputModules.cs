// Stand-in for UnityEngine.UI (Unity's UI package, not available here): the input modules. StandaloneInputModule reads the
// stand-in Input (touches if any, else the mouse's three buttons and wheel), raycasts the UI through the EventSystem and
// sends enter/exit, down, up, click, potential-drag, begin-drag, drag, end-drag and scroll events as Unity's module does.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
        protected EventSystem eventSystem
        {
            get { return GetComponent<EventSystem>(); }
        }

        public abstract void Process();

        public virtual bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        // The right and middle buttons are -2 and -3.
        public const int kMouseLeftId = -1;

        // A second press on the same object within this many seconds counts as a double click.
        private const float k_ClickInterval = 0.3f;

        private readonly Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();
        private readonly List<RaycastResult> m_RaycastResults = new List<RaycastResult>();

        public override bool IsPointerOverGameObject(int pointerId)
        {
            return m_PointerData.TryGetValue(pointerId, out PointerEventData data) && data.pointerEnter != null;
        }

        /// <summary>
        /// Unity clears the pointers in DeactivateModule through ClearSelection, which also sets
        /// the EventSystem's selection to null; this stub clears them on disable and keeps the
        /// selection.
        /// </summary>
        protected override void OnDisable()
        {
            foreach (PointerEventData data in new List<PointerEventData>(m_PointerData.Values))
            {
                HandlePointerExitAndEnter(data, null);
            }
            m_PointerData.Clear();
            base.OnDisable();
        }

        // The pointer's data for this frame, moved to the position and raycast there (or given the hit of another pointer at
        // the same place); created on the first use.
        protected PointerEventData GetPointerData(int id, Vector2 position, bool pressed, RaycastResult? hit = null)
        {
            if (!m_PointerData.TryGetValue(id, out PointerEventData data))
            {
                data = new PointerEventData(eventSystem);
                data.pointerId = id;
                data.position = position;
                m_PointerData[id] = data;
            }
            data.Reset();
            data.delta = pressed ? Vector2.zero : position - data.position;
            data.position = position;
            data.scrollDelta = Vector2.zero;
            if (hit.HasValue)
            {
                data.pointerCurrentRaycast = hit.Value;
                return data;
            }
            eventSystem.RaycastAll(data, m_RaycastResults);
            data.pointerCurrentRaycast = m_RaycastResults.Count > 0 ? m_RaycastResults[0] : default(RaycastResult);
            m_RaycastResults.Clear();
            return data;
        }

        protected void RemovePointerData(PointerEventData data)
        {
            m_PointerData.Remove(data.pointerId);
        }

        protected void ProcessPress(PointerEventData data, bool pressed, bool released)
        {
            GameObject current = data.pointerCurrentRaycast.gameObject;
            if (pressed)
            {
                data.eligibleForClick = true;
                data.delta = Vector2.zero;
                data.dragging = false;
                data.useDragThreshold = true;
                data.pressPosition = data.position;
                data.pointerPressRaycast = data.pointerCurrentRaycast;
                DeselectIfSelectionChanged(current, data);
                GameObject press = ExecuteEvents.ExecuteHierarchy(current, data, ExecuteEvents.pointerDownHandler);
                if (press == null)
                {
                    press = ExecuteEvents.GetEventHandler<IPointerClickHandler>(current);
                }
                float time = Time.unscaledTime;
                if (press != null && press == data.lastPress && time - data.clickTime < k_ClickInterval)
                {
                    data.clickCount++;
                }
                else
                {
                    data.clickCount = 1;
                }
                data.clickTime = time;
                data.pointerPress = press;
                data.rawPointerPress = current;
                data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(current);
                if (data.pointerDrag != null)
                {
                    ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
                }
            }
            if (released)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(current);
                if (data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick)
                {
                    ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
                }
                data.eligibleForClick = false;
                data.pointerPress = null;
                data.rawPointerPress = null;
                // When a drag ends without a click, Unity's module sends a drop through
                // ExecuteHierarchy to the object under the pointer; this stub sends no drop.
                if (data.pointerDrag != null && data.dragging)
                {
                    ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
                }
                data.dragging = false;
                data.pointerDrag = null;
            }
        }

        // A drag begins once the pointer has moved the threshold from the press; a drag that begins ends the press without a click.
        protected void ProcessDrag(PointerEventData data)
        {
            // Unity also skips the drag while Cursor.lockState is Locked, and its mouse hover
            // treats a locked cursor as over nothing; this stub never checks the cursor lock.
            if (!data.IsPointerMoving() || data.pointerDrag == null)
            {
                return;
            }
            if (!data.dragging && ShouldStartDrag(data))
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
                data.dragging = true;
            }
            if (data.dragging)
            {
                if (data.pointerPress != data.pointerDrag)
                {
                    ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                    data.eligibleForClick = false;
                    data.pointerPress = null;
                    data.rawPointerPress = null;
                }
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
            }
        }

        private bool ShouldStartDrag(PointerEventData data)
        {
            if (!data.useDragThreshold)
            {
                return true;
            }
            float threshold = eventSystem.pixelDragThreshold;
            return (data.pressPosition - data.position).sqrMagnitude >= threshold * threshold;
        }

        // Exit to the objects the pointer left, enter to those it reached, the common parents keeping their state.
        protected void HandlePointerExitAndEnter(PointerEventData data, GameObject target)
        {
            if (target == null || data.pointerEnter == null)
            {
                foreach (GameObject hovered in data.hovered.ToArray())
                {
                    ExecuteEvents.Execute(hovered, data, ExecuteEvents.pointerExitHandler);
                }
                data.hovered.Clear();
                if (target == null)
                {
                    data.pointerEnter = null;
                    return;
                }
            }
            if (data.pointerEnter == target)
            {
                return;
            }
            GameObject common = CommonRoot(data.pointerEnter, target);
            if (data.pointerEnter != null)
            {
                for (Transform t = data.pointerEnter.transform; t != null; t = t.parent)
                {
                    if (common != null && common.transform == t)
                    {
                        break;
                    }
                    ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
                    data.hovered.Remove(t.gameObject);
                }
            }
            data.pointerEnter = target;
            for (Transform t = target.transform; t != null && t.gameObject != common; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
                data.hovered.Add(t.gameObject);
            }
        }

        private static GameObject CommonRoot(GameObject a, GameObject b)
        {
            if (a == null || b == null)
            {
                return null;
            }
            for (Transform ta = a.transform; ta != null; ta = ta.parent)
            {
                if (b.transform.IsChildOf(ta))
                {
                    return ta.gameObject;
                }
            }
            return null;
        }

        private void DeselectIfSelectionChanged(GameObject current, BaseEventData data)
        {
            GameObject selectable = ExecuteEvents.GetEventHandler<ISelectHandler>(current);
            EventSystem system = eventSystem;
            if (system != null && selectable != system.currentSelectedGameObject)
            {
                system.SetSelectedGameObject(null, data);
            }
        }
    }

    public class StandaloneInputModule : PointerInputModule
    {
        /// <summary>
        /// Unity's module falls back to the mouse only when input.mousePresent is true, and it also
        /// sends updateSelected to the selection and, with navigation events on, move, submit and
        /// cancel from the input axes; this stub handles pointers only.
        /// </summary>
        public override void Process()
        {
            if (!ProcessTouches())
            {
                ProcessMouse();
            }
        }

        private bool ProcessTouches()
        {
            Touch[] touches = Input.touches;
            // Unity's module skips touches whose type is TouchType.Indirect; this stub treats
            // every touch as a pointer.
            foreach (Touch touch in touches)
            {
                bool pressed = touch.phase == TouchPhase.Began;
                bool released = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
                PointerEventData data = GetPointerData(touch.fingerId, touch.position, pressed);
                data.button = PointerEventData.InputButton.Left;
                if (pressed)
                {
                    HandlePointerExitAndEnter(data, data.pointerCurrentRaycast.gameObject);
                }
                ProcessPress(data, pressed, released);
                if (released)
                {
                    HandlePointerExitAndEnter(data, null);
                    RemovePointerData(data);
                }
                else
                {
                    HandlePointerExitAndEnter(data, data.pointerCurrentRaycast.gameObject);
                    ProcessDrag(data);
                }
            }
            return touches.Length > 0;
        }

        private void ProcessMouse()
        {
            Vector2 position = Input.mousePosition;
            PointerEventData left = null;
            for (int button = 0; button < 3; button++)
            {
                bool pressed = Input.GetMouseButtonDown(button);
                bool released = Input.GetMouseButtonUp(button);
                PointerEventData data = GetPointerData(kMouseLeftId - button, position, false, left == null ? (RaycastResult?)null : left.pointerCurrentRaycast);
                data.button = (PointerEventData.InputButton)button;
                ProcessPress(data, pressed, released);
                if (button == 0)
                {
                    left = data;
                    HandlePointerExitAndEnter(data, data.pointerCurrentRaycast.gameObject);
                }
                ProcessDrag(data);
            }
            Vector2 scroll = Input.mouseScrollDelta;
            if (scroll.sqrMagnitude > 0f)
            {
                left.scrollDelta = scroll;
                GameObject handler = ExecuteEvents.GetEventHandler<IScrollHandler>(left.pointerCurrentRaycast.gameObject);
                ExecuteEvents.ExecuteHierarchy(handler, left, ExecuteEvents.scrollHandler);
            }
        }
    }
}
