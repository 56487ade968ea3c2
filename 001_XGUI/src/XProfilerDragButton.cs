/*
 * A Button that forwards drag events to an optional onDrag callback and drops pointer clicks that
 * are not left-button or that arrive while isDrag is still set, so finishing a drag does not also
 * act as a click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class XProfilerDragButton : Button, IEndDragHandler, IDragHandler
{
    public UnityEngine.Events.UnityAction<PointerEventData> onDrag { get; set; }

    private bool isDrag = false;

    public void OnDrag(PointerEventData eventData)
    {
        isDrag = true;
        if (onDrag != null) onDrag(eventData);
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        // isDrag is cleared by OnEndDrag; the reset after a handled click only matters when no
        // drag was under way.
        if (eventData.button != PointerEventData.InputButton.Left || isDrag) return;
        base.OnPointerClick(eventData);
        isDrag = false;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        onDrag = null;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isDrag = false;
    }
}
