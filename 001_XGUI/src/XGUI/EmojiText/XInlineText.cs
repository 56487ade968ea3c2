using UnityEngine.UI;

namespace XGUI.EmojiText
{
    /// <summary>
    /// A plain UI Text: the link text that an XChatComponent.XChatNode finds among its children, redraws and clears.
    /// </summary>
    public class XInlineText : Text
    {
    }
}
