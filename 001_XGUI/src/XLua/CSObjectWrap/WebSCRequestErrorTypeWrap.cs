/*
 * Exposes WebSCRequest.ErrorType to Lua as a class table holding the Request and TimeOut constants
 * and a __CastFrom converter. Lua can compare an error type against a constant, or build one from
 * a number or a name. Instances get no members of their own.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;
using System;

namespace XLua.CSObjectWrap
{
    using Utils = XLua.Utils;
    public class WebSCRequestErrorTypeWrap
    {
        public static void __Register(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            Utils.BeginObjectRegister(typeof(WebSCRequest.ErrorType), L, translator, 0, 0, 0, 0);
            Utils.EndObjectRegister(typeof(WebSCRequest.ErrorType), L, translator, null, null, null, null, null);

            // 3 matches the two constants plus __CastFrom; no constructor is registered.
            Utils.BeginClassRegister(typeof(WebSCRequest.ErrorType), L, null, 3, 0, 0);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Request", WebSCRequest.ErrorType.Request);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "TimeOut", WebSCRequest.ErrorType.TimeOut);
            
			
			Utils.RegisterFunc(L, Utils.CLS_IDX, "__CastFrom", __CastFrom);
			
			Utils.EndClassRegister(typeof(WebSCRequest.ErrorType), L, translator);
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CastFrom(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            LuaTypes lua_type = LuaAPI.lua_type(L, 1);
            if (lua_type == LuaTypes.LUA_TNUMBER)
            {
				// The integer is cast without checking it against the two named values.
				translator.PushWebSCRequestErrorType(L, (WebSCRequest.ErrorType)LuaAPI.xlua_tointeger(L, 1));
            }
            else if (lua_type == LuaTypes.LUA_TSTRING)
            {
                // Only "Request" and "TimeOut" are recognised as names, tested in that order.
                if(LuaAPI.xlua_is_eq_str(L, 1, "Request")) {
				    translator.PushWebSCRequestErrorType(L, WebSCRequest.ErrorType.Request);
                }
                else if(LuaAPI.xlua_is_eq_str(L, 1, "TimeOut")) {
				    translator.PushWebSCRequestErrorType(L, WebSCRequest.ErrorType.TimeOut);
                }
                else
                {
                    // Unknown names raise a Lua error.
                    return LuaAPI.luaL_error(L, "invalid string for WebSCRequest.ErrorType!");
                }
            }
            else
            {
                return LuaAPI.luaL_error(L, "invalid lua type for WebSCRequest.ErrorType! Expect number or string, got + " + lua_type);
            }

            // The converted value is the single result returned to Lua.
            return 1;
        }
    }
}
