/*
 * Turns m_MenuList into a tab strip. Start wires OnMenuRenderer to the list view and sets its item
 * count. Each rendered item shows its row's first entry as its label, and selecting it makes
 * OnTabClick set the viewport's active view to the row's second entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class XProfilerAssetPage : MonoBehaviour
{
    private List<string[]> m_MenuList = new List<string[]>()
    {
        new string[]{ "AssetCache", "AssetCachePage" },
        new string[]{ "AssetBundle", "AssetBundlePage" },
    };
    private XGUI.XListView m_ListView;
    private XGUI.XViewport m_Viewport;

    private void Start()
    {
        var root = transform;
        m_ListView = root.Find("Tabs").GetComponent<XGUI.XListView>();
        m_Viewport = root.Find("Viewport").GetComponent<XGUI.XViewport>();
        m_ListView.onUpdateRenderer.AddListener(OnMenuRenderer);
        m_ListView.dataCount = m_MenuList.Count;
    }

    private void OnMenuRenderer(XGUI.XListView.ListItemRenderer renderer)
    {
        renderer.transform.Find("Text").GetComponent<Text>().text = m_MenuList[renderer.index][0];
        var button = renderer.gameObject.GetComponent<XGUI.XButton>();
        // Renderers are reused, so old handlers are cleared before this index is bound; item 0 is
        // marked selected when it renders.
        button.onSelect.RemoveAllListeners();
        button.onSelect.AddListener(() => OnTabClick(renderer));
        if (renderer.index == 0)
        {
            button.isSelected = true;
        }
    }

    private void OnTabClick(XGUI.XListView.ListItemRenderer renderer)
    {
        var menuItem = m_MenuList[renderer.index];
        if (menuItem.Length > 1)
        {
            m_Viewport.activeView = menuItem[1];
        }
    }
}
