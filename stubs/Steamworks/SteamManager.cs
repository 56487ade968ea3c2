// Stand-in for Steamworks.NET's SteamManager sample component (not available here): it starts Steam and pumps its callbacks; plain, Steam is not running, so Initialized stays false.
using Steamworks;
using UnityEngine;

[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
    private static SteamManager s_Instance;

    private bool m_Initialized;

    public static bool Initialized
    {
        get { return Instance.m_Initialized; }
    }

    // Made on first use, as in the sample, and kept across scene loads.
    private static SteamManager Instance
    {
        get
        {
            if (s_Instance == null)
            {
                GameObject go = new GameObject("SteamManager");
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<SteamManager>();
            }
            return s_Instance;
        }
    }

    private void Awake()
    {
        if (s_Instance != null && s_Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        s_Instance = this;
        m_Initialized = SteamAPI.Init();
        if (!m_Initialized)
        {
            Debug.LogError("[Steamworks.NET] SteamAPI.Init() failed: Steam is not running.");
        }
    }

    private void Update()
    {
        if (m_Initialized)
        {
            SteamAPI.RunCallbacks();
        }
    }
}
