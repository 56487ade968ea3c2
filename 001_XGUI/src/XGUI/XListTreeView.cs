namespace XGUI
{
    /// <summary>
    /// A view of a nested list of TreeItemInfo nodes; it adds nothing of its own (only the Lua register names it).
    /// </summary>
    public class XListTreeView : XView
    {
    }
}
