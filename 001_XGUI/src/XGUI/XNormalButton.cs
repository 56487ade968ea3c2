using UnityEngine.UI;

namespace XGUI
{
    /// <summary>
    /// A plain button without a selected state (the guide overlay passes clicks on to it).
    /// </summary>
    public class XNormalButton : Button
    {
    }
}
