/*
 * Exposes SelneRo.Fight.BaseMotion to Lua through xLua. __Register installs Update, Stop and Clean
 * as instance methods, a readable and writable mEnable field, and a constructor that takes one
 * Transform. Each callback resolves the state's ObjectTranslator, reads the motion from slot 1 and
 * any arguments after it, forwards to the C# member and returns the number of values it pushed.
 * Exceptions are caught and raised as Lua errors that carry the exception text.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;
using System;
using UnityEngine;

namespace XLua
{
    namespace CSObjectWrap
    {
        /// <summary>
        /// SelneRo.Fight.BaseMotion xlua 导出脚本
        /// </summary>
		public class SelneRoFightBaseMotionWrap
		{
			public static void __Register(IntPtr L)
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				System.Type type = typeof(SelneRo.Fight.BaseMotion);
				// The counts are 0 metamethods, 3 methods, 1 getter and 1 setter, matching the
				// registrations below.
				Utils.BeginObjectRegister(type, L, translator, 0, 3, 1, 1);
				Utils.RegisterFunc(L, Utils.METHOD_IDX, "Update", _m_Update);
				Utils.RegisterFunc(L, Utils.METHOD_IDX, "Stop", _m_Stop);
				Utils.RegisterFunc(L, Utils.METHOD_IDX, "Clean", _m_Clean);
				Utils.RegisterFunc(L, Utils.GETTER_IDX, "mEnable", _g_get_mEnable);
                // The getter and setter share the name mEnable, so Lua reads and assigns it like a
                // plain field.
                Utils.RegisterFunc(L, Utils.SETTER_IDX, "mEnable", _s_set_mEnable);
                
				Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);
				Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
				Utils.EndClassRegister(type, L, translator);
			}
			
			/// <summary>
			/// Lets AOT builds pass this static method to Lua as a native callback.
			/// </summary>
			[MonoPInvokeCallback(typeof(LuaCSFunction))]
            static int __CreateInstance(IntPtr L)
            {
				try
				{
					ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
					// Slot 1 holds the called type table, so BaseMotion(someTransform) gives a
					// stack of exactly 2 with a Transform-assignable value in slot 2. Any other
					// shape gets the invalid-arguments error.
					if(LuaAPI.lua_gettop(L) == 2 && translator.Assignable<UnityEngine.Transform>(L, 2))
					{
					    UnityEngine.Transform gen_param_pTransform = (UnityEngine.Transform)translator.GetObject(L, 2, typeof(UnityEngine.Transform));
						
						SelneRo.Fight.BaseMotion gen_ret = new SelneRo.Fight.BaseMotion(gen_param_pTransform);
						translator.Push(L, gen_ret);
                        
						return 1;
					}
					
				}
				catch(System.Exception gen_e) {
					// Any exception thrown by the constructor comes back to Lua as an error
					// string.
					return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
				}
				return LuaAPI.luaL_error(L, "invalid arguments to SelneRo.Fight.BaseMotion constructor!");
            }
			
			
			[MonoPInvokeCallback(typeof(LuaCSFunction))]
			static int _m_Update(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                    SelneRo.Fight.BaseMotion gen_to_be_invoked = (SelneRo.Fight.BaseMotion)translator.FastGetCSObj(L, 1);
                    // Both numbers are read without type checks and narrowed from Lua's double to
                    // float. A value Lua cannot convert to a number is read as 0.
                    float gen_param_pass = (float)LuaAPI.lua_tonumber(L, 2);
                    float gen_param_total = (float)LuaAPI.lua_tonumber(L, 3);
                    
                        gen_to_be_invoked.Update( gen_param_pass, gen_param_total );
                    
                    
                    
                    // Update is void, so nothing is pushed and 0 is returned.
                    return 0;
                
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
            [MonoPInvokeCallback(typeof(LuaCSFunction))]
            static int _m_Stop(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                    SelneRo.Fight.BaseMotion gen_to_be_invoked = (SelneRo.Fight.BaseMotion)translator.FastGetCSObj(L, 1);
                    
                        // The stack size is never checked, so any extra Lua arguments after slot 1
                        // are ignored.
                        gen_to_be_invoked.Stop(  );
                    
                    
                    
                    return 0;
                
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
            [MonoPInvokeCallback(typeof(LuaCSFunction))]
            static int _m_Clean(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                    SelneRo.Fight.BaseMotion gen_to_be_invoked = (SelneRo.Fight.BaseMotion)translator.FastGetCSObj(L, 1);
                    
                        // Clean is called the same way as Stop: no arguments, and no stack size
                        // check.
                        gen_to_be_invoked.Clean(  );
                    
                    
                    
                    return 0;
                
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_mEnable(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
			    SelneRo.Fight.BaseMotion gen_to_be_invoked = (SelneRo.Fight.BaseMotion)translator.FastGetCSObj(L, 1);
                // Pushes mEnable as a Lua boolean. The 1 returned below counts it.
                LuaAPI.lua_pushboolean(L, gen_to_be_invoked.mEnable);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_mEnable(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
			    SelneRo.Fight.BaseMotion gen_to_be_invoked = (SelneRo.Fight.BaseMotion)translator.FastGetCSObj(L, 1);
                // lua_toboolean follows Lua truth rules: nil and false give false, and any other
                // value, including 0, gives true.
                gen_to_be_invoked.mEnable = LuaAPI.lua_toboolean(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // A setter pushes nothing, so it returns 0.
            return 0;
        }
        
        
        
		}
	}
}
