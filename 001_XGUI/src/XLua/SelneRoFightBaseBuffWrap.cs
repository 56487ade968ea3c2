/*
 * Exposes SelneRo.Fight.BaseBuff to Lua through xLua. __Register installs three instance methods
 * (InitByLua, Live and Dead), a read-only transfrom property and a constructor that takes no
 * arguments. Each callback finds the ObjectTranslator for the Lua state, reads the buff from stack
 * slot 1 and any arguments after it, calls the C# member and returns how many values it pushed. C#
 * exceptions are caught and raised as Lua errors.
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
        /// SelneRo.Fight.BaseBuff xlua 导出脚本
        /// </summary>
		public class SelneRoFightBaseBuffWrap
		{
			public static void __Register(IntPtr L)
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				System.Type type = typeof(SelneRo.Fight.BaseBuff);
				// The four counts are the numbers of metamethods, methods, getters and setters (0,
				// 3, 1, 0) and match the registrations that follow, so they must change together
				// with them.
				Utils.BeginObjectRegister(type, L, translator, 0, 3, 1, 0);
				Utils.RegisterFunc(L, Utils.METHOD_IDX, "InitByLua", _m_InitByLua);
				Utils.RegisterFunc(L, Utils.METHOD_IDX, "Live", _m_Live);
				Utils.RegisterFunc(L, Utils.METHOD_IDX, "Dead", _m_Dead);
				Utils.RegisterFunc(L, Utils.GETTER_IDX, "transfrom", _g_get_transfrom);
				
				Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);
				// __CreateInstance becomes the constructor that runs when Lua calls the type
				// table.
				Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
				Utils.EndClassRegister(type, L, translator);
			}
			
			/// <summary>
			/// Marks the method as a native callback, so AOT builds such as IL2CPP can hand it to
			/// Lua as a function pointer.
			/// </summary>
			[MonoPInvokeCallback(typeof(LuaCSFunction))]
            static int __CreateInstance(IntPtr L)
            {
				try
				{
					ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
					// A Lua call on the type table puts the table itself in slot 1, so a stack
					// size of exactly 1 means no constructor arguments. Any other size falls
					// through to the invalid-arguments error.
					if(LuaAPI.lua_gettop(L) == 1)
					{
						SelneRo.Fight.BaseBuff gen_ret = new SelneRo.Fight.BaseBuff();
						translator.Push(L, gen_ret);
                        
						return 1;
					}
					
				}
				catch(System.Exception gen_e) {
					// Turns the C# exception text into a Lua error instead of letting the
					// exception cross into native code.
					return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
				}
				return LuaAPI.luaL_error(L, "invalid arguments to SelneRo.Fight.BaseBuff constructor!");
            }
			
			
			[MonoPInvokeCallback(typeof(LuaCSFunction))]
			static int _m_InitByLua(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                    // No count or type check is made here. If slot 1 is not a BaseBuff the cast
                    // throws, and the catch turns that into a Lua error.
                    SelneRo.Fight.BaseBuff gen_to_be_invoked = (SelneRo.Fight.BaseBuff)translator.FastGetCSObj(L, 1);
                    int gen_param_buffType = LuaAPI.xlua_tointeger(L, 2);
                    
                    gen_to_be_invoked.InitByLua( gen_param_buffType );
                    
                    
                    
                    return 0;
                
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
            [MonoPInvokeCallback(typeof(LuaCSFunction))]
            static int _m_Live(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				int gen_param_count = LuaAPI.lua_gettop(L);
            
                // Overloads are picked by count and type. buff:Live(true) has count 2 with a
                // boolean in slot 2 and calls Live(bool). buff:Live() has count 1 and calls
                // Live(). buff:Live(1) matches neither and ends in the invalid-arguments error.
                if(gen_param_count == 2&& (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 2))) 
                {
                    SelneRo.Fight.BaseBuff gen_to_be_invoked = (SelneRo.Fight.BaseBuff)translator.FastGetCSObj(L, 1);
                    bool gen_param_active = LuaAPI.lua_toboolean(L, 2);
                    
                    gen_to_be_invoked.Live( gen_param_active );
                    
                    
                    
                    return 0;
                }
                if(gen_param_count == 1) 
                {
                    SelneRo.Fight.BaseBuff gen_to_be_invoked = (SelneRo.Fight.BaseBuff)translator.FastGetCSObj(L, 1);
                    
                    gen_to_be_invoked.Live(  );
                    
                    
                    
                    return 0;
                }
                
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            
            return LuaAPI.luaL_error(L, "invalid arguments to SelneRo.Fight.BaseBuff.Live!");
        }
        
            [MonoPInvokeCallback(typeof(LuaCSFunction))]
            static int _m_Dead(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                    SelneRo.Fight.BaseBuff gen_to_be_invoked = (SelneRo.Fight.BaseBuff)translator.FastGetCSObj(L, 1);
                    
                        gen_to_be_invoked.Dead(  );
                    
                    
                    
                    return 0;
                
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_transfrom(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
			    SelneRo.Fight.BaseBuff gen_to_be_invoked = (SelneRo.Fight.BaseBuff)translator.FastGetCSObj(L, 1);
                // Pushes transfrom through the general translator push. The 1 returned below
                // counts this single value.
                translator.Push(L, gen_to_be_invoked.transfrom);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        
        
		}
	}
}
