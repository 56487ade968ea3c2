/*
 * Turns a press or drag on this RectTransform into a horizontal position: the pointer's local x
 * moves target along x and is shown in text as a fraction of the width, or as the matching value
 * in slider's range when slider is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TimeLineHelper : MonoBehaviour, IPointerDownHandler, IDragHandler {
    public RectTransform target;
    public Text text;
    public Slider slider;
    public void OnPointerDown(PointerEventData eventData) {
        CalclPos(eventData);
    }

    public void OnDrag(PointerEventData eventData) {
        CalclPos(eventData);
    }

    private void CalclPos(PointerEventData eventData) {
        Vector2 localPointInRect;
        RectTransform rectTransform = transform as RectTransform;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, eventData.enterEventCamera, out localPointInRect)) {
            // Local x is measured from the pivot, so points outside pivot to pivot plus width are
            // dropped, and the clamp below never changes x.
            if (localPointInRect.x > rectTransform.rect.width || localPointInRect.x < 0) return;
            localPointInRect.x = Mathf.Clamp(localPointInRect.x, 0, rectTransform.rect.width);
            float l = Mathf.InverseLerp(0, rectTransform.rect.width, localPointInRect.x);

            if(target) target.anchoredPosition = new Vector2(localPointInRect.x, target.anchoredPosition.y);
            if (text) {
                // With width 200 and x 50, l is 0.25; a slider ranging 0 to 10 turns that into
                // 2.5, shown as "2.50".
                if (slider) l = Mathf.Lerp(slider.minValue, slider.maxValue, l);
                text.text = l.ToString("0.00");
            }
        }       
    }
}
