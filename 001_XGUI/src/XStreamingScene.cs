/*
 * On Start, asks the shared XStreamingLoader to load around referenceCenter with the fade-in
 * radius, duration and delay, unless the static manual flag is set. On destroy it notifies the
 * loader.
 */
using UnityEngine;

public class XStreamingScene : MonoBehaviour
{
    public XStreamingRendererHandle[] streamingRendererHandles;
    public XStreamingPrefabHandle[] streamingPrefabHandles;

    public Vector3 referenceCenter = new Vector3(774.87f, 301.65f, 615f);
    public float fadeinAnimaRadius = 750f;
    public float fadeinAnimaDuration = 10f;
    public float fadeinAnimaDelay;

    int loadReferenceGroupStep = 60;
    float loadReferenceGroupInterval = 0.033f;
    int loadPrefabStep = 10;
    float loadPrefabInterval = 0.1f;

    /// <summary>
    /// Static, so one setting skips automatic loading for every instance.
    /// </summary>
    public static bool manual;

    void Start()
    {
        if(manual)
        {
            return;
        }
        XStreamingLoader.instance.Load(referenceCenter, fadeinAnimaRadius, fadeinAnimaDuration, fadeinAnimaDelay);
    }

    void OnDestroy()
    {
        XStreamingLoader.instance.OnStreamingSceneDestroy();
    }
}
