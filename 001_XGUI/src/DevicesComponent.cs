/*
 * Tracks device conditions every frame and reports them through static callbacks. It keeps an FPS
 * average refreshed every updateInterval seconds and polls internet reachability every 60 frames
 * for changes. It forwards Application.lowMemory events. It also keeps an idle state that moves
 * from None to PowerSave1 after noActionSecond1 seconds without touch or key input, and to
 * PowerSave2 after noActionSecond2 seconds. Disabling the component sets all three static
 * UnityActions to null, dropping every subscriber. leaveFocusTime holds how long the app was last
 * out of focus.
 */
using UnityEngine;
using UnityEngine.Events;

public class DevicesComponent : MonoBehaviour
{
    public static int noActionSecond1 = 10;
    public static int noActionSecond2 = 20;
    public static float leaveFocusTime = 0;
    public enum DevicesState
    {
        None = 0,
        PowerSave1,
        PowerSave2,
    }

    public static UnityAction onLowMemory;
    public static UnityAction onNetworkReachability;
    public static UnityAction<DevicesState> onDoAction;

    public static float currentFPS = 0;
    public float updateInterval = 0.5F;

    private float m_LastDoActionTime = 0;
    private DevicesState currentState = DevicesState.None;

    private NetworkReachability m_LastNetworkReachability = NetworkReachability.NotReachable;

    private float m_LastLeaveFocusTime = -1;
    float accum = 0.0F;
    int frames = 0;
    float timeleft;

    void Start()
    {
        Application.lowMemory += OnLowMemory;
        m_LastNetworkReachability = Application.internetReachability;
        timeleft = updateInterval;
    }

    private void Update()
    {
        timeleft -= Time.deltaTime;
        // Sums each frame's instantaneous FPS scaled by timeScale; e.g. 30 frames at deltaTime
        // 1/60 and timeScale 1 add 1800, and 1800 / 30 gives currentFPS 60.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;
        if (timeleft <= 0.0)
        {
            currentFPS = accum / (frames);
            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }

        if (Time.frameCount % 60 == 0)
            CheckNetWork();
        CheckNoAction();
    }

    void CheckNetWork()
    {
        NetworkReachability netReachability = Application.internetReachability;
        if (m_LastNetworkReachability != netReachability)
        {
            m_LastNetworkReachability = netReachability;
            if (onNetworkReachability != null)
                onNetworkReachability();
        }
    }

    void OnLowMemory()
    {
        if (onLowMemory != null)
            onLowMemory();
    }

    void CheckNoAction()
    {
        bool noAction = false;
        if (Application.isMobilePlatform)
            noAction = Input.touchCount > 0;
        else
            noAction = Input.anyKey;

        // noAction is true while there is touch or key input; that input returns the state to
        // None, firing onDoAction only if the state was not already None, and restarts the idle
        // timer.
        float curTime = Time.time;
        if (noAction)
        {
            if (currentState != DevicesState.None)
            {
                currentState = DevicesState.None;
                if (onDoAction != null)
                    onDoAction(currentState);
            }
            m_LastDoActionTime = curTime;
        }
        else if (curTime - m_LastDoActionTime > (float)noActionSecond1)
        {
            // The state advances only when a listener exists; past noActionSecond2 seconds idle,
            // both steps can fire in the same frame, PowerSave1 then PowerSave2.
            if (currentState < DevicesState.PowerSave1 && onDoAction != null)
            {
                currentState = DevicesState.PowerSave1;
                onDoAction(currentState);
            }

            if (curTime - m_LastDoActionTime > (float)noActionSecond2 && currentState < DevicesState.PowerSave2)
            {
                if (onDoAction != null)
                {
                    currentState = DevicesState.PowerSave2;
                    onDoAction(currentState);
                }
            }
        }
    }

    /// <summary>
    /// If focus returns before any loss was recorded, m_LastLeaveFocusTime is still -1, so
    /// leaveFocusTime becomes realtimeSinceStartup + 1.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (!focus)
            m_LastLeaveFocusTime = Time.realtimeSinceStartup;
        else
            leaveFocusTime = Time.realtimeSinceStartup - m_LastLeaveFocusTime;
    }

    void OnDisable()
    {
        onDoAction = null;
        onLowMemory = null;
        onNetworkReachability = null;
    }
}
