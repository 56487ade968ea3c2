/*
 * Shows Mono heap use, Lua memory and Unity's total memory figures. They refresh once at Start,
 * then from Update whenever at least a second has passed. Mono and Lua each get a slider for used
 * memory over available memory, plus a text line.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Profiling;

public class XProfilerState : MonoBehaviour
{
    private DateTime m_LastTime;
    private Slider m_MonoSlider;
    private Text m_MonoText;

    /// <summary>
    /// Highest Lua memory seen so far, in bytes; the Lua slider is measured against this peak.
    /// </summary>
    private int m_MaxLuaMemroy = 0;
    private Slider m_LuaSlider;
    private Text m_LuaText;

    private Text m_TotalText;

    void Start()
    {
        m_LastTime = DateTime.Now;

        var trans = transform;
        m_MonoSlider = trans.Find("Mono Heap/Slider").GetComponent<Slider>();
        m_MonoText = trans.Find("Mono Heap/Mono Heap_Txt").GetComponent<Text>();

        m_LuaSlider = trans.Find("Lua/Slider").GetComponent<Slider>();
        m_LuaText = trans.Find("Lua/Lua Heap_Txt").GetComponent<Text>();

        m_TotalText = trans.Find("Total_Txt").GetComponent<Text>();

        Refresh();
    }

    void Update()
    {
        var nowTime = DateTime.Now;
        // Refreshes when the Seconds part of the elapsed span is 1 or more.
        if ((nowTime - m_LastTime).Seconds < 1)
            return;

        m_LastTime = nowTime;
        Refresh();
    }

    void Refresh()
    {
        var monoUse = Profiler.GetMonoUsedSizeLong();
        var monoHeap = Profiler.GetMonoHeapSizeLong();
        // Fraction of the Mono heap in use; 30 MB used of a 60 MB heap gives 0.5.
        var value = (float)monoUse/monoHeap;
        m_MonoSlider.value = value;
        m_MonoText.text = string.Format("Used: {0}  Heap: {1}", XUtility.FormatBytes(monoUse), XUtility.FormatBytes(monoHeap));

        // Lua figures update only while LuaEnvironment.Instance exists; otherwise they keep their
        // last values.
        if (LuaEnvironment.Instance != null)
        {
            var luaUse = LuaEnvironment.Instance.LuaEnv.Memroy * 1024; // convert to bytes
            // The peak only grows, so readings of 2048 bytes and then 1024 bytes give a slider
            // value of 0.5.
            if (luaUse > m_MaxLuaMemroy)
            {
                m_MaxLuaMemroy = luaUse;
            }

            value = (float)luaUse / m_MaxLuaMemroy;
            m_LuaSlider.value = value;
            m_LuaText.text = string.Format("  Cur: {0}\nHeap: {1}", XUtility.FormatBytes(luaUse), XUtility.FormatBytes(m_MaxLuaMemroy));
        }

        long totalUsed = Profiler.GetTotalAllocatedMemoryLong();
        long totalReserved = Profiler.GetTotalReservedMemoryLong();
        // Reserved memory not in use, shown between the allocated and reserved figures.
        long totalIdle = Profiler.GetTotalUnusedReservedMemoryLong();

        m_TotalText.text = string.Format("Allocated：{0}\nUnusedReserved：{1}\nReserved：{2}", XUtility.FormatBytes(totalUsed), XUtility.FormatBytes(totalIdle), XUtility.FormatBytes(totalReserved));
    }
}
