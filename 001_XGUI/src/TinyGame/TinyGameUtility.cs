using UnityEngine;

namespace TinyGame
{
    /// <summary>
    /// The mini-game's log, for its C# parts and for Lua.
    /// </summary>
    public static class TinyGameUtility
    {
        public static void Log(string message)
        {
            Debug.Log("[TinyGame] " + message);
        }
    }
}
