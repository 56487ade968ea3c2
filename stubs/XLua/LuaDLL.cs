// Stand-in for XLua (xLua's runtime, not available here): LuaTypes, lua_CSFunction and the LuaDLL.Lua API the wraps call, over KeraLua.
using System;
using System.Runtime.InteropServices;
using System.Text;
using KLua = KeraLua.Lua;
using KLuaType = KeraLua.LuaType;

namespace XLua
{
    public enum LuaTypes
    {
        LUA_TNONE = -1,
        LUA_TNIL = 0,
        LUA_TBOOLEAN = 1,
        LUA_TLIGHTUSERDATA = 2,
        LUA_TNUMBER = 3,
        LUA_TSTRING = 4,
        LUA_TTABLE = 5,
        LUA_TFUNCTION = 6,
        LUA_TUSERDATA = 7,
        LUA_TTHREAD = 8
    }
}

namespace XLua.LuaDLL
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int lua_CSFunction(IntPtr L);

    public static class Lua
    {
        // Unique pointer that marks "raise an error" results; see luaL_error.
        internal static readonly IntPtr ErrorSentinel = Marshal.AllocHGlobal(8);

        // Does not raise here (a longjmp over managed frames is not allowed): it pushes the sentinel and
        // the message and returns 2; the Lua closure around every C# function then calls error(msg, 0).
        public static int luaL_error(IntPtr L, string message)
        {
            KLua lua = KLua.FromIntPtr(L);
            lua.CheckStack(3);
            lua.PushLightUserData(ErrorSentinel);
            lua.PushString(message ?? "");
            // Lua's own luaL_error raises the error at once and never returns. This one returns
            // normally and leaves two values on the stack, so any code after the call still runs,
            // and the caller must return this 2 for the error to be raised.
            return 2;
        }

        public static LuaTypes lua_type(IntPtr L, int index)
        {
            return (LuaTypes)(int)KLua.FromIntPtr(L).Type(index);
        }

        public static int lua_gettop(IntPtr L)
        {
            return KLua.FromIntPtr(L).GetTop();
        }

        public static double lua_tonumber(IntPtr L, int index)
        {
            return KLua.FromIntPtr(L).ToNumber(index);
        }

        public static int xlua_tointeger(IntPtr L, int index)
        {
            return unchecked((int)KLua.FromIntPtr(L).ToInteger(index));
        }

        public static string lua_tostring(IntPtr L, int index)
        {
            KLua lua = KLua.FromIntPtr(L);
            KLuaType type = lua.Type(index);
            if (type != KLuaType.String && type != KLuaType.Number)
            {
                return null;
            }
            return lua.ToString(index, false);
        }

        public static bool lua_toboolean(IntPtr L, int index)
        {
            return KLua.FromIntPtr(L).ToBoolean(index);
        }

        public static bool lua_isnil(IntPtr L, int index)
        {
            return KLua.FromIntPtr(L).Type(index) == KLuaType.Nil;
        }

        public static void xlua_pushinteger(IntPtr L, int value)
        {
            KLua.FromIntPtr(L).PushInteger(value);
        }

        public static void lua_pushnumber(IntPtr L, double number)
        {
            KLua.FromIntPtr(L).PushNumber(number);
        }

        public static void lua_pushboolean(IntPtr L, bool value)
        {
            KLua.FromIntPtr(L).PushBoolean(value);
        }

        public static void lua_pushstring(IntPtr L, string str)
        {
            KLua lua = KLua.FromIntPtr(L);
            if (str == null)
            {
                lua.PushNil();
            }
            else
            {
                lua.PushString(str);
            }
        }

        public static bool xlua_is_eq_str(IntPtr L, int index, string str)
        {
            KLua lua = KLua.FromIntPtr(L);
            if (str == null || lua.Type(index) != KLuaType.String)
            {
                return false;
            }
            byte[] actual = lua.ToBuffer(index, false);
            byte[] expected = Encoding.UTF8.GetBytes(str);
            return actual != null && actual.AsSpan().SequenceEqual(expected);
        }

        public static byte[] lua_tobytes(IntPtr L, int index)
        {
            KLua lua = KLua.FromIntPtr(L);
            if (lua.Type(index) != KLuaType.String)
            {
                return null;
            }
            return lua.ToBuffer(index, false);
        }
    }
}
