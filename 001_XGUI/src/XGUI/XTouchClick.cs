/*
 * Relays pointer click, down and up events to assignable callbacks, and can drop clicks whose
 * pointer moved too far between press and release.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace XGUI {
    public class XTouchClick : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler {
        /// <summary>
        /// -1 turns the filter off; any other value is the largest screen-pixel distance between
        /// press and release that still counts as a click, so with 10, a release 15 px away fires
        /// no onClick.
        /// </summary>
        public float distance = -1f;

        public UnityAction<PointerEventData> onClick { get; set; }
        public UnityAction<PointerEventData> onPointerDown { get; set; }
        public UnityAction<PointerEventData> onPointerUp { get; set; }

        // js中地图触屏移动动作在滑动完毕时会调用该方法，加入让其限定点击操作的条件
        public void OnPointerClick(PointerEventData eventData)
        {
            if (distance != -1)
            {
                if (Mathf.Abs((eventData.position - eventData.pressPosition).magnitude) > distance)
                {
                    return;
                }
            }

            if (onClick != null)
            {
                onClick(eventData);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (onPointerDown != null)
            {
                onPointerDown(eventData);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (onPointerUp != null)
            {
                onPointerUp(eventData);
            }
        }

        /// <summary>
        /// Clearing the delegates stops the destroyed component from keeping their targets
        /// referenced.
        /// </summary>
        void OnDestroy()
        {
            onClick = null;
            onPointerDown = null;
            onPointerUp = null;
        }
    }
}
