// Stand-in for UnityEngine.UI (Unity's UI package, not available here): the data that events carry; the input module keeps
// one PointerEventData a pointer and fills it each frame.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }

        public bool used { get; private set; }

        public void Use()
        {
            used = true;
        }

        internal void Reset()
        {
            used = false;
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        private GameObject m_PointerPress;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        // -1, -2, -3 for the left, right and middle mouse buttons; a touch's fingerId.
        public int pointerId { get; set; }

        public InputButton button { get; set; }

        // Screen pixels from the bottom-left corner.
        public Vector2 position { get; set; }

        // Moved since the last frame.
        public Vector2 delta { get; set; }

        public Vector2 pressPosition { get; set; }

        public Vector2 scrollDelta { get; set; }

        public int clickCount { get; set; }

        public float clickTime { get; set; }

        public bool eligibleForClick { get; set; }

        public bool dragging { get; set; }

        // False makes a drag begin with the first move, without the EventSystem's pixel threshold.
        public bool useDragThreshold { get; set; }

        // The object the pointer is over, and its parents that got an enter event.
        public GameObject pointerEnter { get; set; }

        public List<GameObject> hovered = new List<GameObject>();

        // The object that took the press (a pointer-down or click handler); setting it keeps the one before as lastPress.
        public GameObject pointerPress
        {
            get { return m_PointerPress; }
            set
            {
                if (m_PointerPress == value)
                {
                    return;
                }
                lastPress = m_PointerPress;
                m_PointerPress = value;
            }
        }

        public GameObject lastPress { get; private set; }

        // The object the press hit, handler or not.
        public GameObject rawPointerPress { get; set; }

        public GameObject pointerDrag { get; set; }

        public RaycastResult pointerCurrentRaycast { get; set; }

        public RaycastResult pointerPressRaycast { get; set; }

        public Camera enterEventCamera
        {
            get { return pointerCurrentRaycast.module == null ? null : pointerCurrentRaycast.module.eventCamera; }
        }

        public Camera pressEventCamera
        {
            get { return pointerPressRaycast.module == null ? null : pointerPressRaycast.module.eventCamera; }
        }

        public bool IsPointerMoving()
        {
            return delta.sqrMagnitude > 0f;
        }
    }
}
