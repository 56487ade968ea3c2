// Stand-in for XLua (xLua's runtime, not available here): LuaFunction, a Lua function held by C#.
using System;

namespace XLua
{
    public class LuaFunction : LuaBase
    {
        public LuaFunction(int reference, LuaEnv luaenv)
            : base(reference, luaenv)
        {
        }

        // Protected call; the results as C# objects (integers as long), or null when there are none.
        public object[] Call(params object[] args)
        {
            return luaEnv.CallReference(luaReference, args, null, false);
        }

        internal object[] CallTyped(object[] args, Type[] resultTypes, bool strictNil)
        {
            return luaEnv.CallReference(luaReference, args, resultTypes, strictNil);
        }

        public override string ToString()
        {
            return "function :" + luaReference;
        }
    }
}
