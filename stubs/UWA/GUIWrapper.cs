// Stand-in for UWA (the UWA GOT profiling SDK, not available here): GUIWrapper, the SDK's on-screen panel component; plain, the flag is kept and nothing is shown.
using UnityEngine;

namespace UWA.Windows
{
    public class GUIWrapper : MonoBehaviour
    {
        // Whether the Poco test framework drives the panel.
        public static bool ControlByPoco;
    }
}
