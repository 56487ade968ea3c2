using UnityEngine;

namespace XGUI.EmojiText
{
    /// <summary>
    /// Named only by the Lua register (XLua_Gen_Initer_Register__), which binds it for scripts; no file shows its
    /// members, so it holds none.
    /// </summary>
    public class XInlineManager : MonoBehaviour
    {
    }
}
