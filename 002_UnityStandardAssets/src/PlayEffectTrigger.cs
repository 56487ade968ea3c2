/*
 * A trigger whose counted enter or exit sets a flag that the next Update clears before calling
 * Dead, so the object is deactivated a frame later once triggerCount is spent.
 */
using UnityEngine;

public class PlayEffectTrigger : Trigger {

    public string assetName;

    private bool bolTween;

    private TriggerMode curState;

    protected override void OnTriggerEnter(Collider collider)
    {
        // Same mode check as the base class, with curState recorded before Execute.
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
        if (bolTween)
        {
            bolTween = false;
            Dead();
        }
    }
}
