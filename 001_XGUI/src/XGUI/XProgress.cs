using UnityEngine;

namespace XGUI
{
    /// <summary>
    /// A progress bar; it adds nothing of its own (only the Lua register names it).
    /// </summary>
    public class XProgress : MonoBehaviour
    {
    }
}
