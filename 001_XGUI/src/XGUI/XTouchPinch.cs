/*
 * m_Pointers keeps each pointer pressing this object by id, with its last position. Down and up
 * events add and remove entries, and OnDrag updates them. Only when exactly two entries are held
 * does OnDrag measure the distance before and after its update to get the pinch step. OnDisable
 * empties the table so no stale pointers survive a disable, and OnDestroy drops the listener.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace XGUI
{
    /// <summary>
    /// Two-finger pinch on this UI object: while two pointers press it, each drag step reports the
    /// change of the distance between them times factor to onPinch (spreading is positive). The
    /// mouse wheel over it reports +1 or -1.
    /// </summary>
    public class XTouchPinch : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler, IScrollHandler
    {
        /// <summary>
        /// Pixels of distance change to the reported value: with 0.01, fingers moving 50 pixels
        /// further apart report 0.5, and moving closer reports a negative value.
        /// </summary>
        public float factor = 0.01f;

        public UnityAction<float> onPinch { get; set; }

        /// <summary>
        /// Keyed by pointerId; a repeated down for the same id just overwrites its position.
        /// </summary>
        private readonly Dictionary<int, Vector2> m_Pointers = new Dictionary<int, Vector2>();

        public void OnPointerDown(PointerEventData eventData)
        {
            m_Pointers[eventData.pointerId] = eventData.position;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            m_Pointers.Remove(eventData.pointerId);
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Drags of pointers that did not press this object are ignored.
            if (!m_Pointers.ContainsKey(eventData.pointerId))
            {
                return;
            }
            // With one pointer, or three or more, the position is still kept current, so a pinch
            // starts from the right distance once exactly two remain.
            if (m_Pointers.Count != 2)
            {
                m_Pointers[eventData.pointerId] = eventData.position;
                return;
            }
            // Example: distance 200 before this pointer's update and 240 after, factor 0.01, gives
            // an offset of 0.4.
            float oldDistance = PointerDistance();
            m_Pointers[eventData.pointerId] = eventData.position;
            float offset = (PointerDistance() - oldDistance) * factor;
            if (offset != 0f && onPinch != null)
            {
                onPinch(offset);
            }
        }

        public void OnScroll(PointerEventData eventData)
        {
            // Only the sign of the vertical wheel delta is used, so any wheel step reports exactly
            // 1 or -1.
            float wheel = eventData.scrollDelta.y;
            if (wheel != 0f && onPinch != null)
            {
                onPinch(wheel > 0f ? 1f : -1f);
            }
        }

        private float PointerDistance()
        {
            // Uses the first two positions in enumeration order; OnDrag calls it only with exactly
            // two entries, and fewer than two give 0.
            Vector2 first = Vector2.zero;
            bool hasFirst = false;
            foreach (Vector2 position in m_Pointers.Values)
            {
                if (!hasFirst)
                {
                    first = position;
                    hasFirst = true;
                }
                else
                {
                    return Vector2.Distance(first, position);
                }
            }
            return 0f;
        }

        private void OnDisable()
        {
            m_Pointers.Clear();
        }

        private void OnDestroy()
        {
            onPinch = null;
        }
    }
}
