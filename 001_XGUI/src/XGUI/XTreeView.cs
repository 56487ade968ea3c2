namespace XGUI
{
    /// <summary>
    /// TreeView 树形结构的ListView
    /// </summary>
    public class XTreeView : XListView
    {
      
    }
}
