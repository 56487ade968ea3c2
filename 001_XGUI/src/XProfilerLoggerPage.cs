/*
 * Captures Unity log messages into static lists and shows them in a filtered, colour-coded list
 * with a details pane for the selected entry. EnableLogger subscribes OnlogMessageReceived, which
 * appends each message to s_RecordLogs and, when the current filter passes, to s_ShowRecordLogs,
 * then raises s_IsChange. Update turns that flag into one list-view resize per frame, however many
 * messages arrived. The filter buttons rebuild the shown list from the full record. Because the
 * lists and filter are static, capture can run before this page is created, and OnDestroy empties
 * them and unsubscribes.
 */
using System;
using System.Collections.Generic;
using XGUI;
using UnityEngine;
using UnityEngine.UI;

public class XProfilerLoggerPage : MonoBehaviour
{
    /// <summary>
    /// One captured log entry; instances are reused through s_Pool.
    /// </summary>
    public class LoggerInfo
    {
        public string p_Message;
        public string p_StackTrace;
        public LogType p_LogType;
    }

    /// <summary>
    /// Cap on s_RecordLogs: once it holds 999 entries, the oldest is evicted before each new one is
    /// added.
    /// </summary>
    public static int m_MaxLogNum = 999;
    public static ObjectPool<LoggerInfo> s_Pool = new ObjectPool<LoggerInfo>();
    /// <summary>
    /// Every captured entry in arrival order, whatever the filter.
    /// </summary>
    public static List<LoggerInfo> s_RecordLogs = new List<LoggerInfo>();
    /// <summary>
    /// The filtered subset that list rows index into, kept in the same order as s_RecordLogs.
    /// </summary>
    public static List<LoggerInfo> s_ShowRecordLogs = new List<LoggerInfo>();

    /// <summary>
    /// Set by capture, filtering and clearing, and consumed in Update, so the list view is resized
    /// from the main loop rather than from the log callback.
    /// </summary>
    static bool s_IsChange = false;
    static bool s_IsEnableLogger = false;
    private DateTime m_LastTime;
    private XListView m_LogList;
    private Text m_DetailsText;
    /// <summary>
    /// 0 shows all entries, 1 Log only, 2 Warning only, 3 Error, Assert and Exception; btn0 to btn3
    /// select these.
    /// </summary>
    private static int m_FilterIndex = 0;

    private XScrollRect m_XScroll;

    public static void EnableLogger()
    {
        s_IsEnableLogger = true;
        Application.logMessageReceived += OnlogMessageReceived;
    }

    /// <summary>
    /// Unsubscribes only when EnableLogger has run at some point.
    /// </summary>
    public static void DisabledLogger()
    {
        if (s_IsEnableLogger)
        {
            Application.logMessageReceived -= OnlogMessageReceived;
        }
    }

    static void OnlogMessageReceived(string condition, string stackTrace, LogType type)
    {
        // The oldest entry goes back to the pool and is dropped from both lists, so no row keeps
        // showing an object the pool can hand out again.
        if (s_RecordLogs.Count >= m_MaxLogNum)
        {
            s_Pool.Release(s_RecordLogs[0]);
            if (s_ShowRecordLogs.Contains(s_RecordLogs[0]))
            {
                s_ShowRecordLogs.Remove(s_RecordLogs[0]);
            }
            s_RecordLogs.RemoveAt(0);
        }

        // Longer messages keep only their first 1999 characters; a 5000-character message is
        // stored as 1999. The stack trace is stored whole.
        const int maxStringLength = 2000;

        if (condition.Length > maxStringLength)
        {
            condition = condition.Substring(0, maxStringLength - 1);
        }

        var data = s_Pool.Get();
        data.p_Message = condition;
        data.p_StackTrace = stackTrace;
        data.p_LogType = type;
        s_RecordLogs.Add(data);
        // An entry that fails the filter still stays in s_RecordLogs and appears later if
        // FilterLog runs with a filter that matches it.
        if(isCanShow(type))
        {
            s_ShowRecordLogs.Add(data);
            s_IsChange = true;
        }
    }

    /// <summary>
    /// Applies the same rules as FilterLog, which must stay in step with it; any index outside 0 to
    /// 3 shows nothing.
    /// </summary>
    static bool isCanShow(LogType logType)
    {
        if(m_FilterIndex == 0)
        {
            return true;
        }
        else if(m_FilterIndex == 1)
        {
            if(logType == LogType.Log)
            {
                return true;
            }
        }
        else if (m_FilterIndex == 2)
        {
            if (logType == LogType.Warning)
            {
                return true;
            }
        }
        else if (m_FilterIndex == 3)
        {
            if (logType == LogType.Error
                || logType == LogType.Assert
                || logType == LogType.Exception)
            {
                return true;
            }
        }
        return false;
    }

    void Start()
    {
        Transform trans = this.transform;

        m_LogList = trans.Find("Horizontal Layout/ListView").GetComponent<XListView>();
        m_XScroll = trans.Find("Horizontal Layout/ListView").GetComponent<XScrollRect>();
        m_LogList.onUpdateRenderer.AddListener(OnUpdateRenderer);

        m_DetailsText = trans.Find("Horizontal Layout/Scroll View/Viewport/Content").GetComponent<Text>();

        trans.Find("Horizontal Layout/Buttons/top").GetComponent<XButton>().onClick.AddListener(ScrollTop);
        trans.Find("Horizontal Layout/Buttons/bottom").GetComponent<XButton>().onClick.AddListener(ScrollBottom);
        trans.Find("Horizontal Layout/Buttons/clear").GetComponent<XButton>().onClick.AddListener(ClearList);
        // btn0 to btn3 map to filter indices 0 to 3; btn0 starts selected to match the default
        // filter 0.
        for (int i = 0; i < 4; i++)
        {
            var btn = trans.Find("Horizontal Layout/Buttons/btn" + i).GetComponent<XButton>();
            if (i == 0)
            {
                btn.onSelect.AddListener(() => { OnClickFilter(0); });
                btn.isSelected = true;
            }
            else if (i == 1)
            {
                btn.onSelect.AddListener(() => { OnClickFilter(1); });
            }
            else if (i == 2)
            {
                btn.onSelect.AddListener(() => { OnClickFilter(2); });
            }
             else if (i == 3)
            {
                btn.onSelect.AddListener(() => { OnClickFilter(3); });
            }                       
        }
    }

    void OnUpdateRenderer(XListView.ListItemRenderer renderer)
    {
        // The bound check covers rows whose index is past a shown list that has shrunk before the
        // next Update has resized the view.
        if (renderer.index < s_ShowRecordLogs.Count && renderer.index >= 0)
        {
            var data = s_ShowRecordLogs[renderer.index];
            // Errors, asserts and exceptions are red, warnings yellow and anything else white,
            // e.g. "<color=#FF0000>message</color>" for an error.
            var str = "<color=#{0}>{1}</color>";
            if (data.p_LogType == LogType.Error || data.p_LogType == LogType.Assert || data.p_LogType == LogType.Exception)
            {
                str = string.Format(str, ColorUtility.ToHtmlStringRGB(Color.red), data.p_Message);
            }
            else if (data.p_LogType == LogType.Warning)
            {
                str = string.Format(str, ColorUtility.ToHtmlStringRGB(Color.yellow), data.p_Message);
            }
            else
            {
                str = string.Format(str, ColorUtility.ToHtmlStringRGB(Color.white), data.p_Message);
            }
            renderer.transform.Find("Text").GetComponent<Text>().text = str;
            var toggle = renderer.gameObject.GetComponent<Toggle>();
            // Rows are reused, so handlers from an earlier entry are removed before binding this
            // one; only a toggle turning on shows details.
            toggle.onValueChanged.RemoveAllListeners();
            toggle.onValueChanged.AddListener(v => { if (v) OnSelected(data); });
        }
    }

    void OnSelected(LoggerInfo data)
    {
        // The details pane shows the message, a blank line, then the stack trace.
        var str = string.Format("{0}\n\n{1}", data.p_Message, data.p_StackTrace);
        m_DetailsText.text = str;
    }

    void OnClickFilter(int filterIndex)
    {
        m_FilterIndex = filterIndex;
        FilterLog();
    }

    void FilterLog()
    {
        // The list is rebuilt from scratch, so the order follows s_RecordLogs for every filter.
        s_ShowRecordLogs.Clear();
        if (m_FilterIndex == 0)
        {
            for (int i = 0; i < s_RecordLogs.Count; i++)
            {
                s_ShowRecordLogs.Add(s_RecordLogs[i]);
            }
        }
        else if (m_FilterIndex == 1)
        {
            for (int i = 0; i < s_RecordLogs.Count; i++)
            {
                if(s_RecordLogs[i].p_LogType == LogType.Log)
                {
                    s_ShowRecordLogs.Add(s_RecordLogs[i]);
                }
            }
        }
        else if (m_FilterIndex == 2)
        {
            for (int i = 0; i < s_RecordLogs.Count; i++)
            {
                if (s_RecordLogs[i].p_LogType == LogType.Warning)
                {
                    s_ShowRecordLogs.Add(s_RecordLogs[i]);
                }
            }
        }
        else if (m_FilterIndex == 3)
        {
            for (int i = 0; i < s_RecordLogs.Count; i++)
            {
                if (s_RecordLogs[i].p_LogType == LogType.Error
                    || s_RecordLogs[i].p_LogType == LogType.Assert
                     || s_RecordLogs[i].p_LogType == LogType.Exception)
                {
                    s_ShowRecordLogs.Add(s_RecordLogs[i]);
                }
            }
        }
        s_IsChange = true;
    }

    void ScrollTop()
    {
        m_XScroll.ScrollToTop(0.1f);
    }

    void ScrollBottom()
    {
        m_XScroll.ScrollToBottom(0.1f);
    }

    void ClearList()
    {
        // Both lists are emptied and the flag shrinks the view to zero rows on the next Update.
        s_ShowRecordLogs.Clear();
        s_RecordLogs.Clear();
        s_IsChange = true;
    }

    void Update()
    {
        if (s_IsChange)
        {
            Refresh();

            s_IsChange = false;
        }
    }

    void Refresh()
    {
        // Setting dataCount is how the list view learns the new row count.
        m_LogList.dataCount = s_ShowRecordLogs.Count;
    }

    void OnDestroy()
    {
        // The static record outlives the component, so it and the pool are emptied here, and
        // capture stops with the page.
        s_ShowRecordLogs.Clear();
        s_RecordLogs.Clear();
        s_Pool.ClearAll();

        Application.logMessageReceived -= OnlogMessageReceived;
    }
}
