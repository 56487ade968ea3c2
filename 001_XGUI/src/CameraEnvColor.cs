/*
 * Fades the global shader color _XEnvColor from a base color toward a target along a curve, only
 * while this camera renders. ToColor sets the base, target and curve, resets elapsed time and
 * enables the component. OnPreRender advances time and applies the blended color, and OnPostRender
 * puts the base back so later cameras see it unchanged.
 */
using XImageEffects;
using UnityEngine;
using UnityEngine.Events;

//摄像机颜色差
public class CameraEnvColor : MonoBehaviour
{
    public Color envSystemColor = Color.white;
    public AnimationCurve curve = AnimationCurve.Linear(0.0f, 0.0f, 0.5f, 1f);
    public Color toColor = Color.black;
    public float stime = -1;

    private static int _XEnvColor = Shader.PropertyToID("_XEnvColor");
    public Camera camera;
    /// <summary>
    /// Takes the curve from SportLibrary by id, keeping the previous curve when none is found.
    /// </summary>
    public void ToColor(uint color, int curveId = -1)
    {
        var sportCollection = SportLibrary.GetCurvelibrary();
        if (sportCollection != null)
        {
            var curveObject = sportCollection.GetCurve(curveId);
            if (curveObject != null)
            {
                curve = curveObject.sportCurve.curveFoward;
            }
        }
        envSystemColor = Shader.GetGlobalColor(_XEnvColor);
        XUtility.UintToColor(color, out toColor);
        toColor.a = 1.0f;
        stime = 0.0f;
        enabled = true;
    }

    public void ToColor(Color color, float time = -1, int valueStart = 0, int valueEnd = 1, int timeStart = 0)
    {
        envSystemColor = XEnvironmentSetting.current.GetCurColor();
        toColor = color;
        toColor.a = 1.0f;
        stime = 0.0f;
        // With the default values the curve rises from 0 at time 0 to 1 at time; for example, time
        // 2 fades fully to color over 2 seconds.
        curve = AnimationCurve.Linear(timeStart, valueStart, time, valueEnd);
        enabled = true;
    }
    void Start()
    {
        camera = GetComponent<Camera>();
    }

    void OnPreRender()
    {
        if (stime != -1 && curve != null)
        {

            stime += Time.deltaTime;
            float lerp = curve.Evaluate(stime);

            Shader.SetGlobalColor(_XEnvColor, Color.Lerp(envSystemColor, toColor, lerp));
        }
    }

    void OnPostRender()
    {
        if (stime != -1 && curve != null)
        {
            Shader.SetGlobalColor(_XEnvColor, envSystemColor);

            // Ends once elapsed time passes the last key, after the restore. The default curve ends at 0.5 s.
            if (stime >= curve[curve.length - 1].time)
            {
                enabled = false;
                stime = -1;
            }
        }
    }
}
