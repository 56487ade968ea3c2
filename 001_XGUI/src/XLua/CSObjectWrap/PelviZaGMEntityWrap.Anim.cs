/*
 * Lets Lua scripts call the animation methods of PelviZa.GMEntity through xLua, each static
 * function here acting as one Lua-callable C function. Every function follows the same path: it
 * looks up the ObjectTranslator for the Lua state, reads the target entity from stack slot 1, and
 * picks a branch by argument count and Lua types. It converts the remaining slots to C# values,
 * calls the entity method, and pushes any result back onto the Lua stack. Optional trailing
 * parameters are filled with fixed defaults when Lua leaves them out. Any C# exception, and any
 * argument list that matches no branch, is turned into a Lua error instead of a return value.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

using System;
using UnityEngine;
using XLua;


namespace XLua.CSObjectWrap
{
    public partial class PelviZaGMEntityWrap
    {
        /// <summary>
        /// Lua entry point for Anim_PlayRunAdd; the attribute marks it as a callback invoked from
        /// native Lua code, which AOT platforms need in order to call a static managed method
        /// through a function pointer.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Anim_PlayRunAdd(RealStatePtr L)
        {
			// The try block keeps managed exceptions from unwinding through the Lua C stack; the
			// catch reports them to the Lua caller as an error.
			try {
                // The translator is tied to this Lua state and is needed to turn the userdata in
                // slot 1 back into its C# object.
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                // Slot 1 holds the receiver, which a Lua colon call such as e:Anim_PlayRunAdd(3)
                // supplies automatically; if slot 1 holds a C# object of another type, the cast
                // throws and the catch turns it into a Lua error.
                PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
            
            
                
                {
                    // lua_gettop counts the receiver too, so e:Anim_PlayRunAdd(3) gives 2;
                    // lua_type must report a real number, so a numeric string such as "3" fails
                    // this test and ends in the invalid-arguments error.
                    if(LuaAPI.lua_gettop(L) == 2 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)))
                    {
                        // Reads the Lua number in slot 2 as the C# int argument.
                        int _idex = LuaAPI.xlua_tointeger(L, 2);
                        
                        gen_to_be_invoked.Anim_PlayRunAdd( _idex );
                        
                        
                        
                        // Zero tells Lua that the call returns no values.
                        return 0;
                    }
                    // Only the receiver was passed, so the call uses the default index below.
                    if(LuaAPI.lua_gettop(L) == 1)
                    {
                    
                        // When Lua omits the index, 1 is passed; e:Anim_PlayRunAdd() therefore
                        // acts like e:Anim_PlayRunAdd(1).
                        gen_to_be_invoked.Anim_PlayRunAdd( 1 );
                        
                        
                        
                        return 0;
                    }
                }
                
			} catch(System.Exception gen_e) {
				// The exception's full text is appended to the prefix, so the Lua error message
				// carries the C# exception type and message.
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
            // Reached only when no branch above matched, for example e:Anim_PlayRunAdd("3") or
            // e:Anim_PlayRunAdd(1, 2); returning luaL_error's result is how the failure is raised
            // to the Lua caller.
            return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Anim_PlayRunAdd!");
        }
        
        /// <summary>
        /// Lua entry point for Anim_PlayRunAway; it accepts one optional number and otherwise
        /// passes 1, with the same dispatch as Anim_PlayRunAdd.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Anim_PlayRunAway(RealStatePtr L)
        {
			try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
            
            
                
                {
                    // Exactly one numeric argument after the receiver selects the explicit-index
                    // form.
                    if(LuaAPI.lua_gettop(L) == 2 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)))
                    {
                        int _idex = LuaAPI.xlua_tointeger(L, 2);
                        
                        gen_to_be_invoked.Anim_PlayRunAway( _idex );
                        
                        
                        
                        return 0;
                    }
                    if(LuaAPI.lua_gettop(L) == 1)
                    {
                    
                        // With no argument the index defaults to 1.
                        gen_to_be_invoked.Anim_PlayRunAway( 1 );
                        
                        
                        
                        return 0;
                    }
                }
                
			} catch(System.Exception gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
            // Any other count or a non-number second slot lands here.
            return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Anim_PlayRunAway!");
        }
        
        /// <summary>
        /// Lua entry point for Anim_PlayWalk, with the same optional numeric index and default of 1
        /// as the two run wrappers above.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Anim_PlayWalk(RealStatePtr L)
        {
			try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
            
            
                
                {
                    // e:Anim_PlayWalk(2) gives a stack of two slots with a number in slot 2, so 2
                    // is passed through.
                    if(LuaAPI.lua_gettop(L) == 2 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)))
                    {
                        int _idx = LuaAPI.xlua_tointeger(L, 2);
                        
                        gen_to_be_invoked.Anim_PlayWalk( _idx );
                        
                        
                        
                        return 0;
                    }
                    if(LuaAPI.lua_gettop(L) == 1)
                    {
                    
                        // e:Anim_PlayWalk() passes 1.
                        gen_to_be_invoked.Anim_PlayWalk( 1 );
                        
                        
                        
                        return 0;
                    }
                }
                
			} catch(System.Exception gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
            return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Anim_PlayWalk!");
        }
        
        
        /// <summary>
        /// Lua entry point for Anim_StandRunBlendIndex; unlike the others it does no count or type
        /// test and reads slots 2 and 3 straight away, so there is no invalid-arguments path and
        /// the only error route is the catch.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Anim_StandRunBlendIndex(RealStatePtr L)
        {
		    try {
            
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
			    PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
                // Slot 2 supplies the first int argument and slot 3 the second, in the order Lua
                // passed them.
                int _dr = LuaAPI.xlua_tointeger(L, 2);
                int _drE = LuaAPI.xlua_tointeger(L, 3);
                
                    
                    gen_to_be_invoked.Anim_StandRunBlendIndex( _dr, _drE );
                    
                    
                    
                    // Returns no values to Lua.
                    return 0;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Lua entry point for Anim_SetTrigger; the second integer is optional and becomes -1 when
        /// left out.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Anim_SetTrigger(RealStatePtr L)
        {
			try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
            
            
                
                {
                    // Receiver plus two numbers selects the full form; both slots must be real
                    // numbers.
                    if(LuaAPI.lua_gettop(L) == 3 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)))
                    {
                        int __LType = LuaAPI.xlua_tointeger(L, 2);
                        int _endframe = LuaAPI.xlua_tointeger(L, 3);
                        
                        // Slot 2 goes to the first parameter and slot 3 to the end-frame
                        // parameter.
                        gen_to_be_invoked.Anim_SetTrigger( __LType, _endframe );
                        
                        
                        
                        return 0;
                    }
                    // Receiver plus one number selects the short form, e.g. e:Anim_SetTrigger(4)
                    // gives a stack of two slots.
                    if(LuaAPI.lua_gettop(L) == 2 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)))
                    {
                        int __LType = LuaAPI.xlua_tointeger(L, 2);
                        
                        // The omitted end frame is passed as -1, so e:Anim_SetTrigger(4) becomes
                        // Anim_SetTrigger(4, -1).
                        gen_to_be_invoked.Anim_SetTrigger( __LType, -1 );
                        
                        
                        
                        return 0;
                    }
                }
                
			} catch(System.Exception gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
            // A call such as e:Anim_SetTrigger() with only the receiver matches neither branch and
            // ends here.
            return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Anim_SetTrigger!");
        }
        
        /// <summary>
        /// Lua entry point for Anim_SetBool: a number and a boolean, plus an optional trailing
        /// number that defaults to -1.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Anim_SetBool(RealStatePtr L)
        {
			try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
            
            
                
                {
                    // Slot 3 must be a genuine Lua boolean; nil, 0 or 1 there do not match,
                    // because only LUA_TBOOLEAN is accepted.
                    if(LuaAPI.lua_gettop(L) == 4 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)))
                    {
                        int __LType = LuaAPI.xlua_tointeger(L, 2);
                        // lua_toboolean turns the checked boolean into a C# bool.
                        bool __value = LuaAPI.lua_toboolean(L, 3);
                        int _endframe = LuaAPI.xlua_tointeger(L, 4);
                        
                        gen_to_be_invoked.Anim_SetBool( __LType, __value, _endframe );
                        
                        
                        
                        return 0;
                    }
                    // Without the trailing number the stack has three slots: receiver, number,
                    // boolean.
                    if(LuaAPI.lua_gettop(L) == 3 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 3)))
                    {
                        int __LType = LuaAPI.xlua_tointeger(L, 2);
                        bool __value = LuaAPI.lua_toboolean(L, 3);
                        
                        // e:Anim_SetBool(2, true) becomes Anim_SetBool(2, true, -1).
                        gen_to_be_invoked.Anim_SetBool( __LType, __value, -1 );
                        
                        
                        
                        return 0;
                    }
                }
                
			} catch(System.Exception gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
            return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Anim_SetBool!");
        }
        
        /// <summary>
        /// Lua entry point for Anim_SetFloat: a number, a float value and an optional trailing
        /// number that defaults to -1.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Anim_SetFloat(RealStatePtr L)
        {
			try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
            
            
                
                {
                    if(LuaAPI.lua_gettop(L) == 4 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)))
                    {
                        int __LType = LuaAPI.xlua_tointeger(L, 2);
                        // Lua numbers are doubles; the cast narrows to float, so the value kept is
                        // the nearest float, e.g. 0.1 is stored as about 0.100000001.
                        float __value = (float)LuaAPI.lua_tonumber(L, 3);
                        int _endframe = LuaAPI.xlua_tointeger(L, 4);
                        
                        gen_to_be_invoked.Anim_SetFloat( __LType, __value, _endframe );
                        
                        
                        
                        return 0;
                    }
                    // Receiver, selector and value only: the trailing integer is missing.
                    if(LuaAPI.lua_gettop(L) == 3 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)))
                    {
                        int __LType = LuaAPI.xlua_tointeger(L, 2);
                        float __value = (float)LuaAPI.lua_tonumber(L, 3);
                        
                        // e:Anim_SetFloat(3, 0.5) becomes Anim_SetFloat(3, 0.5f, -1).
                        gen_to_be_invoked.Anim_SetFloat( __LType, __value, -1 );
                        
                        
                        
                        return 0;
                    }
                }
                
			} catch(System.Exception gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
            return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Anim_SetFloat!");
        }
        
        /// <summary>
        /// Lua entry point for Anim_SetInteger: a selector, an integer value and an optional
        /// trailing number that defaults to -1.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Anim_SetInteger(RealStatePtr L)
        {
			try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
            
            
                
                {
                    if(LuaAPI.lua_gettop(L) == 4 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)))
                    {
                        int __LType = LuaAPI.xlua_tointeger(L, 2);
                        // Unlike Anim_SetFloat, the value slot is read as an integer rather than a
                        // float.
                        int __value = LuaAPI.xlua_tointeger(L, 3);
                        int _endframe = LuaAPI.xlua_tointeger(L, 4);
                        
                        gen_to_be_invoked.Anim_SetInteger( __LType, __value, _endframe );
                        
                        
                        
                        return 0;
                    }
                    // Three slots give the short form without the trailing integer.
                    if(LuaAPI.lua_gettop(L) == 3 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)))
                    {
                        int __LType = LuaAPI.xlua_tointeger(L, 2);
                        int __value = LuaAPI.xlua_tointeger(L, 3);
                        
                        // e:Anim_SetInteger(1, 7) becomes Anim_SetInteger(1, 7, -1).
                        gen_to_be_invoked.Anim_SetInteger( __LType, __value, -1 );
                        
                        
                        
                        return 0;
                    }
                }
                
			} catch(System.Exception gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
            return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Anim_SetInteger!");
        }
        
        /// <summary>
        /// Lua entry point for Anim_GetInteger, which returns one integer to Lua; the layer index
        /// is optional and becomes -1.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Anim_GetInteger(RealStatePtr L)
        {
			try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
            
            
                
                {
                    // Receiver plus two numbers passes the layer index explicitly.
                    if(LuaAPI.lua_gettop(L) == 3 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)))
                    {
                        int __LType = LuaAPI.xlua_tointeger(L, 2);
                        int _layerindex = LuaAPI.xlua_tointeger(L, 3);
                        
                        int gen_ret = gen_to_be_invoked.Anim_GetInteger( __LType, _layerindex );
                        // The int result is pushed as a Lua integer before returning the count.
                        LuaAPI.xlua_pushinteger(L, gen_ret);
                        
                        
                        
                        // One tells Lua that a single value, the pushed integer, is returned.
                        return 1;
                    }
                    if(LuaAPI.lua_gettop(L) == 2 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)))
                    {
                        int __LType = LuaAPI.xlua_tointeger(L, 2);
                        
                            // e:Anim_GetInteger(5) becomes Anim_GetInteger(5, -1) and returns its
                            // result.
                            int gen_ret = gen_to_be_invoked.Anim_GetInteger( __LType, -1 );
                            LuaAPI.xlua_pushinteger(L, gen_ret);
                        
                        
                        
                        return 1;
                    }
                }
                
			} catch(System.Exception gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
            return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Anim_GetInteger!");
        }
        
        /// <summary>
        /// Lua entry point for Anim_SetTriggerInteger, which takes two to five arguments; missing
        /// trailing ones are filled in right to left with the defaults shown in the branches below.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Anim_SetTriggerInteger(RealStatePtr L)
        {
			try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
            
            
                
                {
                    // Full form: four numbers and a sixth slot that may be nil or a string.
                    if(LuaAPI.lua_gettop(L) == 6 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)) && (LuaAPI.lua_isnil(L, 6) || LuaAPI.lua_type(L, 6) == LuaTypes.LUA_TSTRING))
                    {
                        int _animid = LuaAPI.xlua_tointeger(L, 2);
                        int _effectid = LuaAPI.xlua_tointeger(L, 3);
                        int _index = LuaAPI.xlua_tointeger(L, 4);
                        int _end = LuaAPI.xlua_tointeger(L, 5);
                        // Slot 6 has already been checked to be nil or a string before it is read
                        // as the path.
                        string _path = LuaAPI.lua_tostring(L, 6);
                        
                        gen_to_be_invoked.Anim_SetTriggerInteger( _animid, _effectid, _index, _end, _path );
                        
                        
                        
                        return 0;
                    }
                    // Four numbers and no path: the path argument is filled with an empty string.
                    if(LuaAPI.lua_gettop(L) == 5 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)))
                    {
                        int _animid = LuaAPI.xlua_tointeger(L, 2);
                        int _effectid = LuaAPI.xlua_tointeger(L, 3);
                        int _index = LuaAPI.xlua_tointeger(L, 4);
                        int _end = LuaAPI.xlua_tointeger(L, 5);
                        
                        gen_to_be_invoked.Anim_SetTriggerInteger( _animid, _effectid, _index, _end, "" );
                        
                        
                        
                        return 0;
                    }
                    // Three numbers: the fourth argument defaults to 1 and the path to an empty
                    // string.
                    if(LuaAPI.lua_gettop(L) == 4 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)))
                    {
                        int _animid = LuaAPI.xlua_tointeger(L, 2);
                        int _effectid = LuaAPI.xlua_tointeger(L, 3);
                        int _index = LuaAPI.xlua_tointeger(L, 4);
                        
                        gen_to_be_invoked.Anim_SetTriggerInteger( _animid, _effectid, _index, 1, "" );
                        
                        
                        
                        return 0;
                    }
                    // Two numbers: the third argument becomes 0 and the fourth 1.
                    if(LuaAPI.lua_gettop(L) == 3 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)))
                    {
                        int _animid = LuaAPI.xlua_tointeger(L, 2);
                        int _effectid = LuaAPI.xlua_tointeger(L, 3);
                        
                        // e:Anim_SetTriggerInteger(10, 20) has three slots on the stack and
                        // becomes Anim_SetTriggerInteger(10, 20, 0, 1, "").
                        gen_to_be_invoked.Anim_SetTriggerInteger( _animid, _effectid, 0, 1, "" );
                        
                        
                        
                        return 0;
                    }
                }
                
			} catch(System.Exception gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
            // Fewer than two arguments, more than five, or a non-number among the numeric slots
            // ends here.
            return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Anim_SetTriggerInteger!");
        }
        
        /// <summary>
        /// Lua entry point for Anim_GetAnimator, which returns an Animator for a model index; a
        /// second boolean argument selects the two-parameter overload.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Anim_GetAnimator(RealStatePtr L)
        {
			try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
            
            
                
                {
                    if(LuaAPI.lua_gettop(L) == 2 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)))
                    {
                        int _modelindex = LuaAPI.xlua_tointeger(L, 2);
                        
                            // The one-argument overload is used when only the model index is
                            // given.
                            UnityEngine.Animator gen_ret = gen_to_be_invoked.Anim_GetAnimator( _modelindex );
                        // The translator converts the returned Animator into a Lua value before
                        // the result count is returned.
                        translator.Push(L, gen_ret);
                            
                        
                        
                        
                        return 1;
                    }
                    // Receiver, number and a genuine boolean pick the two-parameter overload.
                    if(LuaAPI.lua_gettop(L) == 3 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 3)))
                    {
                        int _modelindex = LuaAPI.xlua_tointeger(L, 2);
                        bool _depend_mode = LuaAPI.lua_toboolean(L, 3);
                        
                            // The boolean is forwarded as the second argument of this overload.
                            UnityEngine.Animator gen_ret = gen_to_be_invoked.Anim_GetAnimator( _modelindex, _depend_mode );
                        translator.Push(L, gen_ret);
                            
                        
                        
                        
                        return 1;
                    }
                    if(LuaAPI.lua_gettop(L) == 2 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)))
                    {
                        int _modelindex = LuaAPI.xlua_tointeger(L, 2);
                        
                            UnityEngine.Animator gen_ret = gen_to_be_invoked.Anim_GetAnimator( _modelindex );
                        translator.Push(L, gen_ret);
                            
                        
                        
                        
                        return 1;
                    }
                }
                
			} catch(System.Exception gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
            return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Anim_GetAnimator!");
        }
        
        /// <summary>
        /// Lua entry point for Anim_GetAnimationClip; both overloads take two arguments, so the
        /// type of slot 2, a number or an Animator object, chooses between them.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Anim_GetAnimationClip(RealStatePtr L)
        {
			try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
            
            
                
                {
                    // A number in slot 2 selects the model-index overload; slot 3 may be nil or a
                    // string.
                    if(LuaAPI.lua_gettop(L) == 3 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaAPI.lua_isnil(L, 3) || LuaAPI.lua_type(L, 3) == LuaTypes.LUA_TSTRING))
                    {
                        int _modelndex = LuaAPI.xlua_tointeger(L, 2);
                        string _clipname = LuaAPI.lua_tostring(L, 3);
                        
                            UnityEngine.AnimationClip gen_ret = gen_to_be_invoked.Anim_GetAnimationClip( _modelndex, _clipname );
                        translator.Push(L, gen_ret);
                            
                        
                        
                        
                        return 1;
                    }
                    // Otherwise slot 2 must be something the translator can assign to an Animator,
                    // selecting the overload that takes the Animator directly.
                    if(LuaAPI.lua_gettop(L) == 3 && translator.Assignable<UnityEngine.Animator>(L, 2)&& (LuaAPI.lua_isnil(L, 3) || LuaAPI.lua_type(L, 3) == LuaTypes.LUA_TSTRING))
                    {
                        // GetObject converts slot 2 to the Animator that Assignable just accepted.
                        UnityEngine.Animator _aniamtor = (UnityEngine.Animator)translator.GetObject(L, 2, typeof(UnityEngine.Animator));
                        string _clipname = LuaAPI.lua_tostring(L, 3);
                        
                            UnityEngine.AnimationClip gen_ret = gen_to_be_invoked.Anim_GetAnimationClip( _aniamtor, _clipname );
                        // The resulting AnimationClip is converted by the translator into a Lua
                        // value.
                        translator.Push(L, gen_ret);
                            
                        
                        
                        
                        return 1;
                    }
                }
                
			} catch(System.Exception gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
            return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Anim_GetAnimationClip!");
        }
        
        /// <summary>
        /// Lua entry point for Anim_IsAnimationClipExist, with the same two-way dispatch on slot 2
        /// as Anim_GetAnimationClip but returning a boolean.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Anim_IsAnimationClipExist(RealStatePtr L)
        {
			try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
            
            
                
                {
                    // A number in slot 2 selects the model-index overload.
                    if(LuaAPI.lua_gettop(L) == 3 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaAPI.lua_isnil(L, 3) || LuaAPI.lua_type(L, 3) == LuaTypes.LUA_TSTRING))
                    {
                        int _modelndex = LuaAPI.xlua_tointeger(L, 2);
                        string _clipname = LuaAPI.lua_tostring(L, 3);
                        
                            bool gen_ret = gen_to_be_invoked.Anim_IsAnimationClipExist( _modelndex, _clipname );
                        // The bool result is pushed as a Lua boolean.
                        LuaAPI.lua_pushboolean(L, gen_ret);
                            
                        
                        
                        
                        return 1;
                    }
                    // An Animator in slot 2 selects the overload that checks that Animator
                    // directly.
                    if(LuaAPI.lua_gettop(L) == 3 && translator.Assignable<UnityEngine.Animator>(L, 2)&& (LuaAPI.lua_isnil(L, 3) || LuaAPI.lua_type(L, 3) == LuaTypes.LUA_TSTRING))
                    {
                        UnityEngine.Animator _aniamtor = (UnityEngine.Animator)translator.GetObject(L, 2, typeof(UnityEngine.Animator));
                        string _clipname = LuaAPI.lua_tostring(L, 3);
                        
                            bool gen_ret = gen_to_be_invoked.Anim_IsAnimationClipExist( _aniamtor, _clipname );
                        LuaAPI.lua_pushboolean(L, gen_ret);
                            
                        
                        
                        
                        return 1;
                    }
                }
                
			} catch(System.Exception gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
            return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Anim_IsAnimationClipExist!");
        }
        
        /// <summary>
        /// Lua entry point for Anim_CallAnimationClipEvent; like Anim_StandRunBlendIndex it skips
        /// count and type tests and reads slots 2 and 3 directly, so errors only arrive through the
        /// catch.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Anim_CallAnimationClipEvent(RealStatePtr L)
        {
		    try {
            
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
			    PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
                int _model_index = LuaAPI.xlua_tointeger(L, 2);
                // Slot 3 is read as the event name without a prior check of its type.
                string _event_name = LuaAPI.lua_tostring(L, 3);
                
                    
                    gen_to_be_invoked.Anim_CallAnimationClipEvent( _model_index, _event_name );
                    
                    
                    
                    return 0;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Lua entry point for Anim_SetSpeed; here the first argument is the float and the model
        /// index follows it, defaulting to -1 when omitted.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Anim_SetSpeed(RealStatePtr L)
        {
			try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
            
            
                
                {
                    if(LuaAPI.lua_gettop(L) == 3 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)))
                    {
                        // Slot 2 is narrowed from a Lua double to float.
                        float p = (float)LuaAPI.lua_tonumber(L, 2);
                        int _modelIndex = LuaAPI.xlua_tointeger(L, 3);
                        
                        gen_to_be_invoked.Anim_SetSpeed( p, _modelIndex );
                        
                        
                        
                        return 0;
                    }
                    if(LuaAPI.lua_gettop(L) == 2 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)))
                    {
                        float p = (float)LuaAPI.lua_tonumber(L, 2);
                        
                        // e:Anim_SetSpeed(1.5) becomes Anim_SetSpeed(1.5f, -1).
                        gen_to_be_invoked.Anim_SetSpeed( p, -1 );
                        
                        
                        
                        return 0;
                    }
                }
                
			} catch(System.Exception gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
            return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Anim_SetSpeed!");
        }
        
        /// <summary>
        /// Lua entry point for Anim_SetAnimationController; the name comes first and may be nil,
        /// and the model index defaults to 0 rather than the -1 used by several wrappers above.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Anim_SetAnimationController(RealStatePtr L)
        {
			try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
            
            
                
                {
                    // Slot 2 must be nil or a string and slot 3 a number.
                    if(LuaAPI.lua_gettop(L) == 3 && (LuaAPI.lua_isnil(L, 2) || LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TSTRING) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)))
                    {
                        string name = LuaAPI.lua_tostring(L, 2);
                        int modelIndex = LuaAPI.xlua_tointeger(L, 3);
                        
                        gen_to_be_invoked.Anim_SetAnimationController( name, modelIndex );
                        
                        
                        
                        return 0;
                    }
                    if(LuaAPI.lua_gettop(L) == 2 && (LuaAPI.lua_isnil(L, 2) || LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TSTRING))
                    {
                        string name = LuaAPI.lua_tostring(L, 2);
                        
                        // e:Anim_SetAnimationController("x") becomes
                        // Anim_SetAnimationController("x", 0).
                        gen_to_be_invoked.Anim_SetAnimationController( name, 0 );
                        
                        
                        
                        return 0;
                    }
                }
                
			} catch(System.Exception gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
            return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Anim_SetAnimationController!");
        }
        
        /// <summary>
        /// Lua entry point for Anim_SetAnimationControllerEx, with the same argument shapes and the
        /// same model-index default of 0 as Anim_SetAnimationController.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Anim_SetAnimationControllerEx(RealStatePtr L)
        {
			try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
            
            
                
                {
                    if(LuaAPI.lua_gettop(L) == 3 && (LuaAPI.lua_isnil(L, 2) || LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TSTRING) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)))
                    {
                        string name = LuaAPI.lua_tostring(L, 2);
                        int modelIndex = LuaAPI.xlua_tointeger(L, 3);
                        
                        gen_to_be_invoked.Anim_SetAnimationControllerEx( name, modelIndex );
                        
                        
                        
                        return 0;
                    }
                    if(LuaAPI.lua_gettop(L) == 2 && (LuaAPI.lua_isnil(L, 2) || LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TSTRING))
                    {
                        string name = LuaAPI.lua_tostring(L, 2);
                        
                        // A missing model index is passed as 0.
                        gen_to_be_invoked.Anim_SetAnimationControllerEx( name, 0 );
                        
                        
                        
                        return 0;
                    }
                }
                
			} catch(System.Exception gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
            return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Anim_SetAnimationControllerEx!");
        }
        
        /// <summary>
        /// Lua entry point for Anim_GetAnimationController, which returns one string; a missing
        /// model index defaults to 0.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Anim_GetAnimationController(RealStatePtr L)
        {
			try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
            
            
                
                {
                    if(LuaAPI.lua_gettop(L) == 2 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)))
                    {
                        int modelIndex = LuaAPI.xlua_tointeger(L, 2);
                        
                            string gen_ret = gen_to_be_invoked.Anim_GetAnimationController( modelIndex );
                        // The returned string is pushed onto the Lua stack as the single result.
                        LuaAPI.lua_pushstring(L, gen_ret);
                            
                        
                        
                        
                        return 1;
                    }
                    if(LuaAPI.lua_gettop(L) == 1)
                    {
                    
                        // Only the receiver was given, so model 0 is queried.
                        string gen_ret = gen_to_be_invoked.Anim_GetAnimationController( 0 );
                        LuaAPI.lua_pushstring(L, gen_ret);
                            
                        
                        
                        
                        return 1;
                    }
                }
                
			} catch(System.Exception gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
            return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Anim_GetAnimationController!");
        }
        
        /// <summary>
        /// Lua entry point for Anim_SetUpdateMode; slot 2 must be something the translator can
        /// assign to the AnimatorUpdateMode enum, and the model index defaults to -1.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Anim_SetUpdateMode(RealStatePtr L)
        {
			try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
            
            
                
                {
                    // Assignable checks that the translator can produce an AnimatorUpdateMode from
                    // slot 2 before any conversion is attempted.
                    if(LuaAPI.lua_gettop(L) == 3 && translator.Assignable<UnityEngine.AnimatorUpdateMode>(L, 2) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)))
                    {
                        // The translator writes the enum value from slot 2 into mode through the
                        // out parameter.
                        UnityEngine.AnimatorUpdateMode mode;translator.Get(L, 2, out mode);
                        int _modelIndex = LuaAPI.xlua_tointeger(L, 3);
                        
                        gen_to_be_invoked.Anim_SetUpdateMode( mode, _modelIndex );
                        
                        
                        
                        return 0;
                    }
                    if(LuaAPI.lua_gettop(L) == 2 && translator.Assignable<UnityEngine.AnimatorUpdateMode>(L, 2))
                    {
                        UnityEngine.AnimatorUpdateMode mode;translator.Get(L, 2, out mode);
                        
                        // With no model index, -1 is passed alongside the update mode.
                        gen_to_be_invoked.Anim_SetUpdateMode( mode, -1 );
                        
                        
                        
                        return 0;
                    }
                }
                
			} catch(System.Exception gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
            // A value in slot 2 that the translator cannot assign to AnimatorUpdateMode, or a
            // wrong argument count, ends here.
            return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Anim_SetUpdateMode!");
        }
        
    }
}
