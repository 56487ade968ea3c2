/*
 * A trigger that, on each counted enter or exit, hands rotateAxis to the static
 * SetGameCameraRotate callback when one is registered and eases a camera's field of view toward
 * fieldOfView, deactivating itself through Dead once nothing is left to animate. The camera is the
 * static GameCamera when set, else tarCamera, else Camera.main.
 */
using UnityEngine;
using System;



public class CameraRotateFarTrigger : Trigger {

    public Vector3 rotateAxis;
    public Camera tarCamera;
    public float fieldOfView = 35;
    public float fieldSpeed = 3;

    private bool bolfield;
    private float oldfield;
    private Vector3 oldAxis;
    private bool bolRatate;

    /// <summary>
    /// Static, so one registration is shared by every instance of this trigger.
    /// </summary>
    public static Action<Vector3> SetGameCameraRotate;
    public static Camera GameCamera;

    protected override void Start()
    {
        base.Start();

        oldAxis = GetCamera().transform.localEulerAngles;
        oldfield = GetCamera().fieldOfView;
                
        if(GameCamera!=null)
        {
            tarCamera = GameCamera;
        }
    }

    protected override void Execute(TriggerMode mode, Collider collider)
    {
        base.Execute(mode, collider);

        PlayAnim();
    }

    private void PlayAnim()
    {
        Camera cam = GetCamera();
        // Exact float comparison: only a field of view already equal to the target skips the
        // tween.
        bolfield = fieldOfView == cam.fieldOfView ? false : true;

        if (SetGameCameraRotate != null)
        {
            SetGameCameraRotate(rotateAxis);

            // With no tween to wait for, the object is retired right away; otherwise Update calls
            // Dead when the ease ends.
            if(!bolfield)
            {
                Dead();
            }
        }
        else
        {
            bolRatate = true;
        }
    }

    protected void Update()
    {
        if (bolfield)
        {
            Camera tr = GetCamera();
            // This eases exponentially and stops once within 0.01 of the target, which it never quite reaches. With
            // fieldSpeed 3 at 60 fps, each frame closes 5% of the gap.
            float fieldNum = Mathf.Lerp(tr.fieldOfView, fieldOfView, Time.deltaTime * fieldSpeed);
            tr.fieldOfView = fieldNum;
            if (Mathf.Abs(fieldNum - fieldOfView) < 0.01f)
            {
                bolfield = false;
                Dead();
            }
        }
    }

    Camera GetCamera()
    {
        if(GameCamera!=null)
        {
            return GameCamera;
        }
        if (tarCamera != null)
            return tarCamera;
        if (tarCamera == null || !tarCamera.gameObject.activeInHierarchy)
            tarCamera = Camera.main;

        return tarCamera;
    }

}
