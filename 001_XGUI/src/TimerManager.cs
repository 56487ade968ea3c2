/*
 * Runs timers and coroutines on one TimerManager object that is created on first use and survives
 * scene loads. AddTimer queues a Timer in m_Timers, and Update fires each due one and counts down
 * its repeats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Coroutines and timers for code that is not a MonoBehaviour, run on one persistent GameObject.
/// A timer first fires delay + interval seconds after it is added, then every interval, repeat times (-1: until
/// DelTimer). Ids start at 1, so 0 and -1 never name a timer.
/// </summary>
public class TimerManager : MonoBehaviour
{
    public delegate void Tick();

    private class Timer
    {
        public int id;
        public Tick func;
        public float interval;
        public int repeat;
        public float next;
        public bool ignoreTimeScale;
    }

    private static TimerManager s_Instance;
    private static int s_NextId = 0;
    private readonly List<Timer> m_Timers = new List<Timer>();

    private static TimerManager Instance
    {
        get
        {
            if (s_Instance == null)
            {
                GameObject go = new GameObject("TimerManager");
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<TimerManager>();
            }
            return s_Instance;
        }
    }

    public static Coroutine AddCoroutine(IEnumerator routine)
    {
        return Instance.StartCoroutine(routine);
    }

    public static void DelCoroutine(Coroutine routine)
    {
        // Stopping a routine never creates the manager.
        if (routine != null && s_Instance != null)
        {
            s_Instance.StopCoroutine(routine);
        }
    }

    public static int AddTimer(Tick func, float interval, int repeat, float delay = 0f, bool ignoreTimeScale = false)
    {
        Timer timer = new Timer();
        timer.id = ++s_NextId;
        timer.func = func;
        timer.interval = interval;
        timer.repeat = repeat;
        timer.ignoreTimeScale = ignoreTimeScale;
        // Example: at time 10 with delay 1 and interval 0.5, the first call is at 11.5, then at 12
        // and 12.5.
        timer.next = Now(ignoreTimeScale) + delay + interval;
        Instance.m_Timers.Add(timer);
        return timer.id;
    }

    public static void DelTimer(int id)
    {
        if (s_Instance != null)
        {
            s_Instance.m_Timers.RemoveAll(t => t.id == id);
        }
    }

    private static float Now(bool ignoreTimeScale)
    {
        // Unscaled timers keep running while Time.timeScale is 0.
        return ignoreTimeScale ? Time.unscaledTime : Time.time;
    }

    void OnDestroy()
    {
        m_Timers.Clear();
    }

    void Update()
    {
        // Iterating over a copy lets callbacks add or delete timers. The Contains test skips a
        // timer that an earlier callback deleted this frame.
        foreach (Timer timer in m_Timers.ToArray())
        {
            if (Now(timer.ignoreTimeScale) < timer.next || !m_Timers.Contains(timer))
            {
                continue;
            }
            // Only positive counts are stepped, so a repeat of 0 or below never removes the timer.
            // On the last call the timer is removed before it runs.
            if (timer.repeat > 0 && --timer.repeat == 0)
            {
                m_Timers.Remove(timer);
            }
            // Adding to the old due time, not to now, keeps the schedule steady. After a long
            // frame, a timer fires once per frame until it catches up.
            timer.next += timer.interval;
            try
            {
                timer.func();
            }
            catch (System.Exception e)
            {
                // A throwing callback is logged and does not stop the other timers.
                XLogger.ERROR(e);
            }
        }
    }
}
