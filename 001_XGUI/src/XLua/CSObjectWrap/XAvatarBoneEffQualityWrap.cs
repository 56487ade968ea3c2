/*
 * Registers XAvatar.BoneEffQuality with xLua so Lua scripts see None, Low, Mid and Hih as
 * constants on the class table. Scripts can also call __CastFrom to turn a number or one of those
 * names into the enum. The object table is opened and closed with no entries, since the wrapper
 * gives instances no members.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;
using System;

namespace XLua.CSObjectWrap
{
    using Utils = XLua.Utils;
    public class XAvatarBoneEffQualityWrap
    {
        public static void __Register(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            Utils.BeginObjectRegister(typeof(XAvatar.BoneEffQuality), L, translator, 0, 0, 0, 0);
            Utils.EndObjectRegister(typeof(XAvatar.BoneEffQuality), L, translator, null, null, null, null, null);

            // 5 covers the four constants plus __CastFrom; with a null creator the type has no Lua
            // constructor.
            Utils.BeginClassRegister(typeof(XAvatar.BoneEffQuality), L, null, 5, 0, 0);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "None", XAvatar.BoneEffQuality.None);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Low", XAvatar.BoneEffQuality.Low);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Mid", XAvatar.BoneEffQuality.Mid);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Hih", XAvatar.BoneEffQuality.Hih);
            
			
			Utils.RegisterFunc(L, Utils.CLS_IDX, "__CastFrom", __CastFrom);
			
			Utils.EndClassRegister(typeof(XAvatar.BoneEffQuality), L, translator);
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CastFrom(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            LuaTypes lua_type = LuaAPI.lua_type(L, 1);
            if (lua_type == LuaTypes.LUA_TNUMBER)
            {
				// A number is cast straight to the enum, so values outside the four named ones
				// pass through unchanged.
				translator.PushXAvatarBoneEffQuality(L, (XAvatar.BoneEffQuality)LuaAPI.xlua_tointeger(L, 1));
            }
            else if (lua_type == LuaTypes.LUA_TSTRING)
            {
                // Names must be spelled as registered, including "Hih"; each is tried in turn
                // until one matches.
                if(LuaAPI.xlua_is_eq_str(L, 1, "None")) {
				    translator.PushXAvatarBoneEffQuality(L, XAvatar.BoneEffQuality.None);
                }
                else if(LuaAPI.xlua_is_eq_str(L, 1, "Low")) {
				    translator.PushXAvatarBoneEffQuality(L, XAvatar.BoneEffQuality.Low);
                }
                else if(LuaAPI.xlua_is_eq_str(L, 1, "Mid")) {
				    translator.PushXAvatarBoneEffQuality(L, XAvatar.BoneEffQuality.Mid);
                }
                else if(LuaAPI.xlua_is_eq_str(L, 1, "Hih")) {
				    translator.PushXAvatarBoneEffQuality(L, XAvatar.BoneEffQuality.Hih);
                }
                else
                {
                    // An unmatched name raises a Lua error instead of returning a value.
                    return LuaAPI.luaL_error(L, "invalid string for XAvatar.BoneEffQuality!");
                }
            }
            else
            {
                // A non-number, non-string argument is rejected with its Lua type in the message.
                return LuaAPI.luaL_error(L, "invalid lua type for XAvatar.BoneEffQuality! Expect number or string, got + " + lua_type);
            }

            // Returning 1 tells Lua that the converted quality is the one result.
            return 1;
        }
    }
}
