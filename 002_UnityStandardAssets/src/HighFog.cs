/*
 * Publishes start and end as global shader floats every frame, in edit mode too, keeping start no
 * greater than end. On destroy, both are set to a fixed negative value.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HighFog : MonoBehaviour
{
    public float start=0.1f;
    public float end=0.1f;
    
    
    public static HighFog Insatnce 
    {
        get { return m_Insatnce;}
    }

    private static HighFog m_Insatnce;
    void Awake()
    {
        m_Insatnce = this;
    }
    
    private static int _HFogStartID=Shader.PropertyToID("_HFogStart");
    private static int _HFogEndID = Shader.PropertyToID("_HFogEnd");
    void Update()
    {
        // Example: start 5 and end 2 give start 2, and end then stays 2, so an inverted pair
        // collapses onto end.
        start=Mathf.Min(start,end) ;
        end = Mathf.Max(start, end);
        Shader.SetGlobalFloat(_HFogStartID, start);
        Shader.SetGlobalFloat(_HFogEndID, end);
    }

    void OnDestroy()
    {
        Shader.SetGlobalFloat(_HFogStartID, -10000.0f);
        Shader.SetGlobalFloat(_HFogEndID, -10000.0f);
    }
}
