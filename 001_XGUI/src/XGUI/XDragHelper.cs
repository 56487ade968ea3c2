/*
 * Lets a UI element be dragged across its canvas. On press it records the gap between the
 * element's anchored position and the pointer's point in canvas space, and while dragging it
 * places the element at that pointer point plus the gap. Start must run before any pointer event
 * so that both rects are set, and releasing or ending the drag resets the gap to zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace XGUI
{
    public class XDragHelper : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler
    {
        RectTransform canvas;
        RectTransform imgRect;
        Vector2 offset = Vector3.zero;
        Vector3 imgReduceScale = new Vector3(0.8f, 0.8f, 1f);
        Vector3 imgNormalScale = new Vector3(1f, 1f, 1f);

        void Start()
        {
            imgRect = this.GetComponent<RectTransform>();

            var img = this.GetComponent<UnityEngine.UI.Image>();
            // With no Image on this object, the canvas is taken from the direct parent, so that
            // parent must carry a Canvas component.
            var parent = img == null ? this.transform.parent.GetComponent<Canvas>() : img.canvas;
            canvas = parent.GetComponent<RectTransform>();
        }

        #region IPointerDownHandler 接口实现 
        //按下
        public void OnPointerDown(PointerEventData eventData)
        {
            Vector2 curPos = eventData.position;
            Vector2 delta = Vector2.zero;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas, curPos, eventData.enterEventCamera, out delta))
            {
                // Example: anchored position (100, 50) and pointer at (80, 40) give offset (20,
                // 10); a later pointer at (180, 40) in OnDrag places the element at (200, 50).
                offset = imgRect.anchoredPosition - delta;
            }
            else
            {
                imgRect.anchoredPosition = offset;
            }
        }
        #endregion

        #region IDragHandler 接口实现
        //拖拽
        public void OnDrag(PointerEventData eventData)
        {
            Vector2 curPos = eventData.position;
            Vector2 delta = new Vector2();

            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas, curPos, eventData.enterEventCamera, out delta))
            {
                // Moves only while the local point lies within half the screen width and height of
                // the canvas origin; on a 1920-wide screen, x = 1000 fails because 2000 exceeds
                // 1920, so the element stays put.
                if (Screen.width >= Mathf.Abs(delta.x) * 2 && Screen.height >= Mathf.Abs(delta.y) * 2)
                {
                    imgRect.anchoredPosition = offset + delta;
                }
            }
            else
            {
                imgRect.anchoredPosition = offset;
            }
        }
        #endregion

        #region IPointerUpHandler 接口实现
        //按下弹起
        public void OnPointerUp(PointerEventData eventData)
        {
            offset = Vector2.zero;
        }
        #endregion

        #region IEndDragHandler 接口实现
        //拖拽弹起
        public void OnEndDrag(PointerEventData eventData)
        {
            offset = Vector2.zero;
        }
        #endregion

        #region IPointerEnterHandler 接口实现
        /// <summary>
        /// 鼠标进入
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
        }
        #endregion

        #region IPointerExitHandler 接口实现
        public void OnPointerExit(PointerEventData eventData)
        {
        }
        #endregion
    }
}
