/*
 * Keeps a UI RectTransform over a world-space target as the scene camera sees it, inside a canvas
 * drawn by a separate UI camera. On each FixedUpdate it projects the target through SceneCamera to
 * screen space, remaps through viewport space into UICamera's screen, and converts that point into
 * the parent rect's local space. It then adds offsetRef and writes the result as anchoredPosition.
 * A missing UI camera or parent yields defualtV instead.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class UIParentConstraint : MonoBehaviour
{

    private RectTransform m_ParentRts;
    RectTransform rectTransform;
    public Transform target;
    public Camera UICamera;
    public Camera SceneCamera;
    private Transform targetRef;
    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }
	public RectTransform GetParentRTS()
    {
        if (m_ParentRts == null)
        {
           // Cached on first call and never refreshed. The explicit cast requires the parent to be
           // a RectTransform.
           m_ParentRts = (RectTransform)this.transform.parent;
        }
        return m_ParentRts;
    }
    private Vector3 GetScreenPos(Vector3 pos, Vector3 offst)
    {
        if (null == UICamera)
        {
            return defualtV;
        }
        var parent = GetParentRTS();
        if (null == parent)
        {
            return defualtV;
        }

        var screenPos = SceneCamera.WorldToScreenPoint(pos);

        // Going through viewport coordinates maps the scene camera's pixel into the UI camera's
        // pixel space, so different viewport rects or resolutions still line up.
        screenPos = UICamera.ViewportToScreenPoint(SceneCamera.ScreenToViewportPoint(screenPos));

        var anchoredPos = Vector3.zero;
        Vector2 out_screenPos;
        // The result is relative to the parent's pivot, which is the space anchoredPosition uses
        // when anchors coincide. The method's bool return is ignored.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, screenPos, UICamera, out out_screenPos);
        // The z of the offset is dropped and the returned z stays 0.
        anchoredPos.x = out_screenPos.x + offst.x;
        anchoredPos.y = out_screenPos.y + offst.y;
        return anchoredPos;
    }
    Vector3 defualtV = new Vector3(0, 1000, 0);
    Vector3 positionRef = Vector3.zero;
    private void UpdatePos()
    {
        if (!target || rectTransform == null || !SceneCamera)
        {
            return;
        }
        positionRef = target.position;
        Vector3 pos = GetScreenPos(positionRef, offsetRef); 
        rectTransform.anchoredPosition = pos;
        rectTransform.localRotation = Quaternion.identity;
    }
    public Vector3 offsetRef = Vector3.zero;
 
    
    /// <summary>
    /// Runs on physics steps rather than render frames, so updates may skip or repeat relative to
    /// drawn frames.
    /// </summary>
    private void FixedUpdate()
    {
        UpdatePos();
    }
}
