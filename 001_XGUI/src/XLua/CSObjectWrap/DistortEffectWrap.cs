/*
 * Binds DistortEffect to Lua through xLua. Lua can construct one with no arguments, call
 * OnRenderImage, and read or write DistortTimeFactor, DistortStrength and NoiseTexture as if they
 * were fields. __Register puts each property in both the getter and setter tables under the same
 * name, so a Lua read dispatches to the matching _g_ function and an assignment to the matching
 * _s_ function. Every callback looks up the translator for the calling state, takes the C# object
 * from stack index 1, and reports any C# exception to Lua as an error carrying the exception text.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;
using System;

namespace XLua.CSObjectWrap
{
    using Utils = XLua.Utils;
    public class DistortEffectWrap
    {
        public static void __Register(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            System.Type type = typeof(DistortEffect);
            // The counts 0, 1, 3, 3 match the registrations that follow: no metamethods, one
            // method, three getters and three setters.
            Utils.BeginObjectRegister(type, L, translator, 0, 1, 3, 3);

			Utils.RegisterFunc(L, Utils.METHOD_IDX, "OnRenderImage", _m_OnRenderImage);
			
			
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "DistortTimeFactor", _g_get_DistortTimeFactor);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "DistortStrength", _g_get_DistortStrength);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "NoiseTexture", _g_get_NoiseTexture);
            
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "DistortTimeFactor", _s_set_DistortTimeFactor);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "DistortStrength", _s_set_DistortStrength);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "NoiseTexture", _s_set_NoiseTexture);
            
			Utils.EndObjectRegister(type, L, translator, null, null,
			    null, null, null);

		    // The class table gets the constructor below but no static fields, getters or setters.
		    Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
			
			
            
			
			
			Utils.EndClassRegister(type, L, translator);
        }

        /// <summary>
        /// MonoPInvokeCallback lets ahead-of-time builds hand this static method to native Lua as a
        /// C function pointer; every callback here carries it.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            
			try {
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				// Only a call that leaves exactly one value on the stack builds an instance;
				// passing any extra argument skips this branch and reaches the invalid-arguments
				// error below.
				if(LuaAPI.lua_gettop(L) == 1)
				{
					
					DistortEffect __cl_gen_ret = new DistortEffect();
					translator.Push(L, __cl_gen_ret);
                    
					return 1;
				}
				
			}
			catch(System.Exception __gen_e) {
				// A failure inside the constructor is reported to Lua with the exception text
				// prefixed by "c# exception:".
				return LuaAPI.luaL_error(L, "c# exception:" + __gen_e);
			}
            return LuaAPI.luaL_error(L, "invalid arguments to DistortEffect constructor!");
            
        }
        
		
        
		
        
        
        
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_OnRenderImage(RealStatePtr L)
        {
		    try {
            
            
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Index 1 holds the receiver of a Lua method call such as
                // effect:OnRenderImage(src, dst); if it holds some other C# type the cast throws
                // and the catch below turns that into a Lua error.
                DistortEffect gen_to_be_invoked = (DistortEffect)translator.FastGetCSObj(L, 1);
            
            
            
                // The source and destination come from indices 2 and 3, and GetObject converts
                // each to RenderTexture before the call.
                UnityEngine.RenderTexture _source = (UnityEngine.RenderTexture)translator.GetObject(L, 2, typeof(UnityEngine.RenderTexture));
                UnityEngine.RenderTexture _dest = (UnityEngine.RenderTexture)translator.GetObject(L, 3, typeof(UnityEngine.RenderTexture));
                gen_to_be_invoked.OnRenderImage( _source, _dest );
            
            
                // Nothing is pushed back, so Lua sees no return values.
                return 0;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        
        
        
        
		
		
		
		
		[MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_DistortTimeFactor(RealStatePtr L)
        {
		    try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                DistortEffect gen_to_be_invoked = (DistortEffect)translator.FastGetCSObj(L, 1);
				// The float property is pushed as a Lua number, so Lua reads it as a double
				// holding the same value.
				LuaAPI.lua_pushnumber(L, gen_to_be_invoked.DistortTimeFactor);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // The return of 1 sits after the try block and is reached only when the push
            // succeeded.
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_DistortStrength(RealStatePtr L)
        {
		    try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                DistortEffect gen_to_be_invoked = (DistortEffect)translator.FastGetCSObj(L, 1);
				LuaAPI.lua_pushnumber(L, gen_to_be_invoked.DistortStrength);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_NoiseTexture(RealStatePtr L)
        {
		    try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                DistortEffect gen_to_be_invoked = (DistortEffect)translator.FastGetCSObj(L, 1);
				// The texture goes through the generic Push rather than a number push, so Lua
				// receives it as a wrapped C# object.
				translator.Push(L, gen_to_be_invoked.NoiseTexture);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
		
        
		
		
		
		
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_DistortTimeFactor(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    DistortEffect gen_to_be_invoked = (DistortEffect)translator.FastGetCSObj(L, 1);
                // The new value is read from index 2 as a Lua number and narrowed to float; under
                // the Lua C API a non-numeric argument reads as 0, so assigning a string here
                // stores 0 instead of failing.
                gen_to_be_invoked.DistortTimeFactor = (float)LuaAPI.lua_tonumber(L, 2);
            
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_DistortStrength(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    DistortEffect gen_to_be_invoked = (DistortEffect)translator.FastGetCSObj(L, 1);
                // Same conversion as the time factor setter: index 2 is read as a number and cast
                // to float.
                gen_to_be_invoked.DistortStrength = (float)LuaAPI.lua_tonumber(L, 2);
            
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_NoiseTexture(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    DistortEffect gen_to_be_invoked = (DistortEffect)translator.FastGetCSObj(L, 1);
                // GetObject converts index 2 to a Texture before it is assigned.
                gen_to_be_invoked.NoiseTexture = (UnityEngine.Texture)translator.GetObject(L, 2, typeof(UnityEngine.Texture));
            
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Setters push nothing, so they report zero results.
            return 0;
        }
        
		
		
		
		
    }
}
