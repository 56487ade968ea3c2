/*
 * Lets a guide overlay pass pointer presses through to the controls beneath it. On press,
 * GetHitObjet raycasts everything under the pointer and collects up to passCount interactive
 * controls. It skips the pressed object itself and the object whose instance ID was set with
 * SetBlockInstanceID. The list is kept in hitObjs and reused for up and click events, then cleared
 * after the click. PassEvent replays each event on every collected target.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using XGUI;
using UnityEngine.UI;

public class XGuidePass : MonoBehaviour,IPointerClickHandler,IPointerDownHandler,IPointerUpHandler, IDragHandler
{
    /// <summary>
    /// The limit for the current raycast, reset to passCount each time and raised while collecting.
    /// </summary>
    private int curPassCount = 1;
    public int passCount = 1;
    /// <summary>
    /// Zero means no object is blocked.
    /// </summary>
    [SerializeField]
    private int m_blockInstanceID = 0;
    [SerializeField]
    private bool m_debug = false;

    /// <summary>
    /// Set while PassEvent runs, so a nested call on this same component returns at once.
    /// </summary>
    private bool m_HasPassEvent = false;

    private bool isDraging = false;
    private List<GameObject> hitObjs = null;

    public void OnEnable()
    {
        isDraging = false;
    }

    private List<GameObject> GetHitObjet(PointerEventData eventData)
    {
        List<RaycastResult> rays = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, rays);
        // The object that received the press is skipped, since the event system already delivers
        // the event to it.
        GameObject curPress = eventData.pointerCurrentRaycast.gameObject;

        curPassCount = passCount;
        List<GameObject> hitObjs = new List<GameObject>();
        for (int i = 0; i < rays.Count; i++)
        {
            if (curPress != rays[i].gameObject)
            {
                if (m_blockInstanceID != 0)
                {
                    if (m_blockInstanceID == (rays[i].gameObject).GetInstanceID())
                    {
                        continue;
                    }
                }

                GameObject hitObj = rays[i].gameObject;
                XButton hitXbtn = hitObj.GetComponent<XButton>();
                // Each enabled XButton that also carries XGuidePass raises the limit by one, so
                // the pass continues beneath it. With passCount 1, hitting such a button first
                // lets one more control be collected.
                if (hitXbtn != null && hitXbtn.enabled == true)
                {
                    if (hitObj.GetComponent<XGuidePass>() != null)
                    {
                        curPassCount += 1;
                    }
                    hitObjs.Add(hitObj);
                }
                // 处理其他需要缩放实现的控件
                else if (hitObj.GetComponent<XJoystick>())
                {
                    hitObjs.Add(hitObj);
                }
                else if (hitObj.GetComponent<XToggle>())
                {
                    hitObjs.Add(hitObj);
                }
                // 不带缩放,可能透传
                else if (hitObj.GetComponent<XNormalButton>())
                {
                    hitObjs.Add(hitObj);
                }
                else if (hitObj.GetComponent<XTouchClick>())
                {
                    hitObjs.Add(hitObj);
                }
                // Stops once the limit is met; RaycastAll returns results sorted front to back, so
                // the topmost controls are taken.
                if (hitObjs.Count >= curPassCount)
                    break;
            }
        }
        rays.Clear();
        return hitObjs;
    }

    //按下事件
    public void OnPointerDown(PointerEventData eventData)
    {
        // Targets are found once per press and reused for up and click. They are cleared at the
        // start of each press, so a press that never became a click does not leave old targets.
        hitObjs = null;
        if (hitObjs == null)
        {
            hitObjs = GetHitObjet(eventData);
        }
        if (hitObjs != null)
        {
            foreach (GameObject item in hitObjs)
            {
                if (item != null)
                {
                    var scaleBtn = item.GetComponent<XButtonScaleTween>();
                    if (scaleBtn != null)
                    {
                        scaleBtn.OnPointerUp(eventData);
                    }
                }
            }
        }

        PassEvent(eventData, hitObjs, ExecuteEvents.pointerDownHandler);
    }

    //抬起事件
    public void OnPointerUp(PointerEventData eventData)
    {
        // Normally reuses the press's targets; it raycasts here only if no press set them.
        if (hitObjs == null)
        {
            hitObjs = GetHitObjet(eventData);
        }
        if (hitObjs != null)
        {
            foreach (GameObject item in hitObjs)
            {
                if (item != null)
                {
                    var scaleBtn = item.GetComponent<XButtonScaleTween>();
                    if (scaleBtn != null)
                    {
                        scaleBtn.OnPointerUp(eventData);
                    }
                }
            }
        }
        PassEvent(eventData, hitObjs, ExecuteEvents.pointerUpHandler);

    }

    //点击事件
    public void OnPointerClick(PointerEventData eventData)
    {
        if (hitObjs == null)
        {
            hitObjs = GetHitObjet(eventData);
        }

        PassEvent(eventData, hitObjs, ExecuteEvents.pointerClickHandler);
        // Clearing after the click makes the next gesture raycast again.
        hitObjs = null;
    }

    public void OnDrag(PointerEventData eventData)
    {
        
    }

    // 抄的EventSystemManager中的ExecuteEvents.Execute
    // 将0..x个回调，作用于y(y>=x)个组。p.s.y>x时,x无效
    public void PassEvent<T>(PointerEventData data, List<GameObject> hitObjs, ExecuteEvents.EventFunction<T> function) where T : IEventSystemHandler
    {
        if(m_HasPassEvent)
        {
            return;;
        }
        m_HasPassEvent = true;
        if (hitObjs != null && !isDraging)
        {
            foreach (GameObject target in hitObjs)
            {
                if (target != null)
                {
                    if (m_debug)
                        Debug.Log("PassEvent你的组件的名字：" + target.name);
                    // Runs the handler of type T on the target itself; for example, with
                    // pointerClickHandler each collected control gets OnPointerClick with this
                    // same event data.
                    ExecuteEvents.Execute(target, data, function);
                }
            }
        }
        m_HasPassEvent = false;
    }

    public void SetBlockInstanceID(int InstanceID)
    {
        m_blockInstanceID = InstanceID;
    }
}
