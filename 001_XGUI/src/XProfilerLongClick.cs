/*
 * While a pointer is held on this object, waits triggerTime seconds, then calls onLongFrameTrigger
 * once per frame with the press start time, until pointer up stops the coroutine by its name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
public class XProfilerLongClick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public float triggerTime = 0.2f;
    public UnityEngine.Events.UnityAction<float> onLongFrameTrigger;

    public void OnPointerUp(PointerEventData eventData)
    {
        StopCoroutine("TimeCoroutine");
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        StartCoroutine("TimeCoroutine");
    }

    private IEnumerator TimeCoroutine()
    {
        // Taken before the wait, so a listener can measure the whole hold from Time.time.
        var stime = Time.time;
        yield return new WaitForSeconds(triggerTime);
        while (true)
        {
            yield return 0;
            if (onLongFrameTrigger != null) onLongFrameTrigger(stime);
        }
    }
}
