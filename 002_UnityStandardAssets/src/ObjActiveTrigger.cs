/*
 * A trigger that, the frame after an enter, activates showObjs and deactivates hideObjs, and after
 * an exit does the reverse, then runs the matching completion callback. The overrides record which
 * event happened in curState, since they pass the mode field rather than Enter or Exit to Execute.
 * SetObj clears the pending flag and calls Dead, which retires the object once the trigger count
 * is spent.
 */
using UnityEngine.Events;
using UnityEngine;

public class ObjActiveTrigger : Trigger {

    public GameObject[] showObjs;

    public GameObject[] hideObjs;

    public UnityAction enterCompleted;
    public UnityAction exitCompleted;

    private bool bolTween;

    private TriggerMode curState = TriggerMode.Exit;

    protected override void OnTriggerEnter(Collider collider)
    {
        if (mode == TriggerMode.Enter || mode == TriggerMode.EnterExit)
        {
            curState = TriggerMode.Enter;
            Execute(mode, collider);
        }
    }

    protected override void OnTriggerExit(Collider collider)
    {
        if (mode == TriggerMode.Exit || mode == TriggerMode.EnterExit)
        {
            curState = TriggerMode.Exit;
            Execute(mode, collider);
        }
    }

    protected override void Execute(TriggerMode mode, Collider collider)
    {
        base.Execute(mode, collider);
        bolTween = true;
    }

    protected void Update()
    {
        if(bolTween)
        {
            if(curState == TriggerMode.Enter)
            {
                SetObj();
                // Runs after SetObj, so the callback sees the objects already switched even if
                // Dead has just deactivated this object.
                if (enterCompleted != null)
                {
                    enterCompleted();
                }
            }
            else if(curState == TriggerMode.Exit)
            {
                SetObj(false);
                if (exitCompleted != null)
                {
                    exitCompleted();
                }
            }
        }
    }

    /// <summary>
    /// Public; a direct call spends no trigger use but still calls Dead.
    /// </summary>
    public void SetObj(bool isShow = true)
    {
        if (showObjs != null)
        {
            foreach (GameObject g in showObjs)
            {
                g.SetActive(isShow);
            }
        }

        if (hideObjs != null)
        {
            foreach (GameObject g in hideObjs)
            {
                g.SetActive(!isShow);
            }
        }

        bolTween = false;

        Dead();
    }


    void OnDestroy()
    {
        if (enterCompleted != null)
        {
            enterCompleted = null;
        }
        if (exitCompleted != null)
        {
            exitCompleted = null;
        }
    }
}
