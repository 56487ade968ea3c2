/*
 * Shows network profiling data in two sortable list views, one for string-keyed invoke entries and
 * one for int-keyed call entries, plus a line with the total sent and received bytes. Start finds
 * the UI parts, hooks up the row renderers and header toggles, then calls Refresh. Refresh copies
 * NetworkProfiler's collections into this page's own lists and sorts them by the column each
 * header chose. It then tells each list view how many rows to draw. The row renderers read those
 * lists by row index, and Update repeats Refresh on a timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Network;
using XGUI;

public class XProfilerNetworkPage : MonoBehaviour
{
    /// <summary>
    /// Time of the last timed Refresh; it starts at construction, so the first timed refresh waits
    /// as long as later ones.
    /// </summary>
    private DateTime m_LastTime = DateTime.Now;
    private Toggle m_EnableNetworkProfiler;

    private XListView m_InvokeList;
    /// <summary>
    /// Sorted snapshot that the invoke list view renders from; it is created on the first Refresh
    /// and reused after that.
    /// </summary>
    private List<KeyValuePair<string, NetworkProfiler.InvokeInfo>> m_InvokeListDatas;

    private XListView m_CallList;
    private List<KeyValuePair<int, NetworkProfiler.CallInfo>> m_CallListDatas;

    private Text m_TotalText;

    /// <summary>
    /// Column chosen in the invoke header (0 name, 1 call count, 2 time, 3 bytes); it stays 0 until
    /// a header toggle turns on.
    /// </summary>
    private int m_InvokeSortIdx;
    private int m_CallSortIdx;

    void Start()
    {
        var trans = transform;
        m_EnableNetworkProfiler = trans.Find("Toggle").GetComponent<Toggle>();
        m_EnableNetworkProfiler.onValueChanged.AddListener(OnEnableProfiler);
        // The listener is added before isOn is set, so a change from off to on reaches
        // OnEnableProfiler and the profiler starts with the page.
        m_EnableNetworkProfiler.isOn = true;

        m_InvokeList = trans.Find("Horizontal Layout/ListView").GetComponent<XListView>();
        // Renderers are hooked up before the Refresh at the end of Start, so its ForceRefresh
        // calls can fill rows.
        m_InvokeList.onUpdateRenderer.AddListener(OnInvokeRenderer);

        m_CallList = trans.Find("Horizontal Layout/ListView_call").GetComponent<XListView>();
        m_CallList.onUpdateRenderer.AddListener(OnCallRenderer);

        m_TotalText = trans.Find("TotalText").GetComponent<Text>();

        InitHeadButtons();

        Refresh();
    }

    void InitHeadButtons()
    {
        var trans = transform;
        Toggle[] toggles = new Toggle[] {
            trans.Find("Horizontal Layout/ListView/Head/Button_name").GetComponent<Toggle>(),
            trans.Find("Horizontal Layout/ListView/Head/Button_num").GetComponent<Toggle>(),
            trans.Find("Horizontal Layout/ListView/Head/Button_time").GetComponent<Toggle>(),
            trans.Find("Horizontal Layout/ListView/Head/Button_bytes").GetComponent<Toggle>(),
        };

        Toggle[] toggles_call = new Toggle[] {
            trans.Find("Horizontal Layout/ListView_call/Head/Button_name").GetComponent<Toggle>(),
            trans.Find("Horizontal Layout/ListView_call/Head/Button_num").GetComponent<Toggle>(),
            trans.Find("Horizontal Layout/ListView_call/Head/Button_time").GetComponent<Toggle>(),
            trans.Find("Horizontal Layout/ListView_call/Head/Button_bytes").GetComponent<Toggle>(),
        };

        for (int i = 0; i < toggles.Length; i++)
        {
            // Per-iteration copy of the loop index: each lambda captures its own idx, so the third
            // toggle sets sort index 2 rather than the loop's final value.
            int idx = i;
            toggles[i].onValueChanged.AddListener((bool value) =>
            {
                // Only a toggle turning on changes the sort; a toggle turning off fires with false
                // and is ignored.
                if (value)
                {
                    m_InvokeSortIdx = idx;
                    Refresh();
                }
            });
        }

        for (int i = 0; i < toggles_call.Length; i++)
        {
            int idx = i;
            toggles_call[i].onValueChanged.AddListener((bool value) =>
            {
                if (value)
                {
                    m_CallSortIdx = idx;
                    Refresh();
                }
            });
        }
    }

    void OnCallRenderer(XListView.ListItemRenderer renderer)
    {
        // renderer.index points into the list that Refresh last built, and dataCount came from
        // that same list, so the index stays in range.
        var data = m_CallListDatas[renderer.index].Value;
        renderer.transform.Find("Horizontal Layout/Text_name").GetComponent<Text>().text = data.p_MsgName;
        renderer.transform.Find("Horizontal Layout/Text_num").GetComponent<Text>().text = data.p_CallNum.ToString();
        // "f2" prints two decimals, so 3.14159 becomes "3.14".
        renderer.transform.Find("Horizontal Layout/Text_time").GetComponent<Text>().text = data.p_TotalTime.ToString("f2");
        renderer.transform.Find("Horizontal Layout/Text_bytes").GetComponent<Text>().text = XUtility.FormatBytes((long)data.p_TotalReceiverSize);
    }

    void OnInvokeRenderer(XListView.ListItemRenderer renderer)
    {
        var data = m_InvokeListDatas[renderer.index].Value;
        renderer.transform.Find("Horizontal Layout/Text_name").GetComponent<Text>().text = data.p_MsgName;
        renderer.transform.Find("Horizontal Layout/Text_num").GetComponent<Text>().text = data.p_CallNum.ToString();
        // The time column shows network time, then total time; the bytes column below shows
        // request size, then received size.
        renderer.transform.Find("Horizontal Layout/Text_time").GetComponent<Text>().text = data.p_NetTotalTime.ToString("f2") + " / " + data.p_TotalTime.ToString("f2");
        renderer.transform.Find("Horizontal Layout/Text_bytes").GetComponent<Text>().text = string.Format("{0} / {1}", XUtility.FormatBytes((long)data.p_ReqSize), XUtility.FormatBytes((long)data.p_ReceiverSize));
    }

    void OnEnableProfiler(bool value)
    {
        NetworkProfiler.Enabled = value;
    }

    void Update()
    {
        var nowTime = DateTime.Now;
        // Refreshes only when the Seconds part of the elapsed span is more than 5, for example 6
        // seconds after the last refresh.
        if ((nowTime - m_LastTime).Seconds <= 5)
            return;

        Refresh();
        // m_LastTime moves only when a refresh runs, so skipped frames keep measuring from the
        // same point.
        m_LastTime = nowTime;
    }

    void Refresh()
    {
        // Copying into a list of its own lets this page sort and index without reordering the
        // profiler's collections; later calls clear and refill the same list instead of allocating
        // a new one.
        if (m_InvokeListDatas == null)
        {
            m_InvokeListDatas = new List<KeyValuePair<string, NetworkProfiler.InvokeInfo>>(NetworkProfiler.allInvokeInfo);
        }
        else
        {
            m_InvokeListDatas.Clear();
            m_InvokeListDatas.AddRange(NetworkProfiler.allInvokeInfo);
        }

        if (m_CallListDatas == null)
        {
            m_CallListDatas = new List<KeyValuePair<int, NetworkProfiler.CallInfo>>(NetworkProfiler.allCallInfo);
        }
        else
        {
            m_CallListDatas.Clear();
            m_CallListDatas.AddRange(NetworkProfiler.allCallInfo);
        }
        
        // Sorting has to come before setting dataCount and calling ForceRefresh, so that rows
        // render in the chosen order.
        m_InvokeListDatas.Sort(OnSortInvoke);
        m_CallListDatas.Sort(OnSortCall);

        m_InvokeList.dataCount = m_InvokeListDatas.Count;
        m_InvokeList.ForceRefresh();

        m_CallList.dataCount = m_CallListDatas.Count;
        m_CallList.ForceRefresh();

        m_TotalText.text = string.Format("Total Sender/Receiver：{0} / {1}",
            XUtility.FormatBytes(NetworkProfiler.totalSenderBytes),
            XUtility.FormatBytes(NetworkProfiler.totalReceiverBytes)
        );
    }

    /// <summary>
    /// Compares y to x, so every column sorts largest first: call counts 3 and 7 give 7, then 3.
    /// Index 0, or any value not handled below, sorts by message name, also in descending order.
    /// </summary>
    int OnSortCall(KeyValuePair<int, NetworkProfiler.CallInfo> x, KeyValuePair<int, NetworkProfiler.CallInfo> y)
    {
        if (m_CallSortIdx == 1)
        {
            return y.Value.p_CallNum.CompareTo(x.Value.p_CallNum);
        }
        else if (m_CallSortIdx == 2)
        {
            return y.Value.p_TotalTime.CompareTo(x.Value.p_TotalTime);
        }
        else if (m_CallSortIdx == 3)
        {
            return y.Value.p_TotalReceiverSize.CompareTo(x.Value.p_TotalReceiverSize);
        }
        return y.Value.p_MsgName.CompareTo(x.Value.p_MsgName);
    }

    /// <summary>
    /// Same ordering as OnSortCall, except that the bytes column here sorts by received size only,
    /// not by request size.
    /// </summary>
    int OnSortInvoke(KeyValuePair<string, NetworkProfiler.InvokeInfo> x, KeyValuePair<string, NetworkProfiler.InvokeInfo> y)
    {
        if (m_InvokeSortIdx == 1)
        {
            return y.Value.p_CallNum.CompareTo(x.Value.p_CallNum);
        }
        else if (m_InvokeSortIdx == 2)
        {
            return y.Value.p_TotalTime.CompareTo(x.Value.p_TotalTime);
        }
        else if (m_InvokeSortIdx == 3)
        {
            return y.Value.p_ReceiverSize.CompareTo(x.Value.p_ReceiverSize);
        }
        return y.Value.p_MsgName.CompareTo(x.Value.p_MsgName);
    }
}
