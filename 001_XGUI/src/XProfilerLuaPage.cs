/*
 * Builds the Lua section's tab strip from m_MenuList. Each row shows its entry's label, and
 * selecting the row switches the XViewport to the view named by the entry's second element. The
 * first tab is marked selected when it renders.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XGUI;
using UnityEngine.UI;

public class XProfilerLuaPage : MonoBehaviour
{
    private XListView m_ListView;
    private XViewport m_Viewport;
    /// <summary>
    /// Each entry is a label followed by a view name; an entry with only a label gives a tab that
    /// switches nothing.
    /// </summary>
    private List<string[]> m_MenuList = new List<string[]>()
    {
        new string[]{ "Memory", "LuaMemoryPage" },
    };

    private void Start()
    {
        var trans = this.transform;
        m_ListView = trans.Find("Tabs").GetComponent<XListView>();
        m_Viewport = trans.Find("Viewport").GetComponent<XViewport>();
        m_ListView.onUpdateRenderer.AddListener(OnMenuRenderer);
        m_ListView.dataCount = m_MenuList.Count;
    }

    private void OnMenuRenderer(XListView.ListItemRenderer renderer)
    {
        renderer.transform.Find("Text").GetComponent<Text>().text = m_MenuList[renderer.index][0];

        var btn = renderer.gameObject.GetComponent<XButton>();
        // Rows are reused, so old listeners are removed before binding this row.
        btn.onSelect.RemoveAllListeners();
        btn.onSelect.AddListener(() => OnTabClick(renderer));
        if (renderer.index == 0)
        {
            btn.isSelected = true;
        }
    }

    private void OnTabClick(XListView.ListItemRenderer renderer)
    {
        var cfg = m_MenuList[renderer.index];
        if (cfg.Length > 1)
        {
            m_Viewport.activeView = cfg[1];
        }
    }
}
