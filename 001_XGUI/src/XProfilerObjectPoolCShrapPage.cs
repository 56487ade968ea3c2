/*
 * Lists every pool in ObjectPoolStatic.s_AllObjectPool in a sortable view. When a pool row is
 * toggled on, a second view lists the objects held in that pool's collection. Refresh rebuilds and
 * sorts the pool list on Start, on header changes and on the timer in Update. The object list is
 * rebuilt only from a pool row's toggle, whose listener captures that row's pool when the row is
 * rendered.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using XGUI;

public class XProfilerObjectPoolCShrapPage : MonoBehaviour
{
    private DateTime m_LastTime = DateTime.Now;

    //std list
    private List<PoolInterface> m_AllPoolDataList;

    //base array
    private ArrayList m_ObjectListDatas;

    private XListView m_AllObjectPoolList;
    private XListView m_PoolObjectList;

    /// <summary>
    /// Pool sort column: 0 pool type name, 1 object type name, 2 inactive count, matching the
    /// header toggle order name, type, num.
    /// </summary>
    private int m_AllObjectPoolSortIdx;
    private int m_PoolObjectSortIdx;

    void Start()
    {
        var trans = transform;
        m_AllObjectPoolList = trans.Find("Horizontal Layout/ListView").GetComponent<XListView>();
        m_AllObjectPoolList.onUpdateRenderer.AddListener(OnAllPoolRenderer);

        m_PoolObjectList = trans.Find("Horizontal Layout/ListView_2").GetComponent<XListView>();
        m_PoolObjectList.onUpdateRenderer.AddListener(OnAllObjectRenderer);

        InitHeadButtons();

        Refresh();
    }

    void InitHeadButtons()
    {
        var trans = transform;
        Toggle[] toggles = new Toggle[] {
            trans.Find("Horizontal Layout/ListView/Head/Button_name").GetComponent<Toggle>(),
            trans.Find("Horizontal Layout/ListView/Head/Button_type").GetComponent<Toggle>(),
            trans.Find("Horizontal Layout/ListView/Head/Button_num").GetComponent<Toggle>(),
        };

        for (int i = 0; i < toggles.Length; i++)
        {
            // Per-iteration copy, so each toggle's lambda keeps its own index.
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
        // Shows each pooled object's runtime type name; rows index the list that
        // RefreshPoolObjectList last filled.
        var data = m_ObjectListDatas[renderer.index];
        renderer.transform.Find("Horizontal Layout/Text_name").GetComponent<Text>().text = data.GetType().ToString();
    }

    void OnAllPoolRenderer(XListView.ListItemRenderer renderer)
    {
        var info = m_AllPoolDataList[renderer.index];
        renderer.transform.Find("Horizontal Layout/Text_name").GetComponent<Text>().text = info.GetType().ToString();
        // The num column reads active count, then inactive count, for example "2/5".
        renderer.transform.Find("Horizontal Layout/Text_num").GetComponent<Text>().text = string.Format("{0}/{1}", info.countActive, info.countInactive);
        renderer.transform.Find("Horizontal Layout/Text_type").GetComponent<Text>().text = info.objectType.ToString();

        var toggle = renderer.gameObject.GetComponent<Toggle>();
        // Clearing first keeps a single listener on a row that is rendered again, and that
        // listener refers to the pool the row now shows.
        toggle.onValueChanged.RemoveAllListeners();
        toggle.onValueChanged.AddListener((bool v) => {
            if (v)
            {
                RefreshPoolObjectList(info.collection);
            }
        });
    }

    void RefreshPoolObjectList(ICollection collection)
    {
        if (m_ObjectListDatas == null)
        {
            // The object list is rebuilt in full on each call; an empty collection gives an empty
            // list and zero rows.
            m_ObjectListDatas = collection.Count > 0 ? new ArrayList(collection) : new ArrayList();
        }
        else
        {
            m_ObjectListDatas.Clear();
            if (collection.Count > 0)
            {
                // Reuses the existing ArrayList and copies items one at a time through the
                // non-generic enumerator.
                var it = collection.GetEnumerator();
                while (it.MoveNext())
                {
                    m_ObjectListDatas.Add(it.Current);
                }
            }
        }
        
        m_PoolObjectList.dataCount = m_ObjectListDatas.Count;
        m_PoolObjectList.ForceRefresh();
    }

    void Update()
    {
        var nowTime = DateTime.Now;
        // Refreshes only when the Seconds part of the elapsed span is more than 5.
        if ((nowTime - m_LastTime).Seconds <= 5)
            return;

        Refresh();
        m_LastTime = nowTime;
    }

    void Refresh()
    {
        if (m_AllPoolDataList == null)
        {
            m_AllPoolDataList = new List<PoolInterface>(ObjectPoolStatic.s_AllObjectPool);
        }
        else
        {
            m_AllPoolDataList.Clear();
            m_AllPoolDataList.AddRange(ObjectPoolStatic.s_AllObjectPool);
        }

        // Sorts before setting dataCount, so rows appear in the chosen order.
        m_AllPoolDataList.Sort(OnSortAllPool);

        m_AllObjectPoolList.dataCount = m_AllPoolDataList.Count;
        m_AllObjectPoolList.ForceRefresh();
    }

    /// <summary>
    /// Comparing y to x sorts in descending order: with inactive counts 1 and 4, the pool with 4
    /// comes first. Names are also descending.
    /// </summary>
    int OnSortAllPool(PoolInterface x, PoolInterface y)
    {
        if (m_AllObjectPoolSortIdx == 1)
        {
            return y.objectType.Name.CompareTo(x.objectType.Name);
        }
        else if (m_AllObjectPoolSortIdx == 2)
        {
            return y.countInactive.CompareTo(x.countInactive);
        }
        return y.GetType().Name.CompareTo(x.GetType().Name);
    }
}
