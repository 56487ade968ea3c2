/*
 * Registers QualityManager.QualityLevel for Lua. Seven named levels, from Invalid through Shigh,
 * become fields of the class table, and __CastFrom converts a Lua number or name into the matching
 * enum value. Instances get no methods or properties, so the object registration runs with zero
 * counts and null callbacks, and only the class table is populated.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;
using System;

namespace XLua.CSObjectWrap
{
    using Utils = XLua.Utils;
    public class QualityManagerQualityLevelWrap
    {
        public static void __Register(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            Utils.BeginObjectRegister(typeof(QualityManager.QualityLevel), L, translator, 0, 0, 0, 0);
            Utils.EndObjectRegister(typeof(QualityManager.QualityLevel), L, translator, null, null, null, null, null);

            // The class field count of 8 is the seven levels plus __CastFrom; no constructor is
            // supplied.
            Utils.BeginClassRegister(typeof(QualityManager.QualityLevel), L, null, 8, 0, 0);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Invalid", QualityManager.QualityLevel.Invalid);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "None", QualityManager.QualityLevel.None);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "SLow", QualityManager.QualityLevel.SLow);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Low", QualityManager.QualityLevel.Low);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Middle", QualityManager.QualityLevel.Middle);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "High", QualityManager.QualityLevel.High);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Shigh", QualityManager.QualityLevel.Shigh);
            
			
			Utils.RegisterFunc(L, Utils.CLS_IDX, "__CastFrom", __CastFrom);
			
			Utils.EndClassRegister(typeof(QualityManager.QualityLevel), L, translator);
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CastFrom(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            LuaTypes lua_type = LuaAPI.lua_type(L, 1);
            if (lua_type == LuaTypes.LUA_TNUMBER)
            {
				// A Lua number becomes a level by a plain integer cast, so any integer is
				// accepted, including ones that no registered name stands for.
				translator.PushQualityManagerQualityLevel(L, (QualityManager.QualityLevel)LuaAPI.xlua_tointeger(L, 1));
            }
            else if (lua_type == LuaTypes.LUA_TSTRING)
            {
                // Names are checked in the listed order against the seven registered spellings, so
                // "SLow" and "Low" are distinct names that reach distinct levels.
                if(LuaAPI.xlua_is_eq_str(L, 1, "Invalid")) {
				    translator.PushQualityManagerQualityLevel(L, QualityManager.QualityLevel.Invalid);
                }
                else if(LuaAPI.xlua_is_eq_str(L, 1, "None")) {
				    translator.PushQualityManagerQualityLevel(L, QualityManager.QualityLevel.None);
                }
                else if(LuaAPI.xlua_is_eq_str(L, 1, "SLow")) {
				    translator.PushQualityManagerQualityLevel(L, QualityManager.QualityLevel.SLow);
                }
                else if(LuaAPI.xlua_is_eq_str(L, 1, "Low")) {
				    translator.PushQualityManagerQualityLevel(L, QualityManager.QualityLevel.Low);
                }
                else if(LuaAPI.xlua_is_eq_str(L, 1, "Middle")) {
				    translator.PushQualityManagerQualityLevel(L, QualityManager.QualityLevel.Middle);
                }
                else if(LuaAPI.xlua_is_eq_str(L, 1, "High")) {
				    translator.PushQualityManagerQualityLevel(L, QualityManager.QualityLevel.High);
                }
                else if(LuaAPI.xlua_is_eq_str(L, 1, "Shigh")) {
				    translator.PushQualityManagerQualityLevel(L, QualityManager.QualityLevel.Shigh);
                }
                else
                {
                    // A string that names none of the levels raises a Lua error.
                    return LuaAPI.luaL_error(L, "invalid string for QualityManager.QualityLevel!");
                }
            }
            else
            {
                // Tables, booleans, nil and any other value that is neither number nor string are
                // rejected, and the message includes the Lua type received.
                return LuaAPI.luaL_error(L, "invalid lua type for QualityManager.QualityLevel! Expect number or string, got + " + lua_type);
            }

            return 1;
        }
    }
}
