/*
 * Base for trigger volumes: Start ensures a trigger collider on the EtTrigger layer, enter and
 * exit messages call Execute when mode allows, and Execute spends one of triggerCount uses,
 * switching the collider off when none remain. Subclasses call Dead when done; -1 means unlimited.
 */
using UnityEngine;

public class Trigger : MonoBehaviour
{

    public enum TriggerMode
    {
        Enter = 0,
        Exit = 1,
        EnterExit =2,


    }

    public enum TriggerType
    {
        None,
        PlayEffect,
        CameraRotateFar,
    }

    public TriggerMode mode;

    //触发次数限制 //
    public int triggerCount = 1;

    private Collider mcollider;

    protected Transform mtransform;

    public TriggerType curTriggerType;

    protected virtual void Start()
    {
        mcollider = gameObject.GetComponent<Collider>();

        // A BoxCollider is added only when the object has no collider of any kind.
        if (mcollider == null)
            mcollider = gameObject.AddComponent<BoxCollider>();
        mcollider.isTrigger = true;

        mtransform = gameObject.GetComponent<Transform>();
        mtransform.gameObject.layer = LayerMask.NameToLayer("EtTrigger");
    }

    protected virtual void OnTriggerEnter(Collider collider)
    {
        if (mode == TriggerMode.Enter || mode == TriggerMode.EnterExit)
        {
            Execute(TriggerMode.Enter, collider);
        }
    }

    protected virtual void OnTriggerExit(Collider collider)
    {
        if (mode == TriggerMode.Exit || mode == TriggerMode.EnterExit)
        {
            Execute(TriggerMode.Exit, collider);
        }
    }

    protected virtual void Execute(TriggerMode mode, Collider collider)
    {
        if (triggerCount == -1)
            return;

        // With a count of 2 the first pass leaves 1 and the second leaves 0, disabling the
        // collider. A starting count of 0 becomes -1, so the collider turns off but Dead then
        // treats it as unlimited.
        triggerCount--;
        if (triggerCount < 1)
        {
            mcollider.enabled = false;
        }
    }

    protected void OnEnable()
    {
        if (triggerCount == -1 || triggerCount > 0)
        {
            if (mcollider)
                mcollider.enabled = true;
        } 
    }

    /// <summary>
    /// Deactivates the object once its uses are spent (Execute has already counted this one). With -1
    /// it never does.
    /// </summary>
    protected void Dead()
    {
        if (triggerCount == -1)
            return;

        if(triggerCount < 1)
        {
            gameObject.SetActive(false);
        }
    }
}
