/*
 * Exposes the DevicesComponent.DevicesState enum to Lua. __Register fills the class table with the
 * three named constants and a __CastFrom converter, and leaves the object table empty. __CastFrom
 * is the Lua-side way to turn a number or a name into a typed enum value; any other input raises a
 * Lua error.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;
using System;

namespace XLua.CSObjectWrap
{
    using Utils = XLua.Utils;
    public class DevicesComponentDevicesStateWrap
    {
        public static void __Register(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            Utils.BeginObjectRegister(typeof(DevicesComponent.DevicesState), L, translator, 0, 0, 0, 0);
            Utils.EndObjectRegister(typeof(DevicesComponent.DevicesState), L, translator, null, null, null, null, null);

            // No constructor is passed; the field count of 4 matches the three constants plus
            // __CastFrom.
            Utils.BeginClassRegister(typeof(DevicesComponent.DevicesState), L, null, 4, 0, 0);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "None", DevicesComponent.DevicesState.None);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "PowerSave1", DevicesComponent.DevicesState.PowerSave1);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "PowerSave2", DevicesComponent.DevicesState.PowerSave2);
            
			
			// Lua calls this as DevicesState.__CastFrom(x), and x is read from stack index 1.
			Utils.RegisterFunc(L, Utils.CLS_IDX, "__CastFrom", __CastFrom);
			
			Utils.EndClassRegister(typeof(DevicesComponent.DevicesState), L, translator);
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CastFrom(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            LuaTypes lua_type = LuaAPI.lua_type(L, 1);
            if (lua_type == LuaTypes.LUA_TNUMBER)
            {
				// A number is cast straight to the enum with no membership check, so for example 7
				// produces a DevicesState value whether or not any of the three names has that
				// value.
				translator.PushDevicesComponentDevicesState(L, (DevicesComponent.DevicesState)LuaAPI.xlua_tointeger(L, 1));
            }
            else if (lua_type == LuaTypes.LUA_TSTRING)
            {
                // Names are tested in registration order and the first match wins; a string such
                // as "1" stays on this path and is not read as a number, so it ends in the error
                // below.
                if(LuaAPI.xlua_is_eq_str(L, 1, "None")) {
				    translator.PushDevicesComponentDevicesState(L, DevicesComponent.DevicesState.None);
                }
                else if(LuaAPI.xlua_is_eq_str(L, 1, "PowerSave1")) {
				    translator.PushDevicesComponentDevicesState(L, DevicesComponent.DevicesState.PowerSave1);
                }
                else if(LuaAPI.xlua_is_eq_str(L, 1, "PowerSave2")) {
				    translator.PushDevicesComponentDevicesState(L, DevicesComponent.DevicesState.PowerSave2);
                }
                else
                {
                    // Any other string raises a Lua error rather than returning nil.
                    return LuaAPI.luaL_error(L, "invalid string for DevicesComponent.DevicesState!");
                }
            }
            else
            {
                return LuaAPI.luaL_error(L, "invalid lua type for DevicesComponent.DevicesState! Expect number or string, got + " + lua_type);
            }

            // One result, the pushed enum value, is returned to Lua.
            return 1;
        }
    }
}
