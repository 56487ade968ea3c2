/*
 * Blends the global linear fog distances and the HighFog singleton's start and end between values
 * captured in Start and targets given to StartUpdate. Entering blends from the captured values to
 * the targets and records how far it got. Leaving blends from those recorded values back to the
 * captured ones. Each StartUpdate stops any running blend and starts a new one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class XSSceneFog : MonoBehaviour
{
    public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);
    public float totalTime = 2;
    private Vector2 sysFog = Vector2.zero;
    private Vector2 oldSysFog = Vector2.zero;
    private Vector2 curSysFog = Vector2.zero;

    private Vector2 heightFog = Vector2.zero;
    private Vector2 oldHeightFog = Vector2.zero;
    private Vector2 curheightFog = Vector2.zero;

    private bool isEnter = false;
    void Start()
    {
        oldSysFog.Set(RenderSettings.fogStartDistance, RenderSettings.fogEndDistance);
        var h = HighFog.Insatnce;
        if (h)
        {
            oldHeightFog.Set(h.start, h.end);
        }
    }

    public void StartUpdate(bool enter, Vector2 sys, Vector2 height)
    {
        isEnter = enter;
        sysFog = sys;
        heightFog = height;
        StopAllCoroutines();
        StartCoroutine(UpdateTime());
    }

    IEnumerator UpdateTime()
    {
        var stime = Time.time;
        var hFog = HighFog.Insatnce;
        while (true)
        {
            // Progress is elapsed scaled time over totalTime passed through curve; with the
            // default linear curve and totalTime 2, one second gives 0.5, the midpoint.
            var delta = curve.Evaluate((Time.time - stime) / totalTime);
            if (isEnter)
            {
                RenderSettings.fogStartDistance = Mathf.Lerp(oldSysFog.x, sysFog.x, delta);
                RenderSettings.fogEndDistance = Mathf.Lerp(oldSysFog.y, sysFog.y, delta);
                curSysFog.Set(RenderSettings.fogStartDistance, RenderSettings.fogEndDistance);
            }
            else
            {
                // Leaving before any enter starts from zero, since curSysFog starts at zero.
                // Leaving in the middle of an enter starts from the partly blended values.
                RenderSettings.fogStartDistance = Mathf.Lerp(curSysFog.x, oldSysFog.x, delta);
                RenderSettings.fogEndDistance = Mathf.Lerp(curSysFog.y, oldSysFog.y, delta);
            }
            if (hFog)
            {
                if (isEnter)
                {
                    hFog.start = Mathf.Lerp(oldHeightFog.x, heightFog.x, delta);
                    hFog.end = Mathf.Lerp(oldHeightFog.y, heightFog.y, delta);
                    curheightFog.Set(hFog.start, hFog.end);
                }
                else
                {
                    hFog.start = Mathf.Lerp(curheightFog.x, oldHeightFog.x, delta);
                    hFog.end = Mathf.Lerp(curheightFog.y, oldHeightFog.y, delta);
                }
            }

            // The loop ends only once the curve's value reaches 1, after that value has been
            // applied.
            if (delta >= 1)
            {
                break;
            }
            yield return 0;
        }

    }

    void OnDisable()
    {
        // Stopping leaves the fog at whatever value was last written.
        StopAllCoroutines();
    }
}
