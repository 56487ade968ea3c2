/*
 * Declares a tab view that adds nothing to XView.
 */
namespace XGUI
{
    public class XTabView : XView
    {
    }
}
