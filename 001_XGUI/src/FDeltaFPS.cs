using UnityEngine;

/// <summary>
/// Measures the frame rate: Fps is the number of frames shown over the last updateInterval seconds
/// of real time. LowFrame is the rate at or below which the game counts as running slowly.
/// </summary>
public class FDeltaFPS : MonoBehaviour
{
    private static FDeltaFPS s_Instance;

    public float updateInterval = 0.5f;
    public float LowFrame = 20f;
    public float Fps;

    private int m_Frames;
    private float m_Elapsed;

    public static FDeltaFPS Instance
    {
        get
        {
            if (s_Instance == null)
            {
                GameObject go = new GameObject("FDeltaFPS");
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<FDeltaFPS>();
            }
            return s_Instance;
        }
    }

    void Awake()
    {
        s_Instance = this;
    }

    void Update()
    {
        m_Frames++;
        m_Elapsed += Time.unscaledDeltaTime;
        if (m_Elapsed >= updateInterval)
        {
            Fps = m_Frames / m_Elapsed;
            m_Frames = 0;
            m_Elapsed = 0f;
        }
    }
}
