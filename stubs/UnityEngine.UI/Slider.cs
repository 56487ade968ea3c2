// Stand-in for UnityEngine.UI (Unity's UI package, not available here): Slider, its value kept between minValue and maxValue
// (whole numbers when asked), a change firing onValueChanged; pressing or dragging on it sets the value from the pointer's
// place across its rect, left to right.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's Slider, this stub has no direction setting, fill or handle and updates no
    /// visuals. It reads the pointer across the slider's own rect. Unity's uses the rect that holds
    /// the handle or fill and follows the direction, and it ignores pointer input when neither is
    /// set.
    /// </summary>
    public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        private float m_MinValue;

        [SerializeField]
        private float m_MaxValue = 1f;

        [SerializeField]
        private bool m_WholeNumbers;

        [SerializeField]
        protected float m_Value;

        [SerializeField]
        private SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue
        {
            get { return m_MinValue; }
            set
            {
                m_MinValue = value;
                Set(m_Value);
            }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                Set(m_Value);
            }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set
            {
                m_WholeNumbers = value;
                Set(m_Value);
            }
        }

        public virtual float value
        {
            get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
            set { Set(value); }
        }

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        // Clamps (and rounds) the value; a change invokes onValueChanged when sendCallback is true.
        protected virtual void Set(float input, bool sendCallback = true)
        {
            float next = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers)
            {
                next = Mathf.Round(next);
            }
            if (m_Value == next)
            {
                return;
            }
            m_Value = next;
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(next);
            }
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            if (MayDrag(eventData))
            {
                SetFromPointer(eventData);
            }
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (MayDrag(eventData))
            {
                SetFromPointer(eventData);
            }
        }

        // The value follows the pointer from the first move, without the drag threshold.
        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            eventData.useDragThreshold = false;
        }

        private bool MayDrag(PointerEventData eventData)
        {
            return IsActive() && IsInteractable() && eventData.button == PointerEventData.InputButton.Left;
        }

        private void SetFromPointer(PointerEventData eventData)
        {
            RectTransform rt = transform as RectTransform;
            if (rt == null || rt.rect.width <= 0f)
            {
                return;
            }
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out Vector2 local))
            {
                float t = Mathf.Clamp01((local.x - rt.rect.xMin) / rt.rect.width);
                Set(Mathf.Lerp(m_MinValue, m_MaxValue, t));
            }
        }
    }
}
