/*
 * Shows a Lua memory snapshot as a sortable table. Refresh runs the Lua expression perf.snapshot()
 * and copies the entry tables it returns into m_ListDatas, which OnRenderer reads row by row. It
 * runs on Start and on every later enable; OnEnable skips it until Start has found the list. The
 * five header toggles set m_SortIdx, sort the cached entries in place and redraw the rows.
 */
using System;
using System.Collections.Generic;
using XLua;
using UnityEngine;
using XGUI;
using UnityEngine.UI;

public class XProfilerLuaMemoryPage : MonoBehaviour
{
    /// <summary>
    /// Indexed by an entry's "type" minus one, so type 1 shows GLOBAL and type 4 shows LOCAL.
    /// </summary>
    private string[] TYPE_NAME = new string[]{
        "GLOBAL",
        "REGISTRY",
        "UPVALUE",
        "LOCAL",
    };

    private XListView m_List;
    private List<LuaTable> m_ListDatas = new List<LuaTable>();
    private int m_SortIdx;

    // Use this for initialization
    void Start()
    {
        Transform trans = this.transform;

        m_List = trans.Find("Horizontal Layout/ListView").GetComponent<XListView>();
        m_List.onUpdateRenderer.AddListener(OnRenderer);

        InitHeadButtons();

        Refresh();
    }

    public void OnEnable()
    {
        if (m_List == null) return;

        Refresh();
    }

    private void InitHeadButtons()
    {
        Transform trans = this.transform;

        var btns = new Toggle[]
        {
            trans.Find("Horizontal Layout/ListView/Head/Button_1").GetComponent<Toggle>(),
            trans.Find("Horizontal Layout/ListView/Head/Button_2").GetComponent<Toggle>(),
            trans.Find("Horizontal Layout/ListView/Head/Button_3").GetComponent<Toggle>(),
            trans.Find("Horizontal Layout/ListView/Head/Button_4").GetComponent<Toggle>(),
            trans.Find("Horizontal Layout/ListView/Head/Button_5").GetComponent<Toggle>(),
        };

        for (int i = 0; i < btns.Length; ++i)
        {
          // A per-iteration copy, so each listener keeps its own toggle index instead of the final
          // loop value.
          int idx = i;
          btns[i].onValueChanged.AddListener(value => {
              if (value)
              {
                  m_SortIdx = idx;

                  UpdateSort();
              }
          });
        }
    }

    private void OnRenderer(XListView.ListItemRenderer renderer)
    {
        LuaTable data = m_ListDatas[renderer.index];

        renderer.transform.Find("Horizontal Layout/Text_1").GetComponent<Text>().text = data.Get<string>("name");
        renderer.transform.Find("Horizontal Layout/Text_2").GetComponent<Text>().text = data.Get<int>("size")
            .ToString();
        renderer.transform.Find("Horizontal Layout/Text_3").GetComponent<Text>().text = TYPE_NAME[data.Get<int>("type") - 1];
        renderer.transform.Find("Horizontal Layout/Text_4").GetComponent<Text>().text = data.Get<string>("pointer");

        string used_in = data.Get<string>("used_in");

        // Removes LuaLoader.LuaPath from the text so that only the shorter relative paths remain.
        used_in = used_in.Replace(LuaLoader.LuaPath, "");

        // Text over 1000 characters is cut to its first 100; a 1001-character string shows 100
        // characters, while a 900-character one is shown whole.
        if (used_in.Length > 1000)
        {
            used_in = used_in.Substring(0, 100);
        }

        renderer.transform.Find("Horizontal Layout/Text_5").GetComponent<Text>().text = used_in;
    }

    private void Refresh()
    {
        if (LuaEnvironment.Instance != null && LuaEnvironment.Instance.LuaEnv != null)
        {
            var res = LuaEnvironment.Instance.LuaEnv.DoString("return perf.snapshot()");

            // An empty result leaves the previous entries on screen.
            if (res.Length == 0) return;

            var snapshot = res[0] as LuaTable;
            
            if (snapshot != null)
            {
              // The list is cleared only once a snapshot table has arrived.
              m_ListDatas.Clear();

              snapshot.ForEach<int, LuaTable>((idx, data) =>
              {
                  m_ListDatas.Add(data);
              });

              // Fresh data appears in snapshot order until a header toggle sorts it again.
              m_List.dataCount = m_ListDatas.Count;

              // The snapshot table is released once its entry tables have been collected; the
              // entries are kept for rendering and sorting.
              snapshot.Dispose();
            }
        }
    }

    private void UpdateSort()
    {
        m_ListDatas.Sort(OnSort);

        m_List.ForceRefresh();
    }

    /// <summary>
    /// Every order is descending: 1 sorts by size, 2 by type, and any other index (toggles 0, 3 and
    /// 4) by name.
    /// </summary>
    private int OnSort(LuaTable x, LuaTable y)
    {
        if (m_SortIdx == 1) // size
        {
            return y.Get<int>("size").CompareTo(x.Get<int>("size"));
        }
        else if (m_SortIdx == 2) // type
        {
            return y.Get<int>("type").CompareTo(x.Get<int>("type"));
        }
        else // name
        {
            return y.Get<string>("name").CompareTo(x.Get<string>("name"));
        }
    }
}
