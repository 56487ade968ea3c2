using UnityEngine;

namespace XGUI
{
    /// <summary>
    /// The effect shown where the screen is touched; it adds nothing of its own (only the Lua register names it).
    /// </summary>
    public class XScreenTouchEffect : MonoBehaviour
    {
    }
}
