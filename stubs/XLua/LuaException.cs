// Stand-in for XLua (xLua's runtime, not available here): LuaException, a Lua error surfacing in C#.
using System;

namespace XLua
{
    public class LuaException : Exception
    {
        public LuaException(string message)
            : base(message)
        {
        }
    }
}
