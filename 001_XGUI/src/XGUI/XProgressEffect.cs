using UnityEngine;

namespace XGUI
{
    /// <summary>
    /// The effect at the head of a progress bar; it adds nothing of its own (only the Lua register names it).
    /// </summary>
    public class XProgressEffect : MonoBehaviour
    {
    }
}
