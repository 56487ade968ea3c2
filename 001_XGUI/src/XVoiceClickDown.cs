/*
 * Reports pointer down, up, exit and enter on this UI element through one onEventType callback as
 * an integer code, so a single subscriber can follow a press from start to release.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 语音控键相关
/// </summary>
public class XVoiceClickDown : MonoBehaviour ,IPointerDownHandler, IPointerUpHandler, IPointerExitHandler,IPointerEnterHandler
{
    /// <summary>
    /// 1 Down 2 Up 3 Exit 4 Enter
    /// </summary>
    public Action<int> onEventType;
    /// <summary>
    /// Each handler does nothing while no callback is assigned.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (onEventType != null)
        {
            onEventType(1);
        }
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (onEventType != null)
        {
            onEventType(2);
        }
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        if (onEventType != null)
        {
            onEventType(3);
        }
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (onEventType != null)
        {
            onEventType(4);
        }
    }
}
