using UnityEngine.UI;

namespace XGUI.EmojiText
{
    /// <summary>
    /// Text that shows emoji pictures from the sprite assets of the XInlineManager above it.
    /// </summary>
    public class XInlineText : Text
    {
    }
}
