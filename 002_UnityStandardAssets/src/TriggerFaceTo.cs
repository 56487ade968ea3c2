/*
 * Turns rotateTarget, or this object, toward whatever entered the trigger, and on exit eases it
 * back to the forward direction it had at Start. A coroutine restarted on each enter turns it
 * every frame and ends only once the return is within 0.1 degrees.
 */
using UnityEngine;
using System.Collections;

public class TriggerFaceTo : Trigger {

    public float speed = 5f;    
    private Vector3 m_DefDir;
    private Transform m_Target;

    public Transform rotateTarget;    

    protected override void Start()
    {
        base.Start();

        if(!rotateTarget)
        {
            rotateTarget = mtransform;
        }

        m_DefDir = rotateTarget.forward;
    }

    protected override void Execute(TriggerMode mode, Collider collider)
    {
        base.Execute(mode, collider);

        if (mode == TriggerMode.Enter)
        {
            m_Target = collider.transform;
            StopAllCoroutines();
            StartCoroutine(TUpdate());
        }
        else
        {
            m_Target = null;
        }
    }

    IEnumerator TUpdate()
    {
        while(true)
        {
            yield return 0;

            if (m_Target)
            {
                Vector3 dir = (m_Target.position - rotateTarget.position).normalized;
                // Zeroing y keeps the turn to yaw.
                dir.y = 0;
                // Slerp by Time.deltaTime*speed: with speed 5 at 60 fps each frame closes about 8%
                // of the remaining angle.
                rotateTarget.localRotation = Quaternion.Slerp(rotateTarget.localRotation, Quaternion.LookRotation(dir), Time.deltaTime * speed);
            }
            else
            {
                Quaternion tquat = Quaternion.LookRotation(m_DefDir);
                rotateTarget.localRotation = Quaternion.Slerp(rotateTarget.localRotation, tquat, Time.deltaTime * speed);
                if (Quaternion.Angle(rotateTarget.localRotation, tquat) <= 0.1f)
                    break;
            }
        }
    }
  
}
