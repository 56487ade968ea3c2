/*
 * Lets a horizontal track bar inside a parent RectTransform be moved or resized by dragging.
 * OnBeginDrag picks the mode from where the pointer lands, left edge zone, right edge zone or
 * body, and OnDrag recomputes anchoredPosition.x and sizeDelta.x in the parent's local space,
 * keeping the bar inside the parent and at least minWidth wide, then reports the mode through
 * onDragChange. The arithmetic treats local x 0 as the left edge of both bar and parent.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class XEditorSkillTrackDrag : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler {
    public float marginsDis = 20;
    public float minWidth = 100;
    public UnityEngine.Events.UnityAction<int> onDragChange;
    private bool m_IsLeftDrag;
    private bool m_IsRightDrag;
    private Vector2 m_PressPos;

    private Camera m_RootCamera;

    void Start() {
        var rootCanvas = GetComponentInParent<Canvas>();
        rootCanvas = rootCanvas ? rootCanvas.rootCanvas : null;
        if (rootCanvas) {
            m_RootCamera = rootCanvas.worldCamera;
        }
    }

    public void OnBeginDrag(PointerEventData eventData) {
        Camera cameram = m_RootCamera ? m_RootCamera : eventData.enterEventCamera;
        RectTransform rectTransform = transform as RectTransform;

        // The grab point in the bar's own local space; a move subtracts it so the bar keeps its
        // offset under the pointer.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.pressPosition, cameram, out m_PressPos);

        Vector2 mousePos = Input.mousePosition;
        Vector2 localPointInRect;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, mousePos, cameram, out localPointInRect)) {
            // With marginsDis 20 and a 300-wide bar, local x up to 20 starts a left resize, 280
            // and above a right resize, anything between a move.
            if(localPointInRect.x <= marginsDis || localPointInRect.x >= rectTransform.rect.width - marginsDis) {
                if(localPointInRect.x <= marginsDis) {
                    //左边界
                    m_IsLeftDrag = true;
                }else {
                    //右边界
                    m_IsRightDrag = true;
                }
            }
        }
    }

    /// <summary>
    /// Clearing both flags makes the next drag choose its mode afresh.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData) {
        m_IsRightDrag = false;
        m_IsLeftDrag = false;
    }

    public void OnDrag(PointerEventData eventData) {
        Camera cameram = m_RootCamera ? m_RootCamera : eventData.enterEventCamera;
        RectTransform parentRt = transform.parent.transform as RectTransform;
        RectTransform rectTransform = transform as RectTransform;

        Vector2 anchoredPosition = rectTransform.anchoredPosition;
        Vector2 sizeDelta = rectTransform.sizeDelta;

        Vector2 mousePos = Input.mousePosition;
        if(m_IsRightDrag || m_IsLeftDrag) {
            if (m_IsRightDrag) {
                Vector2 localPointInRect;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRt, mousePos, cameram, out localPointInRect);
                // Width runs from the left edge to the pointer, capped so the right edge stays
                // inside the parent, then floored at minWidth: parent 1000, left 200, pointer 700
                // gives 500, pointer 1300 gives 800, pointer 250 gives 100.
                sizeDelta.x = Mathf.Max(minWidth, Mathf.Min(parentRt.sizeDelta.x - anchoredPosition.x, (localPointInRect.x - anchoredPosition.x)));
            } else {
                Vector2 localPointInRect;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRt, mousePos, cameram, out localPointInRect);

                // The left edge follows the pointer between 0 and the right edge minus minWidth,
                // and the width shrinks by the same shift so the right edge stays put: left 200,
                // width 500, pointer 350 gives left 350, width 350.
                anchoredPosition.x = Mathf.Max(0, Mathf.Min(anchoredPosition.x + sizeDelta.x - minWidth, localPointInRect.x));
                sizeDelta.x -= (anchoredPosition.x - rectTransform.anchoredPosition.x);
            }
        }else {
            Vector2 localPointInRect;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRt, mousePos, cameram, out localPointInRect);
            localPointInRect -= m_PressPos;
            anchoredPosition.x = localPointInRect.x;
            anchoredPosition.x = Mathf.Max(0, Mathf.Min(parentRt.sizeDelta.x - sizeDelta.x, anchoredPosition.x));
        }

        rectTransform.anchoredPosition = anchoredPosition;
        rectTransform.sizeDelta = sizeDelta;

        if(onDragChange != null) {
            // Codes are 1 for a left resize, 2 for a right resize and 3 for a move, sent after the
            // new geometry is applied.
            if (m_IsLeftDrag) {
                onDragChange(1);
                return;
            }

            if(m_IsRightDrag) {
                onDragChange(2);
                return;
            }

            onDragChange(3);
        }
    }

    private void OnDestroy() {
        onDragChange = null;
    }
}
