/*
 * Extends InputField with an extra click callback, raised after the base click handling. When
 * destroyed, it drops the value-changed listeners, the end-edit listeners and that callback.
 */
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace XGUI
{
    public class XInputField : InputField
    {
        //代理值
        public UnityAction OnPointerClickCallBack;
        //事件清理
        void ClearEvent()
        {
            if (onValueChanged != null)
            {
                onValueChanged.RemoveAllListeners();
                // The event field is set to null as well as emptied, so nothing can add listeners
                // to it after destruction.
                onValueChanged = null;
            }

            if (onEndEdit != null)
            {
                onEndEdit.RemoveAllListeners();
                onEndEdit = null;
            }

            if (OnPointerClickCallBack != null)
            {
                OnPointerClickCallBack = null;
            }
        }
        //自定义代理方法
        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            if(OnPointerClickCallBack != null)
                OnPointerClickCallBack();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Runs after the base teardown, so listeners stay attached until the base OnDestroy
            // has finished.
            ClearEvent();
        }
    }
}
