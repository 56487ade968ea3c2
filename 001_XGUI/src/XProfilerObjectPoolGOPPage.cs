/*
 * Lists the pools in GopManager.Instance.allPool, keyed by name, in a sortable view. When a pool
 * row is toggled on, a second view lists that pool's poolMap entries with the length of each
 * entry's queue. Refresh rebuilds and sorts the pool list on Start, on header changes and every
 * few seconds from Update, and does nothing outside play mode. The second list changes only
 * through a pool row's toggle.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using XGUI;

public class XProfilerObjectPoolGOPPage : MonoBehaviour
{
    private DateTime m_LastTime = DateTime.Now;

    //std list
    private List<KeyValuePair<string, GameObjectPool>> m_AllPoolDataList;
    /// <summary>
    /// Entries of the selected pool's poolMap: each holds a key and the queue of GameObjectInfo
    /// kept under that key.
    /// </summary>
    private List<KeyValuePair<string, Queue<GameObjectPool.GameObjectInfo>>> m_ObjectTypeListDatas;

    private XListView m_AllObjectPoolList;
    private XListView m_PoolObjectTypeList;

    /// <summary>
    /// 0 sorts by pool name and 1 by typeCount, following the header toggle order.
    /// </summary>
    private int m_AllObjectPoolSortIdx;
    private int m_PoolObjectSortIdx;

    void Start()
    {
        var trans = transform;
        m_AllObjectPoolList = trans.Find("Horizontal Layout/ListView").GetComponent<XListView>();
        m_AllObjectPoolList.onUpdateRenderer.AddListener(OnAllPoolRenderer);

        m_PoolObjectTypeList = trans.Find("Horizontal Layout/ListView_2").GetComponent<XListView>();
        m_PoolObjectTypeList.onUpdateRenderer.AddListener(OnAllObjectRenderer);

        InitHeadButtons();

        Refresh();
    }

    void InitHeadButtons()
    {
        var trans = transform;
        Toggle[] toggles = new Toggle[] {
            trans.Find("Horizontal Layout/ListView/Head/Button_name").GetComponent<Toggle>(),
            trans.Find("Horizontal Layout/ListView/Head/Button_num").GetComponent<Toggle>(),
        };

        for (int i = 0; i < toggles.Length; i++)
        {
            // Per-iteration copy, so each lambda sets its own column index.
            int idx = i;
            toggles[i].onValueChanged.AddListener((bool value) =>
            {
                if (value)
                {
                    m_AllObjectPoolSortIdx = idx;
                    Refresh();
                }
            });
        }
    }

    void OnAllObjectRenderer(XListView.ListItemRenderer renderer)
    {
        var data = m_ObjectTypeListDatas[renderer.index];
        renderer.transform.Find("Horizontal Layout/Text_name").GetComponent<Text>().text = data.Key;
        // The num column is the queue length, so a queue holding 3 entries shows "3".
        renderer.transform.Find("Horizontal Layout/Text_num").GetComponent<Text>().text = data.Value.Count.ToString();
    }

    void OnAllPoolRenderer(XListView.ListItemRenderer renderer)
    {
        var info = m_AllPoolDataList[renderer.index];
        renderer.transform.Find("Horizontal Layout/Text_name").GetComponent<Text>().text = info.Key;
        renderer.transform.Find("Horizontal Layout/Text_num").GetComponent<Text>().text = info.Value.typeCount.ToString();

        var toggle = renderer.gameObject.GetComponent<Toggle>();
        // Clearing first leaves one listener per row, tied to the pool the row shows now.
        toggle.onValueChanged.RemoveAllListeners();
        toggle.onValueChanged.AddListener((bool v) => {
            if (v)
            {
                RefreshPoolTypeList(info);
            }
        });
    }

    void RefreshPoolTypeList(KeyValuePair<string, GameObjectPool> data)
    {
        if (m_ObjectTypeListDatas == null)
        {
            // The set of entries stays fixed until a row's toggle turns on again; queue counts are
            // read only when rows render.
            m_ObjectTypeListDatas = new List<KeyValuePair<string, Queue<GameObjectPool.GameObjectInfo>>>(data.Value.poolMap);
        }
        else
        {
            m_ObjectTypeListDatas.Clear();
            m_ObjectTypeListDatas.AddRange(data.Value.poolMap);
        }

        m_PoolObjectTypeList.dataCount = m_ObjectTypeListDatas.Count;
        m_PoolObjectTypeList.ForceRefresh();
    }

    void Update()
    {
        var nowTime = DateTime.Now;
        if ((nowTime - m_LastTime).Seconds <= 5)
            return;

        Refresh();
        m_LastTime = nowTime;
    }

    void Refresh()
    {
        // Outside play mode this skips GopManager entirely and leaves the list as it was.
        if (!Application.isPlaying)
            return;

        if (m_AllPoolDataList == null)
        {
            m_AllPoolDataList = new List<KeyValuePair<string, GameObjectPool>>(GopManager.Instance.allPool);
        }
        else
        {
            m_AllPoolDataList.Clear();
            m_AllPoolDataList.AddRange(GopManager.Instance.allPool);
        }

        m_AllPoolDataList.Sort(OnSortAllPool);

        m_AllObjectPoolList.dataCount = m_AllPoolDataList.Count;
        m_AllObjectPoolList.ForceRefresh();
    }

    /// <summary>
    /// Descending order: typeCounts of 2 and 5 put the pool with 5 first, and names also sort from
    /// highest to lowest.
    /// </summary>
    int OnSortAllPool(KeyValuePair<string, GameObjectPool> x, KeyValuePair<string, GameObjectPool> y)
    {
        if (m_AllObjectPoolSortIdx == 1)
        {
            return y.Value.typeCount.CompareTo(x.Value.typeCount);
        }
        return y.Key.CompareTo(x.Key);
    }
}
