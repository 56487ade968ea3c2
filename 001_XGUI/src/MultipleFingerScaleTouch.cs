/*
 * Turns mouse-wheel and two-finger pinch input into a zoom amount passed to onPinch. Wheel
 * movement reports exactly -1 or 1 and skips touch handling that frame. With exactly two touches
 * it reports the change in finger distance since the previous frame multiplied by factor, ignoring
 * frames where either finger is over a UI object.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class MultipleFingerScaleTouch : MonoBehaviour
{
    public float factor = 0.01f;
    private Touch oldTouch1;
    private Touch oldTouch2;

    public UnityAction<float> onPinch;
    // Update is called once per frame
    void Update()
    {
        if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            if (onPinch != null)
                onPinch(-1f);
            return;
        }
        else if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            if (onPinch != null)
                onPinch(1f);
            return;
        }

        if (Input.touchCount <= 1)
        {
            return;
        }

        Touch curTouch1 = Input.GetTouch(0);
        Touch curTouch2 = curTouch1;
        Debug.Log(Input.touchCount);
        // If there are two touches on the device...
        if (Input.touchCount == 2)
        {
            // Store both touches.
            curTouch2 = Input.GetTouch(1);

            // If the second touch has just begun, keep both touches as the baseline.
            if (curTouch2.phase == TouchPhase.Began)
            {
                oldTouch2 = curTouch2;
                oldTouch1 = curTouch1;
                return;
            }

            if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
            {
                return;
            }
            if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(1).fingerId))
            {
                return;
            }

            // Distances are in screen pixels; for example, fingers going from 200 to 260 apart
            // with factor 0.01 give an offset of 0.6, and closing them gives a negative value.
            float oldDistance = Vector2.Distance(oldTouch1.position, oldTouch2.position);

            float currentDistance = Vector2.Distance(curTouch1.position, curTouch2.position);

            float offset = (currentDistance - oldDistance) * factor;
            if (onPinch != null)
                onPinch(offset);

            // Saving the current touches makes each report incremental rather than measured from
            // the start of the gesture.
            oldTouch1 = curTouch1;
            oldTouch2 = curTouch2;
        }
    }

    private void OnDestroy()
    {
        onPinch = null;
    }
}
