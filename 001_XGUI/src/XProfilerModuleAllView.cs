/*
 * Lists the view names registered in the Lua Context module's __allView table, sorted, with a
 * case-insensitive substring search, and opens or closes a view when its row is clicked. Start
 * reads the names once through the Lua environment. m_AllView keeps the full sorted list, and
 * m_SearchResult is the filtered copy that rows index into. OpenCloseView calls the Lua functions
 * GUIManager.getView, closeView and openView through the CSharpCallLua delegates declared here.
 */
using System;
using System.Collections.Generic;
using XLua;
using UnityEngine;
using XGUI;
using UnityEngine.UI;

/// <summary>
/// 功能视图
/// </summary>
public class XProfilerModuleAllView : MonoBehaviour
{
    /// <summary>
    /// 获取窗体
    /// </summary>
    [CSharpCallLua]
    public delegate LuaTable GetView(string name);
    /// <summary>
    /// 关闭窗体
    /// </summary>
    [CSharpCallLua]
    public delegate LuaTable CloseView(string name);
    /// <summary>
    /// 打开窗体
    /// </summary>
    [CSharpCallLua]
    public delegate LuaTable OpenView(string name);

    /// <summary>
    /// 视图一览表
    /// </summary>
    private List<string> m_AllView;
    /// <summary>
    /// 视图查询到的结果
    /// </summary>
    private List<string> m_SearchResult;
    private XListView m_ListView;
    private Text m_NumText;
    private InputField m_SearchText;

    private void Start()
    {
        // 50 is only the starting capacity, not a limit.
        this.m_AllView = new List<string>(50);

        this.m_ListView = this.transform.Find("ListView").GetComponent<XListView>();
        this.m_ListView.onUpdateRenderer.AddListener(this.OnUpdateItem);

        this.m_NumText = this.transform.Find("Count_Text").GetComponent<Text>();
        this.m_SearchText = this.transform.Find("InputField").GetComponent<InputField>();
        this.m_SearchText.onValueChanged.AddListener(this.OnSearchChange);

        // Without a Lua environment no names are loaded, and the count text shows 0.
        if (LuaEnvironment.Instance != null && LuaEnvironment.Instance.LuaEnv != null)
        {
            // DoString returns an array of results; the first is the Context table. Only the keys
            // of its __allView table are kept, and the values are ignored.
            var ret = LuaEnvironment.Instance.LuaEnv.DoString("return require( 'game.framework.Context' )")[0] as LuaTable;
            ret.GetInPath<LuaTable>("__allView").ForEach<string, object>((key, value) =>
            {
                this.m_AllView.Add(key);
            });

            // Sorted once with the default string comparer, so the full list and every filtered
            // result stay in alphabetical order.
            this.m_AllView.Sort();

            this.m_SearchResult = new List<string>(this.m_AllView);

            this.m_ListView.dataCount = this.m_SearchResult.Count;
        }

        // Shows the total number of views, not the number of current search matches.
        this.m_NumText.text = string.Format("Views Count：{0}", this.m_AllView.Count);
    }

    /// <summary>
    /// 搜索值发生改变是
    /// </summary>
    /// <param name="str"></param>
    private void OnSearchChange(string str)
    {
        // Rebuilt from m_AllView on every edit, keeping the sorted order. Both sides are
        // lower-cased, so typing "bag" matches both "BagView" and "MainBagPanel".
        this.m_SearchResult.Clear();

        if (string.IsNullOrEmpty(str))
        {
            this.m_SearchResult.AddRange(this.m_AllView);
        }
        else
        {
            foreach (var item in this.m_AllView)
            {
                if (item.ToLower().Contains(str.ToLower()))
                {
                    this.m_SearchResult.Add(item);
                }
            }
        }

        this.m_ListView.dataCount = this.m_SearchResult.Count;
        // Rows whose index is unchanged are redrawn too, so they show their new names.
        this.m_ListView.ForceRefresh();
    }

    /// <summary>
    /// 创建 item
    /// </summary>
    /// <param name="renderer"></param>
    private void OnUpdateItem(XListView.ListItemRenderer renderer)
    {
        var viewName = this.m_SearchResult[renderer.index];

        renderer.transform.Find("Text").GetComponent<Text>().text = viewName;

        // Rows are reused, so the old click handler is removed; the new one captures this row's
        // view name as it stands at render time.
        var btn = renderer.gameObject.GetComponent<Button>();
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(() => this.OnClickView(viewName));
    }

    /// <summary>
    /// 点击某个视图
    /// </summary>
    /// <param name="viewName"></param>
    private void OnClickView(string viewName)
    {
        OpenCloseView(viewName);
    }

    /// <summary>
    /// Static, so other code can toggle a view without an instance.
    /// </summary>
    public static void OpenCloseView(string viewName)
    {
        if (LuaEnvironment.Instance != null)
        {
            // The Lua functions are looked up by path on the globals at each call.
            var view = LuaEnvironment.Instance.LuaEnv.Global.GetInPath<GetView>("GUIManager.getView")(viewName);
            var isOpen = false;
            // A null view counts as closed, so openView is called.
            if (view != null)
            {
                isOpen = view.GetInPath<bool>("is_open");
            }
            if (isOpen)
            {
                LuaEnvironment.Instance.LuaEnv.Global.GetInPath<CloseView>("GUIManager.closeView")(viewName);
            }
            else
            {
                LuaEnvironment.Instance.LuaEnv.Global.GetInPath<OpenView>("GUIManager.openView")(viewName);
            }
        }
    }
}
