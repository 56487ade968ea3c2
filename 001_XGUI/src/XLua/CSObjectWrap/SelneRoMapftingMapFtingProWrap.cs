/*
 * Exposes SelneRo.Mapfting.MapFtingPro to Lua through XLua. __Register installs a constructor, two
 * parameterless instance methods, eight field getters, one setter and a static "instance" getter
 * into the Lua state. Each callback finds the ObjectTranslator for the state, reads the C# target
 * from stack slot 1 when it needs one, does one call or field access, and pushes any result back.
 * Every callback catches C# exceptions and raises them as Lua errors prefixed with "c#
 * exception:", so failures in game code reach Lua as ordinary errors.
 */
using System;
using XLua.LuaDLL;


namespace XLua.CSObjectWrap
{
    public class SelneRoMapftingMapFtingProWrap 
    {
        
        /// <summary>
        /// Builds the instance-side tables (methods, getters, setters) first and then the
        /// class-side table (constructor and static getter). Each Begin call is closed by its
        /// matching End call before the next group starts.
        /// </summary>
        public static void __Register(IntPtr L)
        {
            // The translator is keyed by the Lua state, so each callback looks it up again from L
            // rather than keeping it in a field.
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            System.Type type = typeof(SelneRo.Mapfting.MapFtingPro);
			// The 0, 2, 8 and 1 arguments match the metamethod, method, getter and setter
			// registrations that follow: no metamethods, two methods, eight getters and one
			// setter. Keep them in step when a member is added or removed.
			Utils.BeginObjectRegister(type, L, translator, 0, 2, 8, 1, -1);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "AwakeFight", _m_AwakeFight);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "AwakeEntity", _m_AwakeEntity);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "entityFllowPart", _g_get_entityFllowPart);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "entityParent", _g_get_entityParent);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "entityDead", _g_get_entityDead);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "effectParent", _g_get_effectParent);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "effectDead", _g_get_effectDead);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "buffParent", _g_get_buffParent);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "buffDead", _g_get_buffDead);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "fightProgram", _g_get_fightProgram);
            
			// fightProgram is the only member with a setter. The other seven fields can be read
			// from Lua but not assigned.
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "fightProgram", _s_set_fightProgram);
            
			// The nulls mean no custom index or newindex fallbacks are supplied for this type.
			Utils.EndObjectRegister(type, L, translator, null, null,
			    null, null, null);

			// __CreateInstance becomes the constructor, and the last two counts match one static
			// getter and zero static setters.
			Utils.BeginClassRegister(type, L, __CreateInstance, 1, 1, 0);
			Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "instance", _g_get_instance);
            
			
			Utils.EndClassRegister(type, L, translator);
        }

        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int __CreateInstance(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // A stack of exactly one value, the class table being called, means no constructor
                // arguments were passed. With any other count the parameterless constructor is not
                // used, and execution falls through to the invalid-arguments error.
                if(LuaDLL.Lua.lua_gettop(L) == 1)
                {
                    SelneRo.Mapfting.MapFtingPro gen_ret = new SelneRo.Mapfting.MapFtingPro();
                    translator.Push(L, gen_ret);
                    return 1;
                }
                
            }
            catch(System.Exception gen_e) {
                // The exception text, including its stack trace, is appended to the Lua error
                // message.
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached only when the argument count did not match, because the successful path has
            // already returned.
            return LuaDLL.Lua.luaL_error(L, "invalid arguments to SelneRo.Mapfting.MapFtingPro constructor!");
            
        }
        
        
        
        
        
        
        
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_AwakeFight(IntPtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                // Slot 1 holds the receiver when Lua calls obj:AwakeFight(). The cast throws if
                // that slot converts to some other type, and the catch turns the throw into a Lua
                // error.
                SelneRo.Mapfting.MapFtingPro gen_to_be_invoked = (SelneRo.Mapfting.MapFtingPro)translator.FastGetCSObj(L, 1);
            
            
                    
                    {
                        
                        gen_to_be_invoked.AwakeFight(  );
                        
                        
                        
                        // Returns zero because AwakeFight pushes nothing onto the Lua stack.
                        return 0;
                    }
                
            }
            catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_AwakeEntity(IntPtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
                // Works the same way as _m_AwakeFight: the receiver comes from slot 1, and the
                // call takes no Lua arguments.
                SelneRo.Mapfting.MapFtingPro gen_to_be_invoked = (SelneRo.Mapfting.MapFtingPro)translator.FastGetCSObj(L, 1);
            
            
                    
                    {
                        
                        gen_to_be_invoked.AwakeEntity(  );
                        
                        
                        
                        // No return values are pushed, so Lua receives nothing from AwakeEntity.
                        return 0;
                    }
                
            }
            catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            
        }
        
        
        
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_instance(IntPtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // A static read, so no receiver is taken from the stack. Whatever
                // MapFtingPro.instance holds at call time is pushed.
                translator.Push(L, SelneRo.Mapfting.MapFtingPro.instance);
                
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            
            // Reports one value on the stack, the pushed instance.
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_entityFllowPart(IntPtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    SelneRo.Mapfting.MapFtingPro gen_to_be_invoked = (SelneRo.Mapfting.MapFtingPro)translator.FastGetCSObj(L, 1);
                // The getter pushes the field's current value on every access, so Lua sees later
                // changes made on the C# side.
                translator.Push(L, gen_to_be_invoked.entityFllowPart);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            
            // Every getter returns 1 for the single pushed value. A thrown exception leaves
            // through the catch instead.
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_entityParent(IntPtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    SelneRo.Mapfting.MapFtingPro gen_to_be_invoked = (SelneRo.Mapfting.MapFtingPro)translator.FastGetCSObj(L, 1);
                // Uses the same receiver-then-push pattern as the other instance getters.
                translator.Push(L, gen_to_be_invoked.entityParent);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_entityDead(IntPtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    SelneRo.Mapfting.MapFtingPro gen_to_be_invoked = (SelneRo.Mapfting.MapFtingPro)translator.FastGetCSObj(L, 1);
                // The dead getters are read-only from Lua, like their parent counterparts.
                translator.Push(L, gen_to_be_invoked.entityDead);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_effectParent(IntPtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    SelneRo.Mapfting.MapFtingPro gen_to_be_invoked = (SelneRo.Mapfting.MapFtingPro)translator.FastGetCSObj(L, 1);
                // The effect fields are read the same way as the entity fields.
                translator.Push(L, gen_to_be_invoked.effectParent);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_effectDead(IntPtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    SelneRo.Mapfting.MapFtingPro gen_to_be_invoked = (SelneRo.Mapfting.MapFtingPro)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.effectDead);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_buffParent(IntPtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    SelneRo.Mapfting.MapFtingPro gen_to_be_invoked = (SelneRo.Mapfting.MapFtingPro)translator.FastGetCSObj(L, 1);
                // The buff fields follow the same pattern.
                translator.Push(L, gen_to_be_invoked.buffParent);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_buffDead(IntPtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    SelneRo.Mapfting.MapFtingPro gen_to_be_invoked = (SelneRo.Mapfting.MapFtingPro)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.buffDead);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_fightProgram(IntPtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    SelneRo.Mapfting.MapFtingPro gen_to_be_invoked = (SelneRo.Mapfting.MapFtingPro)translator.FastGetCSObj(L, 1);
                // This getter pairs with _s_set_fightProgram, which is registered under the same
                // name.
                translator.Push(L, gen_to_be_invoked.fightProgram);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            
            return 1;
        }
        
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_fightProgram(IntPtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    SelneRo.Mapfting.MapFtingPro gen_to_be_invoked = (SelneRo.Mapfting.MapFtingPro)translator.FastGetCSObj(L, 1);
                // Slot 1 is the receiver and slot 2 the assigned value. If the converted object is
                // not a FightProgram, the cast throws and the assignment is reported as a Lua
                // error, leaving the field unchanged.
                gen_to_be_invoked.fightProgram = (SelneRo.Fight.FightProgram)translator.GetObject(L, 2, typeof(SelneRo.Fight.FightProgram));
            
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            
            // A setter pushes nothing, so it returns zero results.
            return 0;
        }
        
		
		
		
		
    }
}
