/*
 * Extends the Unity UI slider with parameterless callbacks for drag end and pointer click, which
 * the event system calls through the two handler interfaces. It also adds a value setter that does
 * not fire onValueChanged. On destroy, both callbacks are dropped and the value-changed listeners
 * are removed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using SelneRo;

namespace XGUI
{/// <summary>
 /// 滚动条选项控件
 /// </summary>
    public class XSlider : Slider, IEndDragHandler, IPointerClickHandler
    {
        /// <summary>
        /// 滑动结束回调
        /// </summary>
        public ActionX onEndDrag;
        /// <summary>
        /// 点击回调
        /// </summary>
        public ActionX onClick;
        /// <summary>
        /// 清理监听方法
        /// </summary>
        private void ClearEvent()
        {
            // Removes every listener, then drops the event itself, so nothing stays registered on
            // onValueChanged.
            if (onValueChanged != null)
            {
                onValueChanged.RemoveAllListeners();
                onValueChanged = null;
            }
        }

        #region 鼠标监听
        /// <summary>
        /// <see cref="onEndDrag"/>
        /// </summary>
        /// <param name="eventData"></param>
        public void OnEndDrag(PointerEventData eventData)
        {
            // Called by the event system when a drag on this slider ends; does nothing while no
            // callback is set.
            if (this.onEndDrag != null)
            {
                onEndDrag();
            }
        }
        #endregion

        #region 功能方法
        /// <summary>
        /// 滚动条value的快捷访问方式
        /// </summary>
        public float Value2
        {
            get { return value; }
            // Inside the setter, value is the incoming number, not the property; Set with false
            // moves the slider without raising onValueChanged.
            set { Set(value, false); }
        }
        /// <summary>
        /// 控件销毁回调
        /// </summary>
        protected override void OnDestroy()
        {
            if (onEndDrag != null)
            {
                onEndDrag = null;
            }

            if (onClick != null)
            {
                onClick = null;
            }
            base.OnDestroy();
            ClearEvent();
        }
        /// <summary>
        /// 鼠标点击事件
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (this.onClick != null)
            {
                onClick();
            }
        }
        #endregion
    }
}
