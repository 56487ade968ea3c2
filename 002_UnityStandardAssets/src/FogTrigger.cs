/*
 * Fades global fog on entering and leaving: the color switches at once, while fog start and end
 * distances ease in Update toward the targets on enter, or back to the values read in Awake on
 * exit.
 */
using UnityEngine;

public class FogTrigger :Trigger {

    public Color targetColor = Color.white;
    public float targetStartDistance;
    public float targetEndDistance;
    public float fadeSpeed = 10;

    private float m_fogStartDis;
    private float m_fogEndDis;
    private Color m_oldColor;

    private bool bolTween;
    private float countStarDis;
    private float countEndDis;

    public void Awake()
    {
        // Forces EnterExit whatever the inspector says. With the default triggerCount of 1 the
        // enter spends the count, so Dead deactivates the object after its fade and the exit
        // restore never runs; a count of 2 or -1 keeps it for the exit.
        mode = TriggerMode.EnterExit;
        
        // Captured once, so an exit restores the fog as it was when this object woke, not when it
        // was entered.
        m_fogStartDis = RenderSettings.fogStartDistance;
        m_fogEndDis = RenderSettings.fogEndDistance;
        m_oldColor = RenderSettings.fogColor;


    }

    protected override void Execute(TriggerMode mode, Collider collider)
    {
        base.Execute(mode, collider);

        if (mode == TriggerMode.Exit)
        {
            countStarDis = m_fogStartDis;
            countEndDis = m_fogEndDis;
            RenderSettings.fogColor = m_oldColor;
        }
        else if(mode == TriggerMode.Enter)
        {
            countStarDis = targetStartDistance;
            countEndDis = targetEndDistance;
            RenderSettings.fogColor = targetColor;
        }

        bolTween = true;
    }

    protected void Update()
    {
        if(bolTween)
        {
            // Exponential ease. With fadeSpeed 10 at 60 fps, each frame moves about 17% of the
            // gap. It ends when both distances are within 0.01 of their targets, as the ease never quite reaches them.
            float distance = Mathf.Lerp(RenderSettings.fogStartDistance, countStarDis, Time.deltaTime * fadeSpeed);
            float endDis = Mathf.Lerp(RenderSettings.fogEndDistance, countEndDis, Time.deltaTime * fadeSpeed);
            RenderSettings.fogStartDistance = distance;
            RenderSettings.fogEndDistance = endDis;
            if (Mathf.Abs(distance - countStarDis) < 0.01f && Mathf.Abs(endDis - countEndDis) < 0.01f)
            {
                bolTween = false;
                Dead();
            }
        }
    }
}
