/*
 * Top-level profiler menu. It lists m_MenuList as tabs, using each entry's first element as the
 * label, and when a tab is selected it makes the XViewport show the view named by the second
 * element. The first tab is marked selected when it renders.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using XGUI;


public class XProfilerMainView : MonoBehaviour
{
    List<string[]> m_MenuList = new List<string[]>()
    {
        new string[]{ "设备信息", "DeviceInfo" },
        new string[]{ "功能视图", "ModuleAllView" },
        new string[]{ "日志", "LoggerPage" },
        new string[]{ "网络", "NetworkPage" },
        new string[]{ "资源", "AssetPage" },
        new string[]{ "对象池", "ObjectPoolPage" },
        new string[]{ "LUA", "LuaPage" },
        new string[]{ "调试", "DebugPage" },
    };

    Transform m_Transform;
    XListView m_ListViewMenu;
    XViewport m_Viewport;

    void Start()
    {
        m_Transform = this.transform;
        m_ListViewMenu = m_Transform.Find("ListView").GetComponent<XListView>();
        m_ListViewMenu.dataCount = m_MenuList.Count;
        m_ListViewMenu.onUpdateRenderer.AddListener(OnMenuRenderer);
        m_Viewport = m_Transform.Find("Viewport").GetComponent<XViewport>();
    }

    void OnMenuRenderer(XListView.ListItemRenderer renderer)
    {
        renderer.transform.Find("Text").GetComponent<Text>().text = m_MenuList[renderer.index][0];

        var btn = renderer.gameObject.GetComponent<XButton>();
        // Rows are reused, so old listeners are removed first; the lambda captures the renderer,
        // so OnTabClick reads the row's index at click time.
        btn.onSelect.RemoveAllListeners();
        btn.onSelect.AddListener(() => OnTabClick(renderer));
        if (renderer.index == 0)
        {
            btn.isSelected = true;
        }
    }

    void OnTabClick(XListView.ListItemRenderer renderer)
    {
        var cfg = m_MenuList[renderer.index];
        // An entry without a view name leaves the current view unchanged.
        if (cfg.Length > 1)
        {
            m_Viewport.activeView = cfg[1];
        }
    }
}
