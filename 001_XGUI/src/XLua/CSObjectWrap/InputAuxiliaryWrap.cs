/*
 * Exposes InputAuxiliary to Lua through xLua: a constructor, three static key-registration
 * functions and the instance method OnDestroy. __Register puts OnDestroy on the instance side and
 * the constructor and statics on the class side, and it must run before Lua uses the type. Each
 * static wrapper reads a KeyCode from slot 1 and a Lua function from slot 2. It turns the function
 * into a Unity delegate and passes both to InputAuxiliary. C# exceptions become Lua errors
 * prefixed "c# exception:".
 */
using XLua.LuaDLL;
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using System;


namespace XLua.CSObjectWrap
{
    public class InputAuxiliaryWrap 
    {
        public static void __Register(RealStatePtr L)
        {
			System.Type type = typeof(InputAuxiliary);
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			// The instance side declares one method, OnDestroy, registered under METHOD_IDX, so
			// Lua calls it on an object rather than on the class.
			Utils.BeginObjectRegister(type, L, translator, 0, 1, 0, 0, -1);
			
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "OnDestroy", _m_OnDestroy);
			
			
			Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

            // The class side holds the constructor plus RegisterKey, RegisterDoubleKey and
            // RegisterCtrlKey.
            Utils.BeginClassRegister(type, L, __CreateInstance, 4, 0, 0);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "RegisterKey", _m_RegisterKey_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "RegisterDoubleKey", _m_RegisterDoubleKey_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "RegisterCtrlKey", _m_RegisterCtrlKey_xlua_st_);
            
			
            Utils.EndClassRegister(type, L, translator);
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            
			try {
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				// Exactly one stack value counts as a valid constructor call; any other count ends
				// in the invalid-arguments error below.
				if(LuaDLL.Lua.lua_gettop(L) == 1)
				{
					
					InputAuxiliary gen_ret = new InputAuxiliary();
					translator.Push(L, gen_ret);
                    
					return 1;
				}
				
			}
			catch(System.Exception gen_e) {
				return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
			}
            return LuaDLL.Lua.luaL_error(L, "invalid arguments to InputAuxiliary constructor!");
            
        }
        
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_RegisterKey_xlua_st_(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                    // No count or type check comes before these reads; if converting either slot
                    // throws, the catch below reports it as a Lua error.
                    UnityEngine.KeyCode _key;translator.Get(L, 1, out _key);
                    // The Lua value in slot 2 is wrapped as a parameterless UnityAction, so C#
                    // code can invoke the Lua function later.
                    UnityEngine.Events.UnityAction _method = translator.GetDelegate<UnityEngine.Events.UnityAction>(L, 2);
                    
                    InputAuxiliary.RegisterKey( _key, _method );
                    
                    
                    
                    return 0;
                
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_RegisterDoubleKey_xlua_st_(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                    UnityEngine.KeyCode _key;translator.Get(L, 1, out _key);
                    // Here the delegate type is UnityAction<bool>, so the Lua function gets one
                    // boolean argument each time it is invoked.
                    UnityEngine.Events.UnityAction<bool> _method = translator.GetDelegate<UnityEngine.Events.UnityAction<bool>>(L, 2);
                    
                    InputAuxiliary.RegisterDoubleKey( _key, _method );
                    
                    
                    
                    return 0;
                
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_RegisterCtrlKey_xlua_st_(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                    // Slot 1 is read as a KeyCode, just as in RegisterKey; only the InputAuxiliary
                    // method called differs.
                    UnityEngine.KeyCode _ctrl;translator.Get(L, 1, out _ctrl);
                    UnityEngine.Events.UnityAction _method = translator.GetDelegate<UnityEngine.Events.UnityAction>(L, 2);
                    
                    InputAuxiliary.RegisterCtrlKey( _ctrl, _method );
                    
                    
                    
                    return 0;
                
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		
        
		
		
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_OnDestroy(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Slot 1 holds the object the method is called on; the cast throws if that object
                // is not an InputAuxiliary, and the catch turns this into a Lua error.
                InputAuxiliary gen_to_be_invoked = (InputAuxiliary)translator.FastGetCSObj(L, 1);
            
                {
                    
                    gen_to_be_invoked.OnDestroy(  );

                    
                    // Nothing is pushed, so Lua receives no return values.
                    return 0;
                }
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		
    }
}
