/*
 * Delays click reporting by 0.25 s so single and double clicks can be told apart. Later clicks
 * arriving before onClicks runs only update clickCount, so the callback gets the latest count.
 */
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine;


/// <summary>
/// 双击监听 
/// </summary>
namespace XGUI
{
    public class XDoubleClick : MonoBehaviour,IPointerClickHandler
    {
        public Action<int> onClickCount;
        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            //如果是拖拽状态返回
            if (eventData.dragging) { return; }
            clickCount = eventData.clickCount;

            if (clickCount == 1)
                this.Invoke("onClicks", 0.25f);
        }

        private int clickCount = 0;
        void onClicks()
        {
            if (onClickCount != null)
                onClickCount(clickCount);
        }

        private void OnDestroy()
        {
            onClickCount = null;
        }
    }
}
