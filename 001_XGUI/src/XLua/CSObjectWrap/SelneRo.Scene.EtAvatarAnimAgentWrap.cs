/*
 * Exposes the scene class SelneRo.Scene.EtAvatarAnimAgent to Lua through xLua. __Register installs
 * one entry point for each exposed method and for the stateName getter and setter, and it also
 * installs a constructor hook. At run time each entry point finds the ObjectTranslator for the Lua
 * state and reads the agent from stack slot 1. It then converts the remaining stack slots into C#
 * arguments, calls the agent and pushes any result back. Overloaded methods pick a C# overload by
 * counting and type-checking the stack values before reading them.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;

using System;
using XLua;

namespace XLua.CSObjectWrap
{
    /// <summary>
    /// Lua binding for SelneRo.Scene.EtAvatarAnimAgent. Every entry point takes the agent from stack
    /// slot 1, turns any C# exception into a Lua error, and returns the number of values it pushed.
    /// </summary>
    public class SelneRoSceneEtAvatarAnimAgentWrap 
    {
        /// <summary>
        /// Called once per Lua state before Lua code can use the agent type. The
        /// object-registration calls must stay bracketed by the Begin/End pair for the object
        /// table, and the class-registration calls by their own pair.
        /// </summary>
        public static void __Register(RealStatePtr L)
        {
			// The translator is looked up per Lua state, so each state gets its own object
			// mapping. Every callback below repeats this lookup rather than caching it.
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(SelneRo.Scene.EtAvatarAnimAgent);
			// The counts 9, 1 and 1 equal the nine methods, one getter and one setter registered
			// below. They have to be changed together with the RegisterFunc calls if a member is
			// added or removed.
			Utils.BeginObjectRegister(type, L, translator, 0, 9, 1, 1, -1);
			
			
            // The Lua-side name on each line is the key scripts index with; the C# callback only
            // decides how arguments are read.
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "LoadAnimAndPartAsync", _m_LoadAnimAndPartAsync);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "SuspendFllow", _m_SuspendFllow);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "FllowBone", _m_FllowBone);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "ImmediFllow", _m_ImmediFllow);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "Update", _m_Update);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "ShowModel", _m_ShowModel);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "RemovePart", _m_RemovePart);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetVisible", _m_SetVisible);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "Reset", _m_Reset);
			
			
			// The getter and setter share the field name "stateName", so Lua reads and assignments
			// of agent.stateName route to two different callbacks.
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "stateName", _g_get_stateName);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "stateName", _s_set_stateName);
            
			
			Utils.EndObjectRegister(type, L, translator, null, null,
			    null, null, null);

		    // __CreateInstance becomes the constructor that runs when Lua calls the class itself.
		    // No static methods or static properties are registered between this call and
		    // EndClassRegister.
		    Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
			
			
			
			
			Utils.EndClassRegister(type, L, translator);
        }

        /// <summary>
        /// Builds a new agent from a Transform and an integer id and pushes it as one Lua value.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Slot 1 is never read; the two constructor arguments are expected in slots 2 and
                // 3. A call with any other count, or with a slot-3 value that is not a number,
                // skips the block and reaches the invalid-arguments error.
                if(LuaAPI.lua_gettop(L) == 3 && translator.Assignable<UnityEngine.Transform>(L, 2) && LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3))
                {
                    UnityEngine.Transform _ownerTransform = (UnityEngine.Transform)translator.GetObject(L, 2, typeof(UnityEngine.Transform));
                    // The number in slot 3 must pass the LUA_TNUMBER check above; a string holding
                    // digits is rejected rather than converted.
                    int _animId = LuaAPI.xlua_tointeger(L, 3);
                    
                    // The new object is handed to the translator, which gives Lua a reference to
                    // it; the single return value is that reference.
                    var gen_ret = new SelneRo.Scene.EtAvatarAnimAgent(_ownerTransform, _animId);
                    translator.Push(L, gen_ret);
                        
                    return 1;
                }
                
            }
            catch(System.Exception gen_e) {
                // The exception text, including its type and stack trace from ToString, becomes
                // the Lua error message.
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached only when no argument pattern matched and nothing was thrown.
            return LuaAPI.luaL_error(L, "invalid arguments to SelneRo.Scene.EtAvatarAnimAgent constructor!");
            
        }

        
        /// <summary>
        /// Loads animation and part data for the agent. The overload is chosen by argument count
        /// from 7 to 10, including the agent in slot 1.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_LoadAnimAndPartAsync(RealStatePtr L)
        {
            
            
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // FastGetCSObj is used without a type check; if slot 1 is not an agent, the cast
                // or the call throws, and the catch below turns that into a Lua error.
                SelneRo.Scene.EtAvatarAnimAgent gen_to_be_invoked = (SelneRo.Scene.EtAvatarAnimAgent)translator.FastGetCSObj(L, 1);
            
            
            
                
                {
                    // Includes the agent in slot 1, so agent:LoadAnimAndPartAsync with six
                    // arguments gives a count of 7.
                    int gen_param_count = LuaAPI.lua_gettop(L);
                    // Overloads are tried from the most arguments down, and a count that matches
                    // no branch falls through to the "invalid arguments" error. With 10 arguments,
                    // the tenth must be assignable to SelneRo.ActionX; it becomes the completion
                    // callback.
                    if(gen_param_count == 10&& (LuaAPI.lua_isnil(L, 2) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 2)) && (LuaAPI.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 3)) && (LuaAPI.lua_isnil(L, 4) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 4)) && LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5) && (LuaAPI.lua_isnil(L, 6) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 6)) && (LuaAPI.lua_isnil(L, 7) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 7)) && LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 8) && (LuaAPI.lua_isnil(L, 9) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 9)) && translator.Assignable<SelneRo.ActionX>(L, 10))
                    {
                        // String slots accept nil as well as strings, but the number slots 5 and 8
                        // accept only real numbers. Passing nil for slot 5 therefore matches no
                        // branch.
                        string _animPath = LuaAPI.lua_tostring(L, 2);
                        string _maskAnimPath = LuaAPI.lua_tostring(L, 3);
                        string _replacePath = LuaAPI.lua_tostring(L, 4);
                        int _bundleRoleId = LuaAPI.xlua_tointeger(L, 5);
                        string _equipAction = LuaAPI.lua_tostring(L, 6);
                        string _skillAction = LuaAPI.lua_tostring(L, 7);
                        int _effectType = LuaAPI.xlua_tointeger(L, 8);
                        string _effectParentPath = LuaAPI.lua_tostring(L, 9);
                        // Reached only after Assignable succeeded for slot 10, so GetDelegate
                        // converts that Lua value into the callback invoked by the agent.
                        SelneRo.ActionX _finished = translator.GetDelegate<SelneRo.ActionX>(L, 10);
                        
                        gen_to_be_invoked.LoadAnimAndPartAsync( _animPath, _maskAnimPath, _replacePath, _bundleRoleId, _equipAction, _skillAction, _effectType, _effectParentPath, _finished );
                        
                        

                        

                        return 0;
                    }
                    // With nine values no callback is supplied, and null is passed for the
                    // completion argument.
                    if(gen_param_count == 9&& (LuaAPI.lua_isnil(L, 2) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 2)) && (LuaAPI.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 3)) && (LuaAPI.lua_isnil(L, 4) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 4)) && LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5) && (LuaAPI.lua_isnil(L, 6) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 6)) && (LuaAPI.lua_isnil(L, 7) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 7)) && LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 8) && (LuaAPI.lua_isnil(L, 9) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 9)))
                    {
                        string _animPath = LuaAPI.lua_tostring(L, 2);
                        string _maskAnimPath = LuaAPI.lua_tostring(L, 3);
                        string _replacePath = LuaAPI.lua_tostring(L, 4);
                        int _bundleRoleId = LuaAPI.xlua_tointeger(L, 5);
                        string _equipAction = LuaAPI.lua_tostring(L, 6);
                        string _skillAction = LuaAPI.lua_tostring(L, 7);
                        int _effectType = LuaAPI.xlua_tointeger(L, 8);
                        string _effectParentPath = LuaAPI.lua_tostring(L, 9);
                        
                        // Same call as the 10-argument branch but with a null completion delegate.
                        gen_to_be_invoked.LoadAnimAndPartAsync( _animPath, _maskAnimPath, _replacePath, _bundleRoleId, _equipAction, _skillAction, _effectType, _effectParentPath, null );
                        
                        

                        

                        return 0;
                    }
                    // With eight values both the effect parent path and the completion callback
                    // are passed as null.
                    if(gen_param_count == 8&& (LuaAPI.lua_isnil(L, 2) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 2)) && (LuaAPI.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 3)) && (LuaAPI.lua_isnil(L, 4) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 4)) && LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5) && (LuaAPI.lua_isnil(L, 6) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 6)) && (LuaAPI.lua_isnil(L, 7) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 7)) && LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 8))
                    {
                        string _animPath = LuaAPI.lua_tostring(L, 2);
                        string _maskAnimPath = LuaAPI.lua_tostring(L, 3);
                        string _replacePath = LuaAPI.lua_tostring(L, 4);
                        int _bundleRoleId = LuaAPI.xlua_tointeger(L, 5);
                        string _equipAction = LuaAPI.lua_tostring(L, 6);
                        string _skillAction = LuaAPI.lua_tostring(L, 7);
                        int _effectType = LuaAPI.xlua_tointeger(L, 8);
                        
                        // effectType from slot 8 is still used here; only the last two arguments
                        // are nulled.
                        gen_to_be_invoked.LoadAnimAndPartAsync( _animPath, _maskAnimPath, _replacePath, _bundleRoleId, _equipAction, _skillAction, _effectType, null, null );
                        
                        

                        

                        return 0;
                    }
                    // Fewest accepted arguments. Example: agent:LoadAnimAndPartAsync("a", nil,
                    // nil, 5, nil, nil) gives a count of 7. It lands here and calls the agent with
                    // effectType -1 and nulls for the effect parent path and the callback.
                    if(gen_param_count == 7&& (LuaAPI.lua_isnil(L, 2) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 2)) && (LuaAPI.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 3)) && (LuaAPI.lua_isnil(L, 4) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 4)) && LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5) && (LuaAPI.lua_isnil(L, 6) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 6)) && (LuaAPI.lua_isnil(L, 7) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 7)))
                    {
                        string _animPath = LuaAPI.lua_tostring(L, 2);
                        string _maskAnimPath = LuaAPI.lua_tostring(L, 3);
                        string _replacePath = LuaAPI.lua_tostring(L, 4);
                        int _bundleRoleId = LuaAPI.xlua_tointeger(L, 5);
                        string _equipAction = LuaAPI.lua_tostring(L, 6);
                        string _skillAction = LuaAPI.lua_tostring(L, 7);
                        
                        // The wrapper itself supplies -1 for effectType, so Lua code that omits
                        // slot 8 gets -1, not any other value.
                        gen_to_be_invoked.LoadAnimAndPartAsync( _animPath, _maskAnimPath, _replacePath, _bundleRoleId, _equipAction, _skillAction, -1, null, null );
                        
                        

                        

                        return 0;
                    }
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            
            // Reached for any count outside 7 to 10, or when a slot fails its type check, for
            // example a string where slot 5 needs a number.
            return LuaAPI.luaL_error(L, "invalid arguments to SelneRo.Scene.EtAvatarAnimAgent.LoadAnimAndPartAsync!");
        }
        
        /// <summary>
        /// Two overloads: bone id and an immediate flag, with or without a duration.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_SuspendFllow(RealStatePtr L)
        {
            
            
            try {
            
                SelneRo.Scene.EtAvatarAnimAgent gen_to_be_invoked = (SelneRo.Scene.EtAvatarAnimAgent)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
            
            
            
                
                {
                    int gen_param_count = LuaAPI.lua_gettop(L);
                    // Slot 3 must be a real Lua boolean; nil or a number there fails the
                    // LUA_TBOOLEAN check and falls to the error.
                    if(gen_param_count == 4&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)))
                    {
                        int _fllowBoneId = LuaAPI.xlua_tointeger(L, 2);
                        bool _immed = LuaAPI.lua_toboolean(L, 3);
                        // The Lua number is narrowed from double to float before the call.
                        float _duration = (float)LuaAPI.lua_tonumber(L, 4);
                        
                        gen_to_be_invoked.SuspendFllow( _fllowBoneId, _immed, _duration );
                        
                        

                        

                        return 0;
                    }
                    // Example: agent:SuspendFllow(3, true) gives a count of 3, so this branch
                    // runs. The C# overload without a duration is called, and whatever it does for
                    // the duration is decided by the agent.
                    if(gen_param_count == 3&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 3)))
                    {
                        int _fllowBoneId = LuaAPI.xlua_tointeger(L, 2);
                        bool _immed = LuaAPI.lua_toboolean(L, 3);
                        
                        // The two-argument overload is called here; the wrapper does not pass any
                        // duration value of its own.
                        gen_to_be_invoked.SuspendFllow( _fllowBoneId, _immed );
                        
                        

                        

                        return 0;
                    }
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            
            // Any count other than 3 or 4, or a wrong slot type, ends here.
            return LuaAPI.luaL_error(L, "invalid arguments to SelneRo.Scene.EtAvatarAnimAgent.SuspendFllow!");
        }
        
        /// <summary>
        /// Three overloads with 3, 4 or 5 C# arguments, selected by stack counts of 4, 5 and 6.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_FllowBone(RealStatePtr L)
        {
            
            
            try {
            
                SelneRo.Scene.EtAvatarAnimAgent gen_to_be_invoked = (SelneRo.Scene.EtAvatarAnimAgent)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
            
            
            
                
                {
                    int gen_param_count = LuaAPI.lua_gettop(L);
                    // The two ids in slots 2 and 3 must be numbers. The special bone name in slot
                    // 4 may be nil, and the two times must be numbers.
                    if(gen_param_count == 6&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaAPI.lua_isnil(L, 4) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 4)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 6)))
                    {
                        int _fllowBoneId = LuaAPI.xlua_tointeger(L, 2);
                        int _fllowTargetId = LuaAPI.xlua_tointeger(L, 3);
                        // A nil in slot 4 passes the type check above, so the agent must cope with
                        // whatever lua_tostring returns for nil.
                        string _specialFllowBone = LuaAPI.lua_tostring(L, 4);
                        float _immedTime = (float)LuaAPI.lua_tonumber(L, 5);
                        float _fllowTime = (float)LuaAPI.lua_tonumber(L, 6);
                        
                        gen_to_be_invoked.FllowBone( _fllowBoneId, _fllowTargetId, _specialFllowBone, _immedTime, _fllowTime );
                        
                        

                        

                        return 0;
                    }
                    // Drops the follow time; the five-value form calls the four-argument C#
                    // overload.
                    if(gen_param_count == 5&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaAPI.lua_isnil(L, 4) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 4)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)))
                    {
                        int _fllowBoneId = LuaAPI.xlua_tointeger(L, 2);
                        int _fllowTargetId = LuaAPI.xlua_tointeger(L, 3);
                        string _specialFllowBone = LuaAPI.lua_tostring(L, 4);
                        float _immedTime = (float)LuaAPI.lua_tonumber(L, 5);
                        
                        gen_to_be_invoked.FllowBone( _fllowBoneId, _fllowTargetId, _specialFllowBone, _immedTime );
                        
                        

                        

                        return 0;
                    }
                    // Drops both times; for example agent:FllowBone(1, 2, nil) gives a count of 4
                    // and reaches this branch.
                    if(gen_param_count == 4&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaAPI.lua_isnil(L, 4) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 4)))
                    {
                        int _fllowBoneId = LuaAPI.xlua_tointeger(L, 2);
                        int _fllowTargetId = LuaAPI.xlua_tointeger(L, 3);
                        string _specialFllowBone = LuaAPI.lua_tostring(L, 4);
                        
                        gen_to_be_invoked.FllowBone( _fllowBoneId, _fllowTargetId, _specialFllowBone );
                        
                        

                        

                        return 0;
                    }
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            
            return LuaAPI.luaL_error(L, "invalid arguments to SelneRo.Scene.EtAvatarAnimAgent.FllowBone!");
        }
        
        
        /// <summary>
        /// Takes no arguments; the stack count is never read, so extra Lua arguments are ignored.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ImmediFllow(RealStatePtr L)
        {
            
            
            try {
            
                SelneRo.Scene.EtAvatarAnimAgent gen_to_be_invoked = (SelneRo.Scene.EtAvatarAnimAgent)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
            
            
                // Returns nothing to Lua, so the callback reports zero pushed values.
                gen_to_be_invoked.ImmediFllow(  );
            
            

            

            return 0;
            
        } catch(System.Exception gen_e) {
            return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
        }
        
        
        
    }
    
    /// <summary>
    /// Forwards a per-frame update to the agent; like ImmediFllow, it ignores any extra arguments.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
    static int _m_Update(RealStatePtr L)
    {
        
        
        try {
        
            SelneRo.Scene.EtAvatarAnimAgent gen_to_be_invoked = (SelneRo.Scene.EtAvatarAnimAgent)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
        
        
            gen_to_be_invoked.Update(  );
        
        

        

        return 0;
        
    } catch(System.Exception gen_e) {
        return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
    }
        
        
        
    }
    
    
    /// <summary>
    /// Shows one part by id and returns the agent's boolean result to Lua.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
    static int _m_ShowModel(RealStatePtr L)
    {
        
            
        
        try {
            SelneRo.Scene.EtAvatarAnimAgent gen_to_be_invoked = (SelneRo.Scene.EtAvatarAnimAgent)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
            // Unlike the overloaded methods, this reads slot 2 directly with no count or type
            // check.
            int _partId = LuaAPI.xlua_tointeger(L, 2);
            
                var gen_ret = gen_to_be_invoked.ShowModel( _partId );
                // The C# bool becomes a Lua boolean, and the single return value tells Lua one
                // value was pushed.
                LuaAPI.lua_pushboolean(L, gen_ret);
            
            

            

            // If the agent's ShowModel throws, control goes to the catch before anything is
            // pushed.
            return 1;
        } catch(System.Exception gen_e) {
            return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
        }
        
        
        
    }

    
    /// <summary>
    /// Removes one part by id; nothing is returned to Lua.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
    static int _m_RemovePart(RealStatePtr L)
    {
        
            
        
        try {
			
            SelneRo.Scene.EtAvatarAnimAgent gen_to_be_invoked = (SelneRo.Scene.EtAvatarAnimAgent)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
            // Read without a prior type or count check, as in ShowModel.
            int _partId = LuaAPI.xlua_tointeger(L, 2);
            
            gen_to_be_invoked.RemovePart( _partId );
            
            

            

            return 0;
        } catch(System.Exception gen_e) {
            return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
        }
        
        
        
    }

    
    /// <summary>
    /// Sets visibility from slot 2 using Lua truthiness rather than a strict boolean check.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
    static int _m_SetVisible(RealStatePtr L)
    {
        
            
        
        try {
			
            SelneRo.Scene.EtAvatarAnimAgent gen_to_be_invoked = (SelneRo.Scene.EtAvatarAnimAgent)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
            // lua_toboolean follows Lua rules: only nil and false give false. So
            // agent:SetVisible(0) makes the agent visible, and omitting the argument gives false.
            bool _visible = LuaAPI.lua_toboolean(L, 2);
            
            gen_to_be_invoked.SetVisible( _visible );
            
            

            

            return 0;
        } catch(System.Exception gen_e) {
            return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
        }
        
        
        
    }
    
    
    /// <summary>
    /// Resets the agent; takes no arguments and pushes nothing.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
    static int _m_Reset(RealStatePtr L)
    {
        
        
        try {
        
            SelneRo.Scene.EtAvatarAnimAgent gen_to_be_invoked = (SelneRo.Scene.EtAvatarAnimAgent)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
        
        
            gen_to_be_invoked.Reset(  );
        
        

        

        return 0;
        
    } catch(System.Exception gen_e) {
        return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
    }
        
        
        
    }
    
    /// <summary>
    /// Reads the agent's stateName field and pushes it as a Lua string.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
    static int _g_get_stateName(RealStatePtr L)
    {
        try {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
			SelneRo.Scene.EtAvatarAnimAgent gen_to_be_invoked = (SelneRo.Scene.EtAvatarAnimAgent)translator.FastGetCSObj(L, 1);
            // The push happens inside the try, so a failure while reading the agent raises a Lua
            // error instead of returning 1 with nothing pushed.
            LuaAPI.lua_pushstring(L, gen_to_be_invoked.stateName);
        } catch(System.Exception gen_e) {
            return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
        }
        return 1;
    }
    
    /// <summary>
    /// The value being assigned arrives in slot 2, after the agent in slot 1.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
    static int _s_set_stateName(RealStatePtr L)
    {
        try {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
			SelneRo.Scene.EtAvatarAnimAgent gen_to_be_invoked = (SelneRo.Scene.EtAvatarAnimAgent)translator.FastGetCSObj(L, 1);
            // Assigning any value that is not a string goes through lua_tostring, so what ends up
            // in stateName follows that conversion.
            gen_to_be_invoked.stateName = LuaAPI.lua_tostring(L, 2);
        } catch(System.Exception gen_e) {
            return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
        }
        // A setter pushes nothing back to Lua.
        return 0;
    }
    
	
    
    
    
    
}
}
