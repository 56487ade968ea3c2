using UnityEngine;

namespace XGUI
{
    /// <summary>
    /// A point effect on the UI; it adds nothing of its own (only the Lua register names it).
    /// </summary>
    public class XPointMagic : MonoBehaviour
    {
    }
}
