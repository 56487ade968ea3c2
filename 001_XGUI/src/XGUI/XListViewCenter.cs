namespace XGUI
{
    /// <summary>
    /// An XListView for lists that keep an item at their centre;
    /// it adds nothing of its own (only the Lua register names it).
    /// </summary>
    public class XListViewCenter : XListView
    {
    }
}
