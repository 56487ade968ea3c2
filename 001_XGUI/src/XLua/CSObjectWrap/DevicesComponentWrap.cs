#if USE_UNI_LUA
using LuaAPI = UniLua.Lua;
using RealStatePtr = UniLua.ILuaState;
using LuaCSFunction = UniLua.CSharpFunctionDelegate;
#else
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;
#endif

using XLua;
using System;


namespace XLua.CSObjectWrap
{
    public class DevicesComponentWrap
    {
        public static void __Register(RealStatePtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(DevicesComponent);
			Utils.BeginObjectRegister(type, L, translator, 0, 0, 1, 1, -1);
			
			
			
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "updateInterval", _g_get_updateInterval);
            
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "updateInterval", _s_set_updateInterval);
            
			
			Utils.EndObjectRegister(type, L, translator, null, null,
			    null, null, null);

		    Utils.BeginClassRegister(type, L, __CreateInstance, 1, 7, 7);
			
			
            
			Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "onLowMemory", _g_get_onLowMemory);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "onNetworkReachability", _g_get_onNetworkReachability);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "noActionSecond1", _g_get_noActionSecond1);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "noActionSecond2", _g_get_noActionSecond2);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "onDoAction", _g_get_onDoAction);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "leaveFocusTime", _g_get_leaveFocusTime);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "currentFPS", _g_get_currentFPS);
            
			Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "onLowMemory", _s_set_onLowMemory);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "onNetworkReachability", _s_set_onNetworkReachability);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "noActionSecond1", _s_set_noActionSecond1);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "noActionSecond2", _s_set_noActionSecond2);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "onDoAction", _s_set_onDoAction);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "leaveFocusTime", _s_set_leaveFocusTime);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "currentFPS", _s_set_currentFPS);
            
			
			Utils.EndClassRegister(type, L, translator);
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                if(LuaAPI.lua_gettop(L) == 1)
                {
                    
                    DevicesComponent gen_ret = new DevicesComponent();
                    translator.Push(L, gen_ret);
                    return 1;
                }
                
            }
            catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return LuaAPI.luaL_error(L, "invalid arguments to DevicesComponent constructor!");
            
        }
        
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_onLowMemory(RealStatePtr L)
        {
		    try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    
                translator.Push(L, DevicesComponent.onLowMemory);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_onNetworkReachability(RealStatePtr L)
        {
		    try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    
                translator.Push(L, DevicesComponent.onNetworkReachability);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_noActionSecond1(RealStatePtr L)
        {
		    try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    
			        LuaAPI.xlua_pushinteger(L, DevicesComponent.noActionSecond1);
			    
			    
			    
			} catch(Exception gen_e) {
			    return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_noActionSecond2(RealStatePtr L)
        {
		    try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    
			        LuaAPI.xlua_pushinteger(L, DevicesComponent.noActionSecond2);
			    
			    
			    
			} catch(Exception gen_e) {
			    return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_onDoAction(RealStatePtr L)
        {
		    try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    
                translator.Push(L, DevicesComponent.onDoAction);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_leaveFocusTime(RealStatePtr L)
        {
		    try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    
			        LuaAPI.lua_pushnumber(L, DevicesComponent.leaveFocusTime);
			    
			    
			    
			} catch(Exception gen_e) {
			    return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_updateInterval(RealStatePtr L)
        {
		    try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                DevicesComponent gen_to_be_invoked = (DevicesComponent)translator.FastGetCSObj(L, 1);
			        LuaAPI.lua_pushnumber(L, gen_to_be_invoked.updateInterval);
			    
			    
			    
			} catch(Exception gen_e) {
			    return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_currentFPS(RealStatePtr L)
        {
		    try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    
			        LuaAPI.lua_pushnumber(L, DevicesComponent.currentFPS);
			    
			    
			    
			} catch(Exception gen_e) {
			    return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
            return 1;
        }
        
		
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_onLowMemory(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				
				DevicesComponent.onLowMemory = translator.GetDelegate<UnityEngine.Events.UnityAction>(L, 1);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_onNetworkReachability(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				
				DevicesComponent.onNetworkReachability = translator.GetDelegate<UnityEngine.Events.UnityAction>(L, 1);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_noActionSecond1(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				
					DevicesComponent.noActionSecond1 = LuaAPI.xlua_tointeger(L, 1);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_noActionSecond2(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				
					DevicesComponent.noActionSecond2 = LuaAPI.xlua_tointeger(L, 1);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_onDoAction(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				
				DevicesComponent.onDoAction = translator.GetDelegate<UnityEngine.Events.UnityAction<DevicesComponent.DevicesState>>(L, 1);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_leaveFocusTime(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				
					DevicesComponent.leaveFocusTime = (float)LuaAPI.lua_tonumber(L, 1);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_updateInterval(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                DevicesComponent gen_to_be_invoked = (DevicesComponent)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.updateInterval = (float)LuaAPI.lua_tonumber(L, 2);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_currentFPS(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				
					DevicesComponent.currentFPS = (float)LuaAPI.lua_tonumber(L, 1);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
		
		
		
		
    }
}
