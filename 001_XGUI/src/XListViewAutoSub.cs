/*
 * Snaps a scrolling XListView to the nearest item after the user drags it. OnBeginDrag and
 * OnEndDrag record the drag, and OnEndDrag snaps at once if the list is already slow and away from
 * its ends. Otherwise OnScroll keeps checking while the list coasts, until velocity falls below
 * endVelocity. A snap stops the motion, derives the nearest index from the content offset, asks
 * the list to scroll there and reports the index through onFinishCallBack.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using XGUI;

public class XListViewAutoSub : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    public ScrollType scrollType;
    private XListView m_XListView;
    private XScrollRect m_XScrollRect;
    public bool isCenter = false;
    private bool m_IsBeginDrag;
    private bool m_IsEndDrag;
    /// <summary>
    /// Last index passed to ScrollToIndex, -1 until the first snap, and returned by Getm_ToIndex.
    /// </summary>
    private int m_ToIndex = -1;

    /// <summary>
    /// 平滑时间
    /// </summary>
    public float smoothTime = 0.1f;
    /// <summary>
    /// 归位完成阈值
    /// </summary>
    public float endVelocity = 10f;
    /// <summary>
    /// 结束回调
    /// </summary>
    public UnityAction<int> onFinishCallBack;

    private void Awake()
    {
        m_XListView = GetComponent<XListView>();
        m_XScrollRect = GetComponent<XScrollRect>();

        if (m_XScrollRect != null)
            m_XScrollRect.onValueChanged.AddListener(OnScroll);
    }

    private void OnScroll(Vector2 value)
    {
        // Called for every scroll change, including inertia after release. A snap is considered
        // only after a drag has both begun and ended.
        if (m_IsBeginDrag && m_IsEndDrag)
        {
            if (CheckCanSub())
            {
                AutoSub();
            }
        }
    }

    private bool CheckCanSub()
    {
        if (!gameObject.activeSelf) //防止OnEndDrag没执行，导致m_XScrollRect.velocity不为0时再次进入逻辑
            return false;

        // Velocity is scaled by 0.1 before the comparison, so the default endVelocity of 10 allows
        // raw speeds up to 100.
        var v = ((int)scrollType == 0) ? m_XScrollRect.velocity.x * 0.1f : m_XScrollRect.velocity.y * 0.1f;
        if (Mathf.Abs(v) > endVelocity)
            return false;

        var height = ((int)scrollType == 0) ? m_XScrollRect.horizontalNormalizedPosition : m_XScrollRect.verticalNormalizedPosition;

        // Within 5% of either end, the pending snap is abandoned and both drag flags are cleared.
        if (height < 0.05f || height > 0.95f)
        {
            m_IsBeginDrag = false;
            m_IsEndDrag = false;
            return false;
        }
        return true;
    }

    private void AutoSub()
    {
        m_IsBeginDrag = false;
        m_IsEndDrag = false;
        // Stops any remaining inertia before asking the list to scroll to the nearest index.
        m_XScrollRect.StopMovement();
        ScrollToIndex(GetIndex());
    }

    /// <summary>
    /// 拿到距离自己最近index
    /// </summary>
    /// <returns></returns>
    public int GetIndex()
    {
        float height = ((int)scrollType == 0) ? m_XScrollRect.content.anchoredPosition.x : m_XScrollRect.content.anchoredPosition.y;
        Vector2 vex = m_XListView.template.GetComponent<RectTransform>().sizeDelta;
        float swith = ((int)scrollType == 0) ? vex.x : vex.y;
        float spacing = m_XListView.verticalSpacing;
        float v = Mathf.Abs(height);
        swith = Mathf.Abs(swith);
        // Example: a content offset of -530, item size 100 and spacing 6 give round(530 / 106) =
        // 5. The list's verticalSpacing serves as the spacing for both directions.
        int index = Mathf.RoundToInt((v) / (swith + spacing));

        if (m_XListView.layout == XListView.ListLayout.Grid)
        {
            // In a grid, each step is a whole line of items, so the step count is multiplied by
            // the constraint count, for example 5 × 3 = 15.
            index *= m_XListView.GridConstraintCount;
        }
        return index;
    }

    /// <summary>
    /// 滚动到对应index
    /// </summary>
    /// <param name="index"></param>
    public void ScrollToIndex(int index)
    {
        m_ToIndex = index;
        if (m_XListView != null)
            m_XListView.ScrollToIndex(m_ToIndex, smoothTime, isCenter, 0, 0);
        // onFinishCallBack receives the index as soon as XListView.ScrollToIndex returns.
        if (onFinishCallBack != null)
            onFinishCallBack(m_ToIndex);
    }

    public int Getm_ToIndex()
    {
        return m_ToIndex;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        m_IsBeginDrag = true;
        m_IsEndDrag = false;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        m_IsEndDrag = true;
        if (m_IsBeginDrag)
        {
            if (!gameObject.activeSelf) //防止OnEndDrag没执行，导致m_XScrollRect.velocity不为0时再次进入逻辑
                return;

            var v = ((int)scrollType == 0) ? m_XScrollRect.velocity.x * 0.1f : m_XScrollRect.velocity.y * 0.1f;
            var height = ((int)scrollType == 0) ? m_XScrollRect.horizontalNormalizedPosition : m_XScrollRect.verticalNormalizedPosition;

            // This check requires only that the position lie strictly between 0 and 1, unlike the
            // 5% margin in CheckCanSub.
            if (Mathf.Abs(v) <= endVelocity && height < 1 && height > 0)
            {
                AutoSub();
            }
        }
    }

    private void OnDestroy()
    {
        if (onFinishCallBack != null)
            onFinishCallBack = null;
    }

    /// <summary>
    /// horizontal (0) reads x velocity, x offset and horizontal position. Any other value reads the
    /// vertical ones.
    /// </summary>
    public enum ScrollType
    {
        horizontal,
        vertical
    }
}
