/*
 * Raises enter and exit callbacks when a target transform moves into or out of axis-aligned boxes.
 * Callers register boxes through Add and Remove, which only queue changes; Update applies the
 * queued removals and additions, then tests the target against every active box, all only on
 * frames that fall on the tick interval. Entered boxes are tracked separately so that each entry
 * and exit fires once, and an optional rate makes a box wait before it can be entered again. A
 * single instance is created on demand and survives scene loads.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class XSceneAreaEvent : MonoBehaviour
{
    public class XSceneArea
    {
        public UnityAction<bool> onChange { get; set; }
        public string name { get; set; }
        public Bounds bounds { get; set; }
        /// <summary>
        /// counter holds the seconds gathered toward rateTime; it starts equal to rate, so the
        /// first entry is never delayed.
        /// </summary>
        public float counter = 0;
        public float rateTime = 0;
    }

    /// <summary>
    /// Update runs only on frames whose number divides evenly by this value, so it must stay
    /// nonzero for the modulo.
    /// </summary>
    public static int s_TickFrameCount = 5;
    private static XSceneAreaEvent m_Instance;
    public Transform target { get; set; }

    private List<XSceneArea> m_AllAreas = new List<XSceneArea>();
    private List<XSceneArea> m_EnterAreas = new List<XSceneArea>();
    private List<XSceneArea> m_WaitRemove = new List<XSceneArea>();
    private List<XSceneArea> m_WaitAdd = new List<XSceneArea>();
    private List<XSceneArea> m_TempRemove = new List<XSceneArea>();

    /// <summary>
    /// The area is queued, not made active, so it is first tested on the next tick after its
    /// creation.
    /// </summary>
    public XSceneArea Add(string name, float px, float py, float pz, float sx, float sy, float sz, UnityAction<bool> onChange = null, float rate = 0)
    {
        var area = new XSceneArea()
        {
            name = name,
            bounds = new Bounds(new Vector3(px, py, pz), new Vector3(sx, sy, sz)),
            onChange = onChange,
            rateTime = rate,
            counter = rate,
        };
        m_WaitAdd.Add(area);
        return area;
    }

    /// <summary>
    /// Also taking the area out of the add queue means that an area added and removed before a tick
    /// never becomes active.
    /// </summary>
    public void Remove(XSceneArea area)
    {
        m_WaitRemove.Add(area);
        m_WaitAdd.Remove(area);
    }

    private void Update()
    {
        // Without a target the queues are not applied, so pending adds and removes wait until a
        // target is set.
        if (target == null)
        {
            return;
        }

        if ((Time.frameCount % s_TickFrameCount) != 0)
        {
            return;
        }

        // Removals are applied before additions; Remove also drops an area still waiting to be added.
        if (m_WaitRemove.Count > 0)
        {
            foreach (var area in m_WaitRemove)
            {
                if (m_AllAreas.Contains(area))
                {
                    // The callback is cleared before the area leaves the entered list, so a
                    // removed area gets no exit call.
                    area.onChange = null;
                    m_AllAreas.Remove(area);
                }

                if (m_EnterAreas.Contains(area))
                {
                    m_EnterAreas.Remove(area);
                }
            }

            m_WaitRemove.Clear();
        }

        if (m_WaitAdd.Count > 0)
        {
            foreach (var area in m_WaitAdd)
            {
                m_AllAreas.Add(area);
            }
            m_WaitAdd.Clear();
        }

        if (m_AllAreas.Count > 0)
        {
            foreach (var area in m_AllAreas)
            {
                if (area.bounds.Contains(target.position) && !m_EnterAreas.Contains(area))
                {
                    bool canEnter = true;
                    // With a rate, entry waits until the counter reaches it. For example, with
                    // rate 1, a deltaTime of 0.02 and a tick of 5, the area needs 50 ticks, or 250
                    // frames, of counting. While the target stays inside and is blocked, the
                    // counter does not grow.
                    if (area.rateTime > 0)
                    {
                        if (area.counter >= area.rateTime)
                        {
                            area.counter = 0;
                        }
                        else
                        {
                            canEnter = false;
                        }
                    }

                    if (canEnter)
                    {
                        m_EnterAreas.Add(area);

                        if (area.onChange != null)
                        {
                            area.onChange(true);
                        }
                    }
                }
                else
                {
                    // This branch also runs for areas that are already entered, so the counter
                    // keeps growing while the target stays inside after entry, and stops once it
                    // passes rateTime.
                    if (area.rateTime > 0)
                    {
                        if (area.counter <= area.rateTime)
                        {
                            area.counter = area.counter + Time.deltaTime;
                        }
                    }
                }
            }
        }

        if (m_EnterAreas.Count > 0)
        {
            foreach (var area in m_EnterAreas)
            {
                if (!area.bounds.Contains(target.position))
                {
                    // Removal is deferred to m_TempRemove because m_EnterAreas cannot change while
                    // it is being enumerated.
                    m_TempRemove.Add(area);
                    if (area.onChange != null)
                    {
                        area.onChange(false);
                    }
                }
            }

            if (m_TempRemove.Count > 0)
            {
                foreach (var area in m_TempRemove)
                {
                    m_EnterAreas.Remove(area);
                }

                m_TempRemove.Clear();
            }
        }
    }

    private void OnDrawGizmos()
    {
        var color = Gizmos.color;

        Gizmos.color = Color.red;
        // Entered areas are drawn green over their red outline.
        foreach (var area in m_AllAreas)
        {
            Gizmos.DrawWireCube(area.bounds.center, area.bounds.size);
        }

        Gizmos.color = Color.green;
        foreach (var area in m_EnterAreas)
        {
            Gizmos.DrawWireCube(area.bounds.center, area.bounds.size);
        }

        Gizmos.color = color;
    }

    /// <summary>
    /// Entered areas get an exit call first, then every callback is dropped and all lists, queues
    /// included, are emptied.
    /// </summary>
    public void Clear()
    {
        if (m_EnterAreas.Count > 0)
        {
            foreach (var area in m_EnterAreas)
            {
                if (area.onChange != null)
                {
                    area.onChange(false);
                }
            }

            m_EnterAreas.Clear();
        }

        foreach (var area in m_AllAreas)
        {
            area.onChange = null;
        }

        m_AllAreas.Clear();
        m_WaitAdd.Clear();
        m_WaitRemove.Clear();
    }

    private void OnDestroy()
    {
        Clear();
    }

    public static XSceneAreaEvent instance
    {
        get
        {
            // The new object is kept across scene loads and is parented under an object named
            // selnero when one is found.
            if (m_Instance == null)
            {
                var obj = new GameObject("XSceneAreaEvent");
                m_Instance = obj.AddComponent<XSceneAreaEvent>();
                DontDestroyOnLoad(obj);

                var gobj = GameObject.Find("selnero");
                if (gobj != null)
                {
                    obj.transform.SetParent(gobj.transform);
                }
            }
            return m_Instance;
        }
    }
}
