/*
 * Makes the MMOCamera.Control enum visible to Lua as a class table holding Horizontal, Vertical
 * and Zoom plus a __CastFrom function, with no instance members. __CastFrom takes one argument and
 * yields a typed Control value from either its integer value or its name, raising a Lua error for
 * anything else.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;
using System;

namespace XLua.CSObjectWrap
{
    using Utils = XLua.Utils;
    public class MMOCameraControlWrap
    {
        public static void __Register(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            Utils.BeginObjectRegister(typeof(MMOCamera.Control), L, translator, 0, 0, 0, 0);
            Utils.EndObjectRegister(typeof(MMOCamera.Control), L, translator, null, null, null, null, null);

            // No constructor is given; the count of 4 matches the three constants plus __CastFrom.
            Utils.BeginClassRegister(typeof(MMOCamera.Control), L, null, 4, 0, 0);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Horizontal", MMOCamera.Control.Horizontal);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Vertical", MMOCamera.Control.Vertical);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Zoom", MMOCamera.Control.Zoom);
            
			
			Utils.RegisterFunc(L, Utils.CLS_IDX, "__CastFrom", __CastFrom);
			
			Utils.EndClassRegister(typeof(MMOCamera.Control), L, translator);
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CastFrom(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            LuaTypes lua_type = LuaAPI.lua_type(L, 1);
            if (lua_type == LuaTypes.LUA_TNUMBER)
            {
				// Integers are cast without range checking, so __CastFrom(50) succeeds and yields
				// a Control value whether or not a named member has that number.
				translator.PushMMOCameraControl(L, (MMOCamera.Control)LuaAPI.xlua_tointeger(L, 1));
            }
            else if (lua_type == LuaTypes.LUA_TSTRING)
            {
                // Strings are compared with each name in turn; only these three names are
                // accepted.
                if(LuaAPI.xlua_is_eq_str(L, 1, "Horizontal")) {
				    translator.PushMMOCameraControl(L, MMOCamera.Control.Horizontal);
                }
                else if(LuaAPI.xlua_is_eq_str(L, 1, "Vertical")) {
				    translator.PushMMOCameraControl(L, MMOCamera.Control.Vertical);
                }
                else if(LuaAPI.xlua_is_eq_str(L, 1, "Zoom")) {
				    translator.PushMMOCameraControl(L, MMOCamera.Control.Zoom);
                }
                else
                {
                    return LuaAPI.luaL_error(L, "invalid string for MMOCamera.Control!");
                }
            }
            else
            {
                return LuaAPI.luaL_error(L, "invalid lua type for MMOCamera.Control! Expect number or string, got + " + lua_type);
            }

            // Exactly one value, the converted enum, is handed back to Lua.
            return 1;
        }
    }
}
