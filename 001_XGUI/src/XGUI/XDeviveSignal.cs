using UnityEngine;

namespace XGUI
{
    /// <summary>
    /// The device signal and battery indicator; it adds nothing of its own (only the Lua register names it).
    /// </summary>
    public class XDeviveSignal : MonoBehaviour
    {
    }
}
