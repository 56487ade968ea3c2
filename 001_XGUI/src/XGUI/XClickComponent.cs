using UnityEngine;

namespace XGUI
{
    /// <summary>
    /// A click target for Lua; it adds nothing of its own (only the Lua register names it).
    /// </summary>
    public class XClickComponent : MonoBehaviour
    {
    }
}
