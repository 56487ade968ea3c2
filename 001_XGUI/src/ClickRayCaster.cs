/*
 * When a left-button release is seen and a camera is set, casts a ray through the mouse position
 * and passes the hit object's name to onHitNameLua.
 */
using UnityEngine;
using UnityEngine.Events;



public class ClickRayCaster : MonoBehaviour
{
    public class OnHitEventLua : UnityEvent<string> { }

    public OnHitEventLua onHitNameLua = new OnHitEventLua();

    public Camera camera;

    public int rayCastLayer;

    public bool mouseDown;

    RaycastHit hit;

    Ray ray;

    public void SetCamera(Camera camera)
    {
        this.camera = camera;
    }

    public void SetRayCastLayer(string[] str)
    {
        // Names that are not defined layers add no bits; if none match, the mask is 0 and OnClick
        // uses the default raycast layers.
        rayCastLayer = UnityEngine.LayerMask.GetMask(str);
    }

    void Update()
    {
        if (camera)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Debug.Log("GetMouseButtonDown");
                mouseDown = true;
            }

            if (Input.GetMouseButtonUp(0))
            {
                Debug.Log("GetMouseButtonUp");
                mouseDown = false;
                // The click fires on every release, whether or not a press was seen.
                OnClick();
            }
        }
    }

    void OnClick()
    {
        Vector3 pos = Input.mousePosition;
        ray = camera.ScreenPointToRay(pos);

        // Uses the configured layer mask (default raycast layers when none is set) and unlimited distance.
        int mask = rayCastLayer != 0 ? rayCastLayer : Physics.DefaultRaycastLayers;
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, mask))
        {
            onHitNameLua.Invoke(hit.transform.gameObject.name);
        }
    }
}
