/*
 * Builds a tab bar from m_MenuList, where each entry holds a tab label and the name of a view.
 * Selecting a tab switches the viewport to that view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using XGUI;

public class XProfilerObjectPoolPage : MonoBehaviour
{
    /// <summary>
    /// Index 0 of each entry is the label and index 1 is the view name passed to
    /// XViewport.activeView.
    /// </summary>
    private List<string[]> m_MenuList = new List<string[]>()
    {
        new string[]{"CShrapPool", "ObjectPoolCsharpPage"},
        new string[]{"GOP", "ObjectPoolGOPPage"},
    };

    private XListView m_ListView;
    private XViewport m_Viewport;

    void Start()
    {
        var trans = transform;
        m_ListView = trans.Find("Tabs").GetComponent<XListView>();
        m_Viewport = trans.Find("Viewport").GetComponent<XViewport>();
        m_ListView.onUpdateRenderer.AddListener(OnMenuRenderer);
        m_ListView.dataCount = m_MenuList.Count;
    }

    void OnMenuRenderer(XListView.ListItemRenderer renderer)
    {
        renderer.transform.Find("Text").GetComponent<Text>().text = m_MenuList[renderer.index][0];

        var button = renderer.gameObject.GetComponent<XButton>();
        // Resetting before adding gives a tab that is rendered again a single handler.
        button.onSelect.RemoveAllListeners();
        button.onSelect.AddListener(() =>
        {
            OnTabClick(renderer);
        });

        // The first tab is marked selected whenever it is rendered.
        if (renderer.index == 0)
        {
            button.isSelected = true;
        }
    }

    void OnTabClick(XListView.ListItemRenderer renderer)
    {
        var item = m_MenuList[renderer.index];
        // An entry that holds only a label does nothing when clicked.
        if (item.Length > 1)
        {
            m_Viewport.activeView = item[1];
        }
    }
}
