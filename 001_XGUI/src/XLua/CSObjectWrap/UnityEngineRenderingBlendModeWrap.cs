/*
 * Gives Lua access to Unity's UnityEngine.Rendering.BlendMode enum. __Register publishes eleven
 * blend factors, Zero through OneMinusSrcAlpha, as constants on the class table and adds
 * __CastFrom for converting plain Lua values. Lua code can read a factor such as
 * BlendMode.SrcAlpha directly, or convert a number or name it received at run time. The object
 * table stays empty because the enum gets no instance members through this wrapper.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;
using System;

namespace XLua.CSObjectWrap
{
    using Utils = XLua.Utils;
    public class UnityEngineRenderingBlendModeWrap
    {
        public static void __Register(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            Utils.BeginObjectRegister(typeof(UnityEngine.Rendering.BlendMode), L, translator, 0, 0, 0, 0);
            Utils.EndObjectRegister(typeof(UnityEngine.Rendering.BlendMode), L, translator, null, null, null, null, null);

            // The count 12 matches the eleven constants plus __CastFrom; passing null as the
            // creator gives the type no Lua constructor.
            Utils.BeginClassRegister(typeof(UnityEngine.Rendering.BlendMode), L, null, 12, 0, 0);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Zero", UnityEngine.Rendering.BlendMode.Zero);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "One", UnityEngine.Rendering.BlendMode.One);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "DstColor", UnityEngine.Rendering.BlendMode.DstColor);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "SrcColor", UnityEngine.Rendering.BlendMode.SrcColor);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "OneMinusDstColor", UnityEngine.Rendering.BlendMode.OneMinusDstColor);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "SrcAlpha", UnityEngine.Rendering.BlendMode.SrcAlpha);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "OneMinusSrcColor", UnityEngine.Rendering.BlendMode.OneMinusSrcColor);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "DstAlpha", UnityEngine.Rendering.BlendMode.DstAlpha);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "OneMinusDstAlpha", UnityEngine.Rendering.BlendMode.OneMinusDstAlpha);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "SrcAlphaSaturate", UnityEngine.Rendering.BlendMode.SrcAlphaSaturate);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "OneMinusSrcAlpha", UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
            
			
			Utils.RegisterFunc(L, Utils.CLS_IDX, "__CastFrom", __CastFrom);
			
			Utils.EndClassRegister(typeof(UnityEngine.Rendering.BlendMode), L, translator);
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CastFrom(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            // Only the first argument is inspected, and its Lua type decides between the numeric
            // path and the name path.
            LuaTypes lua_type = LuaAPI.lua_type(L, 1);
            if (lua_type == LuaTypes.LUA_TNUMBER)
            {
				// Numbers are cast directly to BlendMode without checking that a named factor has
				// that value, so an out-of-range integer still produces a BlendMode.
				translator.PushUnityEngineRenderingBlendMode(L, (UnityEngine.Rendering.BlendMode)LuaAPI.xlua_tointeger(L, 1));
            }
            else if (lua_type == LuaTypes.LUA_TSTRING)
            {
                // The name chain tests the eleven names in the order they were registered; the
                // first match is pushed and the remaining tests are skipped.
                if(LuaAPI.xlua_is_eq_str(L, 1, "Zero")) {
				    translator.PushUnityEngineRenderingBlendMode(L, UnityEngine.Rendering.BlendMode.Zero);
                }
                else if(LuaAPI.xlua_is_eq_str(L, 1, "One")) {
				    translator.PushUnityEngineRenderingBlendMode(L, UnityEngine.Rendering.BlendMode.One);
                }
                else if(LuaAPI.xlua_is_eq_str(L, 1, "DstColor")) {
				    translator.PushUnityEngineRenderingBlendMode(L, UnityEngine.Rendering.BlendMode.DstColor);
                }
                else if(LuaAPI.xlua_is_eq_str(L, 1, "SrcColor")) {
				    translator.PushUnityEngineRenderingBlendMode(L, UnityEngine.Rendering.BlendMode.SrcColor);
                }
                else if(LuaAPI.xlua_is_eq_str(L, 1, "OneMinusDstColor")) {
				    translator.PushUnityEngineRenderingBlendMode(L, UnityEngine.Rendering.BlendMode.OneMinusDstColor);
                }
                else if(LuaAPI.xlua_is_eq_str(L, 1, "SrcAlpha")) {
				    translator.PushUnityEngineRenderingBlendMode(L, UnityEngine.Rendering.BlendMode.SrcAlpha);
                }
                else if(LuaAPI.xlua_is_eq_str(L, 1, "OneMinusSrcColor")) {
				    translator.PushUnityEngineRenderingBlendMode(L, UnityEngine.Rendering.BlendMode.OneMinusSrcColor);
                }
                else if(LuaAPI.xlua_is_eq_str(L, 1, "DstAlpha")) {
				    translator.PushUnityEngineRenderingBlendMode(L, UnityEngine.Rendering.BlendMode.DstAlpha);
                }
                else if(LuaAPI.xlua_is_eq_str(L, 1, "OneMinusDstAlpha")) {
				    translator.PushUnityEngineRenderingBlendMode(L, UnityEngine.Rendering.BlendMode.OneMinusDstAlpha);
                }
                else if(LuaAPI.xlua_is_eq_str(L, 1, "SrcAlphaSaturate")) {
				    translator.PushUnityEngineRenderingBlendMode(L, UnityEngine.Rendering.BlendMode.SrcAlphaSaturate);
                }
                else if(LuaAPI.xlua_is_eq_str(L, 1, "OneMinusSrcAlpha")) {
				    translator.PushUnityEngineRenderingBlendMode(L, UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                }
                else
                {
                    // An unrecognised name raises a Lua error; there is no fallback to a default
                    // factor.
                    return LuaAPI.luaL_error(L, "invalid string for UnityEngine.Rendering.BlendMode!");
                }
            }
            else
            {
                // Any type other than number or string also raises an error, with the received Lua
                // type appended to the message.
                return LuaAPI.luaL_error(L, "invalid lua type for UnityEngine.Rendering.BlendMode! Expect number or string, got + " + lua_type);
            }

            // On success the single pushed BlendMode is the only return value.
            return 1;
        }
    }
}
