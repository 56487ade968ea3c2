/*
 * Relays begin-drag, drag and end-drag events to optional callbacks; a callback that is unset is
 * skipped.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace XGUI
{
    public class XTouchDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

        public UnityAction<PointerEventData> onDragBegin { get; set; }
        public UnityAction<PointerEventData> onDrag { get; set; }
        public UnityAction<PointerEventData> onDragEnd { get; set; }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (onDragBegin != null)
            {
                onDragBegin(eventData);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (onDrag != null)
            {
                onDrag(eventData);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (onDragEnd != null)
            {
                onDragEnd(eventData);
            }
        }

        /// <summary>
        /// Drops the onDrag and onDragEnd delegates when the object is destroyed.
        /// </summary>
        void OnDestroy()
        {
            onDrag = null;
            onDragEnd = null;
        }
    }
}
