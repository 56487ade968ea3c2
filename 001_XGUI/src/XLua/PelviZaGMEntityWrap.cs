/*
 * Exposes methods of PelviZa.GMEntity to Lua through xLua: each static callback receives the Lua
 * state pointer, gets that state's ObjectTranslator, and takes the entity from stack slot 1 (the
 * self of a colon call). It then reads the remaining arguments by slot index, calls the matching
 * entity method and returns how many values it pushed back to Lua. Methods with several signatures
 * pick one by exact argument count plus Lua type checks, tried top to bottom, so the first branch
 * that matches wins. Any C# exception is turned into a Lua error, and a call that matches no
 * branch raises an "invalid arguments" Lua error.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using XLua;
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;

namespace XLua
{
	namespace CSObjectWrap
	{
		public partial class PelviZaGMEntityWrap 
		{
			/// <summary>
			/// Native callback for Anim_SetAnimUpdate; the attribute lets the static method be
			/// handed to Lua as a C function on ahead-of-time platforms, so it must stay static
			/// with this IntPtr-to-int shape.
			/// </summary>
			[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
			static int _m_Anim_SetAnimUpdate(IntPtr L)
			{
				try
				{
					// The translator is looked up per Lua state, so each state maps its own
					// userdata to C# objects.
					ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
					// Slot 1 holds the receiving entity; the cast throws if it is some other
					// object, and the catch below turns that into a Lua error.
					PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
					
					
					
					// The count includes self, so entity:Anim_SetAnimUpdate(0.5, 3) gives 3 and
					// entity:Anim_SetAnimUpdate(0.5, 3, 1.2) gives 4.
					int gen_param_count = LuaDLL.Lua.lua_gettop(L);
					
					// Four slots with numbers in slots 2 to 4 select the three-argument form; a
					// string in any of them fails every branch and ends in the invalid-arguments
					// error.
					if(gen_param_count == 4&& (LuaTypes.LUA_TNUMBER == LuaDLL.Lua.lua_type(L, 2))&& (LuaTypes.LUA_TNUMBER == LuaDLL.Lua.lua_type(L, 3))&& (LuaTypes.LUA_TNUMBER == LuaDLL.Lua.lua_type(L, 4)))
					{
						// Lua numbers arrive as double and are narrowed to float here, so
						// precision beyond float is dropped.
						float _nextLoopTime = (float)LuaDLL.Lua.lua_tonumber(L, 2);
						int _loopCount = LuaDLL.Lua.xlua_tointeger(L, 3);
						float _loopRate = (float)LuaDLL.Lua.lua_tonumber(L, 4);
						
						gen_to_be_invoked.Anim_SetAnimUpdate( _nextLoopTime, _loopCount, _loopRate );
						
						
						
						// Returning 0 tells Lua the call produced no results.
						return 0;
					}
					// With three slots the loop rate is not passed, so the entity's two-argument
					// form decides its value.
					if(gen_param_count == 3&& (LuaTypes.LUA_TNUMBER == LuaDLL.Lua.lua_type(L, 2))&& (LuaTypes.LUA_TNUMBER == LuaDLL.Lua.lua_type(L, 3)))
					{
						float _nextLoopTime = (float)LuaDLL.Lua.lua_tonumber(L, 2);
						int _loopCount = LuaDLL.Lua.xlua_tointeger(L, 3);
						
						gen_to_be_invoked.Anim_SetAnimUpdate( _nextLoopTime, _loopCount );
						
						
						
						return 0;
					}
					// Only the next-loop time is given here; a call with no argument besides self
					// matches no branch.
					if(gen_param_count == 2&& (LuaTypes.LUA_TNUMBER == LuaDLL.Lua.lua_type(L, 2)))
					{
						float _nextLoopTime = (float)LuaDLL.Lua.lua_tonumber(L, 2);
						
						gen_to_be_invoked.Anim_SetAnimUpdate( _nextLoopTime );
						
						
						
						return 0;
					}
					
				}
				catch (Exception gen_e) 
				{
					// The exception text, stack trace included, becomes the Lua error message, so
					// Lua code can pcall this and read why the C# side failed.
					return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
				}
				// Reached only when no branch matched the count and types; no entity method has
				// been called at this point.
				return LuaDLL.Lua.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Anim_SetAnimUpdate!");
				
			}
			
			/// <summary>
			/// Native callback for Anim_PlayAnim, taking a state name and an optional layer number.
			/// </summary>
			[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
			static int _m_Anim_PlayAnim(IntPtr L)
			{
				try
				{
					ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
					PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
					
					
					
					int gen_param_count = LuaDLL.Lua.lua_gettop(L);
					
					// Slot 2 may be a string or nil, so a nil state name still selects this
					// branch.
					if(gen_param_count == 3&& (LuaDLL.Lua.lua_isnil(L, 2) || LuaTypes.LUA_TSTRING == LuaDLL.Lua.lua_type(L, 2))&& (LuaTypes.LUA_TNUMBER == LuaDLL.Lua.lua_type(L, 3)))
					{
						// When slot 2 is nil the state name handed to the entity is null, not an
						// empty string.
						string _stateName = LuaDLL.Lua.lua_tostring(L, 2);
						int _layer = LuaDLL.Lua.xlua_tointeger(L, 3);
						
						gen_to_be_invoked.Anim_PlayAnim( _stateName, _layer );
						
						
						
						return 0;
					}
					// Without a layer number the entity's one-argument form supplies the layer.
					if(gen_param_count == 2&& (LuaDLL.Lua.lua_isnil(L, 2) || LuaTypes.LUA_TSTRING == LuaDLL.Lua.lua_type(L, 2)))
					{
						string _stateName = LuaDLL.Lua.lua_tostring(L, 2);
						
						gen_to_be_invoked.Anim_PlayAnim( _stateName );
						
						
						
						return 0;
					}
					
				}
				catch (Exception gen_e) 
				{
					return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
				}
				return LuaDLL.Lua.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Anim_PlayAnim!");
				
			}
			
			/// <summary>
			/// Native callback for Anim_LoadAnimationClipQueueAdd; it accepts 4 to 8 slots, and
			/// each shorter form drops trailing arguments in the order firstRemove, glitchPrevent,
			/// actionOnComplete, clearOld.
			/// </summary>
			[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
			static int _m_Anim_LoadAnimationClipQueueAdd(IntPtr L)
			{
				try
				{
					ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
					PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
					
					
					
					int gen_param_count = LuaDLL.Lua.lua_gettop(L);
					
					// Slot 2 must be assignable to Animator, slots 3 and 4 string or nil, slots 5,
					// 7 and 8 real booleans (a number such as 1 fails) and slot 6 something the
					// translator can treat as an Action.
					if(gen_param_count == 8&& translator.Assignable<UnityEngine.Animator>(L, 2)&& (LuaDLL.Lua.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaDLL.Lua.lua_type(L, 3))&& (LuaDLL.Lua.lua_isnil(L, 4) || LuaTypes.LUA_TSTRING == LuaDLL.Lua.lua_type(L, 4))&& (LuaTypes.LUA_TBOOLEAN == LuaDLL.Lua.lua_type(L, 5))&& translator.Assignable<System.Action>(L, 6)&& (LuaTypes.LUA_TBOOLEAN == LuaDLL.Lua.lua_type(L, 7))&& (LuaTypes.LUA_TBOOLEAN == LuaDLL.Lua.lua_type(L, 8)))
					{
						UnityEngine.Animator _animator = (UnityEngine.Animator)translator.GetObject(L, 2, typeof(UnityEngine.Animator));
						string _stateName = LuaDLL.Lua.lua_tostring(L, 3);
						string _overrideName = LuaDLL.Lua.lua_tostring(L, 4);
						bool _clearOld = LuaDLL.Lua.lua_toboolean(L, 5);
						// The Lua value in slot 6 is wrapped by the translator as a System.Action
						// so the entity can call back into Lua when the clip work completes.
						System.Action _actionOnComplete = translator.GetDelegate<System.Action>(L, 6);
						bool _firstRemove = LuaDLL.Lua.lua_toboolean(L, 7);
						bool _glitchPrevent = LuaDLL.Lua.lua_toboolean(L, 8);
						
						gen_to_be_invoked.Anim_LoadAnimationClipQueueAdd( _animator, _stateName, _overrideName, _clearOld, _actionOnComplete, _firstRemove, _glitchPrevent );
						
						
						
						return 0;
					}
					// Same checks as the 8-slot branch minus the glitch-prevent flag.
					if(gen_param_count == 7&& translator.Assignable<UnityEngine.Animator>(L, 2)&& (LuaDLL.Lua.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaDLL.Lua.lua_type(L, 3))&& (LuaDLL.Lua.lua_isnil(L, 4) || LuaTypes.LUA_TSTRING == LuaDLL.Lua.lua_type(L, 4))&& (LuaTypes.LUA_TBOOLEAN == LuaDLL.Lua.lua_type(L, 5))&& translator.Assignable<System.Action>(L, 6)&& (LuaTypes.LUA_TBOOLEAN == LuaDLL.Lua.lua_type(L, 7)))
					{
						UnityEngine.Animator _animator = (UnityEngine.Animator)translator.GetObject(L, 2, typeof(UnityEngine.Animator));
						string _stateName = LuaDLL.Lua.lua_tostring(L, 3);
						string _overrideName = LuaDLL.Lua.lua_tostring(L, 4);
						bool _clearOld = LuaDLL.Lua.lua_toboolean(L, 5);
						System.Action _actionOnComplete = translator.GetDelegate<System.Action>(L, 6);
						bool _firstRemove = LuaDLL.Lua.lua_toboolean(L, 7);
						
						gen_to_be_invoked.Anim_LoadAnimationClipQueueAdd( _animator, _stateName, _overrideName, _clearOld, _actionOnComplete, _firstRemove );
						
						
						
						return 0;
					}
					// Six slots: the completion callback is the last argument passed.
					if(gen_param_count == 6&& translator.Assignable<UnityEngine.Animator>(L, 2)&& (LuaDLL.Lua.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaDLL.Lua.lua_type(L, 3))&& (LuaDLL.Lua.lua_isnil(L, 4) || LuaTypes.LUA_TSTRING == LuaDLL.Lua.lua_type(L, 4))&& (LuaTypes.LUA_TBOOLEAN == LuaDLL.Lua.lua_type(L, 5))&& translator.Assignable<System.Action>(L, 6))
					{
						UnityEngine.Animator _animator = (UnityEngine.Animator)translator.GetObject(L, 2, typeof(UnityEngine.Animator));
						string _stateName = LuaDLL.Lua.lua_tostring(L, 3);
						string _overrideName = LuaDLL.Lua.lua_tostring(L, 4);
						bool _clearOld = LuaDLL.Lua.lua_toboolean(L, 5);
						System.Action _actionOnComplete = translator.GetDelegate<System.Action>(L, 6);
						
						gen_to_be_invoked.Anim_LoadAnimationClipQueueAdd( _animator, _stateName, _overrideName, _clearOld, _actionOnComplete );
						
						
						
						return 0;
					}
					// Five slots: no callback, so the entity's shorter form decides whether
					// anything is notified.
					if(gen_param_count == 5&& translator.Assignable<UnityEngine.Animator>(L, 2)&& (LuaDLL.Lua.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaDLL.Lua.lua_type(L, 3))&& (LuaDLL.Lua.lua_isnil(L, 4) || LuaTypes.LUA_TSTRING == LuaDLL.Lua.lua_type(L, 4))&& (LuaTypes.LUA_TBOOLEAN == LuaDLL.Lua.lua_type(L, 5)))
					{
						UnityEngine.Animator _animator = (UnityEngine.Animator)translator.GetObject(L, 2, typeof(UnityEngine.Animator));
						string _stateName = LuaDLL.Lua.lua_tostring(L, 3);
						string _overrideName = LuaDLL.Lua.lua_tostring(L, 4);
						bool _clearOld = LuaDLL.Lua.lua_toboolean(L, 5);
						
						gen_to_be_invoked.Anim_LoadAnimationClipQueueAdd( _animator, _stateName, _overrideName, _clearOld );
						
						
						
						return 0;
					}
					// Four slots is the minimum accepted: animator plus state name and override
					// name, either of which may be nil.
					if(gen_param_count == 4&& translator.Assignable<UnityEngine.Animator>(L, 2)&& (LuaDLL.Lua.lua_isnil(L, 3) || LuaTypes.LUA_TSTRING == LuaDLL.Lua.lua_type(L, 3))&& (LuaDLL.Lua.lua_isnil(L, 4) || LuaTypes.LUA_TSTRING == LuaDLL.Lua.lua_type(L, 4)))
					{
						UnityEngine.Animator _animator = (UnityEngine.Animator)translator.GetObject(L, 2, typeof(UnityEngine.Animator));
						string _stateName = LuaDLL.Lua.lua_tostring(L, 3);
						string _overrideName = LuaDLL.Lua.lua_tostring(L, 4);
						
						gen_to_be_invoked.Anim_LoadAnimationClipQueueAdd( _animator, _stateName, _overrideName );
						
						
						
						return 0;
					}
					
				}
				catch (Exception gen_e) 
				{
					return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
				}
				return LuaDLL.Lua.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Anim_LoadAnimationClipQueueAdd!");
				
			}
			
			/// <summary>
			/// Native callback for LoadAnimatonClip, which returns an IEnumerator; it accepts 4 to
			/// 7 slots.
			/// </summary>
			[MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
			static int _m_LoadAnimatonClip(RealStatePtr L)
			{
				// The translator is found before the try, so only the argument reading and the
				// entity call are covered by the exception handler.
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
			    // Unlike the callbacks above, the self object is fetched only inside a matching
			    // branch, after the argument checks pass.
			    try {
                    int gen_top = LuaAPI.lua_gettop(L);
            
					// Argument order differs from Anim_LoadAnimationClipQueueAdd: the callback
					// sits in slot 5 and clearOld in slot 6, so Lua callers must follow this order
					// for this method.
					if (gen_top == 7 && translator.Assignable<UnityEngine.Animator>(L, 2)&& (LuaAPI.lua_isnil(L, 3)||LuaAPI.lua_type(L, 3) == LuaTypes.LUA_TSTRING)&& (LuaAPI.lua_isnil(L, 4)||LuaAPI.lua_type(L, 4) == LuaTypes.LUA_TSTRING)&& translator.Assignable<System.Action>(L, 5)&& LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 6)&& LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 7))
                    {
                        // The cast from slot 1 runs after the type checks, so a wrong self with
                        // valid arguments still throws into the catch.
                        PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
                        UnityEngine.Animator _animator = (UnityEngine.Animator)translator.GetObject(L, 2, typeof(UnityEngine.Animator));
                        string _stateName = LuaAPI.lua_tostring(L, 3);
                        string _overrideName = LuaAPI.lua_tostring(L, 4);
                        System.Action _actionOnComplete = translator.GetDelegate<System.Action>(L, 5);
                        bool _clearOld = LuaAPI.lua_toboolean(L, 6);
                        bool _firstRemove = LuaAPI.lua_toboolean(L, 7);
                        
                            // The entity returns an enumerator; this callback only hands it to Lua
                            // and does not step it.
                            System.Collections.IEnumerator gen_ret = gen_to_be_invoked.LoadAnimatonClip( _animator, _stateName, _overrideName, _actionOnComplete, _clearOld, _firstRemove );
                            // PushAny pushes the enumerator as a C# object reference that Lua can
                            // hold and pass on.
                            translator.PushAny(L, gen_ret);
                        
                        
                        
                        // Returning 1 tells Lua one result, the enumerator, is on the stack.
                        return 1;
                    }
					// Six slots: the firstRemove flag is left to the entity's shorter form.
					if (gen_top == 6 && translator.Assignable<UnityEngine.Animator>(L, 2)&& (LuaAPI.lua_isnil(L, 3)||LuaAPI.lua_type(L, 3) == LuaTypes.LUA_TSTRING)&& (LuaAPI.lua_isnil(L, 4)||LuaAPI.lua_type(L, 4) == LuaTypes.LUA_TSTRING)&& translator.Assignable<System.Action>(L, 5)&& LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 6))
                    {
                        PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
                        UnityEngine.Animator _animator = (UnityEngine.Animator)translator.GetObject(L, 2, typeof(UnityEngine.Animator));
                        string _stateName = LuaAPI.lua_tostring(L, 3);
                        string _overrideName = LuaAPI.lua_tostring(L, 4);
                        System.Action _actionOnComplete = translator.GetDelegate<System.Action>(L, 5);
                        bool _clearOld = LuaAPI.lua_toboolean(L, 6);
                        
                            System.Collections.IEnumerator gen_ret = gen_to_be_invoked.LoadAnimatonClip( _animator, _stateName, _overrideName, _actionOnComplete, _clearOld );
                            translator.PushAny(L, gen_ret);
                        
                        
                        
                        return 1;
                    }
					// Five slots: callback present, no boolean flags.
					if (gen_top == 5 && translator.Assignable<UnityEngine.Animator>(L, 2)&& (LuaAPI.lua_isnil(L, 3)||LuaAPI.lua_type(L, 3) == LuaTypes.LUA_TSTRING)&& (LuaAPI.lua_isnil(L, 4)||LuaAPI.lua_type(L, 4) == LuaTypes.LUA_TSTRING)&& translator.Assignable<System.Action>(L, 5))
                    {
                        PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
                        UnityEngine.Animator _animator = (UnityEngine.Animator)translator.GetObject(L, 2, typeof(UnityEngine.Animator));
                        string _stateName = LuaAPI.lua_tostring(L, 3);
                        string _overrideName = LuaAPI.lua_tostring(L, 4);
                        System.Action _actionOnComplete = translator.GetDelegate<System.Action>(L, 5);
                        
                            System.Collections.IEnumerator gen_ret = gen_to_be_invoked.LoadAnimatonClip( _animator, _stateName, _overrideName, _actionOnComplete );
                            translator.PushAny(L, gen_ret);
                        
                        
                        
                        return 1;
                    }
					// Four slots: only animator, state name and override name.
					if (gen_top == 4 && translator.Assignable<UnityEngine.Animator>(L, 2)&& (LuaAPI.lua_isnil(L, 3)||LuaAPI.lua_type(L, 3) == LuaTypes.LUA_TSTRING)&& (LuaAPI.lua_isnil(L, 4)||LuaAPI.lua_type(L, 4) == LuaTypes.LUA_TSTRING))
                    {
                        PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
                        UnityEngine.Animator _animator = (UnityEngine.Animator)translator.GetObject(L, 2, typeof(UnityEngine.Animator));
                        string _stateName = LuaAPI.lua_tostring(L, 3);
                        string _overrideName = LuaAPI.lua_tostring(L, 4);
                        
                            System.Collections.IEnumerator gen_ret = gen_to_be_invoked.LoadAnimatonClip( _animator, _stateName, _overrideName );
                            translator.PushAny(L, gen_ret);
                        
                        
                        
                        return 1;
                    }
					
					
				}
				catch(System.Exception gen_e) {
					return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
				}
				// Raised when the argument count is outside 4 to 7 or a slot has the wrong Lua
				// type.
				return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.LoadAnimatonClip!");
            }
            
			/// <summary>
			/// Native callback for Anim_GetAnimatorNameType, which returns a string to Lua and
			/// accepts either a hash number or an Animator.
			/// </summary>
			[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
			static int _m_Anim_GetAnimatorNameType(IntPtr L)
			{
				try
				{
					ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
					PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
					
					
					
					int gen_param_count = LuaDLL.Lua.lua_gettop(L);
					
					// Both branches need exactly two slots, so the Lua type of slot 2 alone picks
					// the form; a number is tested first and goes to the hash form.
					if(gen_param_count == 2&& (LuaTypes.LUA_TNUMBER == LuaDLL.Lua.lua_type(L, 2)))
					{
						// The hash is read as an integer, so it must fit the int range the entity
						// expects.
						int _animatorHash = LuaDLL.Lua.xlua_tointeger(L, 2);
						
						string gen_ret = gen_to_be_invoked.Anim_GetAnimatorNameType( _animatorHash );
						// The returned name is pushed as a Lua string and counted as one result.
						LuaDLL.Lua.lua_pushstring(L, gen_ret);
						
						
						return 1;
					}
					// Reached when slot 2 is not a number but can be assigned to Animator.
					if(gen_param_count == 2&& translator.Assignable<UnityEngine.Animator>(L, 2))
					{
						UnityEngine.Animator _animator = (UnityEngine.Animator)translator.GetObject(L, 2, typeof(UnityEngine.Animator));
						
						string gen_ret = gen_to_be_invoked.Anim_GetAnimatorNameType( _animator );
						LuaDLL.Lua.lua_pushstring(L, gen_ret);
						
						
						return 1;
					}
					
				}
				catch (Exception gen_e) 
				{
					return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
				}
				return LuaDLL.Lua.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Anim_GetAnimatorNameType!");
				
			}
			
			/// <summary>
			/// Native callback for Anim_Set, accepting 3 to 7 slots; numbers are read as integers,
			/// including the change time.
			/// </summary>
			[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
			static int _m_Anim_Set(IntPtr L)
			{
				try
				{
					ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
					PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
					
					
					
					int gen_param_count = LuaDLL.Lua.lua_gettop(L);
					
					// Seven slots: layer, motion and speed-parameter numbers, an Action<float>
					// callback, a change-time number and a state name that may be nil.
					if(gen_param_count == 7&& (LuaTypes.LUA_TNUMBER == LuaDLL.Lua.lua_type(L, 2))&& (LuaTypes.LUA_TNUMBER == LuaDLL.Lua.lua_type(L, 3))&& (LuaTypes.LUA_TNUMBER == LuaDLL.Lua.lua_type(L, 4))&& translator.Assignable<System.Action<float>>(L, 5)&& (LuaTypes.LUA_TNUMBER == LuaDLL.Lua.lua_type(L, 6))&& (LuaDLL.Lua.lua_isnil(L, 7) || LuaTypes.LUA_TSTRING == LuaDLL.Lua.lua_type(L, 7)))
					{
						int _layer = LuaDLL.Lua.xlua_tointeger(L, 2);
						int _animName_motion = LuaDLL.Lua.xlua_tointeger(L, 3);
						int _speedParam = LuaDLL.Lua.xlua_tointeger(L, 4);
						// The Lua value in slot 5 is wrapped as an Action<float>, so the entity
						// can pass one float back to Lua.
						System.Action<float> _callBack = translator.GetDelegate<System.Action<float>>(L, 5);
						int _changeTime = LuaDLL.Lua.xlua_tointeger(L, 6);
						string _otherState = LuaDLL.Lua.lua_tostring(L, 7);
						
						gen_to_be_invoked.Anim_Set( _layer, _animName_motion, _speedParam, _callBack, _changeTime, _otherState );
						
						
						
						return 0;
					}
					// Six slots: the other-state name is left to the entity's shorter form.
					if(gen_param_count == 6&& (LuaTypes.LUA_TNUMBER == LuaDLL.Lua.lua_type(L, 2))&& (LuaTypes.LUA_TNUMBER == LuaDLL.Lua.lua_type(L, 3))&& (LuaTypes.LUA_TNUMBER == LuaDLL.Lua.lua_type(L, 4))&& translator.Assignable<System.Action<float>>(L, 5)&& (LuaTypes.LUA_TNUMBER == LuaDLL.Lua.lua_type(L, 6)))
					{
						int _layer = LuaDLL.Lua.xlua_tointeger(L, 2);
						int _animName_motion = LuaDLL.Lua.xlua_tointeger(L, 3);
						int _speedParam = LuaDLL.Lua.xlua_tointeger(L, 4);
						System.Action<float> _callBack = translator.GetDelegate<System.Action<float>>(L, 5);
						int _changeTime = LuaDLL.Lua.xlua_tointeger(L, 6);
						
						gen_to_be_invoked.Anim_Set( _layer, _animName_motion, _speedParam, _callBack, _changeTime );
						
						
						
						return 0;
					}
					// Five slots: callback but no change time.
					if(gen_param_count == 5&& (LuaTypes.LUA_TNUMBER == LuaDLL.Lua.lua_type(L, 2))&& (LuaTypes.LUA_TNUMBER == LuaDLL.Lua.lua_type(L, 3))&& (LuaTypes.LUA_TNUMBER == LuaDLL.Lua.lua_type(L, 4))&& translator.Assignable<System.Action<float>>(L, 5))
					{
						int _layer = LuaDLL.Lua.xlua_tointeger(L, 2);
						int _animName_motion = LuaDLL.Lua.xlua_tointeger(L, 3);
						int _speedParam = LuaDLL.Lua.xlua_tointeger(L, 4);
						System.Action<float> _callBack = translator.GetDelegate<System.Action<float>>(L, 5);
						
						gen_to_be_invoked.Anim_Set( _layer, _animName_motion, _speedParam, _callBack );
						
						
						
						return 0;
					}
					// Four slots: the three numbers only, no callback.
					if(gen_param_count == 4&& (LuaTypes.LUA_TNUMBER == LuaDLL.Lua.lua_type(L, 2))&& (LuaTypes.LUA_TNUMBER == LuaDLL.Lua.lua_type(L, 3))&& (LuaTypes.LUA_TNUMBER == LuaDLL.Lua.lua_type(L, 4)))
					{
						int _layer = LuaDLL.Lua.xlua_tointeger(L, 2);
						int _animName_motion = LuaDLL.Lua.xlua_tointeger(L, 3);
						int _speedParam = LuaDLL.Lua.xlua_tointeger(L, 4);
						
						gen_to_be_invoked.Anim_Set( _layer, _animName_motion, _speedParam );
						
						
						
						return 0;
					}
					// Three slots is the minimum: layer and motion.
					if(gen_param_count == 3&& (LuaTypes.LUA_TNUMBER == LuaDLL.Lua.lua_type(L, 2))&& (LuaTypes.LUA_TNUMBER == LuaDLL.Lua.lua_type(L, 3)))
					{
						int _layer = LuaDLL.Lua.xlua_tointeger(L, 2);
						int _animName_motion = LuaDLL.Lua.xlua_tointeger(L, 3);
						
						gen_to_be_invoked.Anim_Set( _layer, _animName_motion );
						
						
						
						return 0;
					}
					
				}
				catch (Exception gen_e) 
				{
					return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
				}
				return LuaDLL.Lua.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Anim_Set!");
				
			}
			
			/// <summary>
			/// Native callback for Anim_SetUpdateTime; with a single signature it reads arguments
			/// without count or type checks.
			/// </summary>
			[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
			static int _m_Anim_SetUpdateTime(IntPtr L)
			{
				try
				{
					ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
					PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
					// lua_tonumber yields 0 for a missing or non-numeric slot, so
					// entity:Anim_SetUpdateTime() passes 0 instead of raising an error.
					float _customTime = (float)LuaDLL.Lua.lua_tonumber(L, 2);
					
					gen_to_be_invoked.Anim_SetUpdateTime( _customTime );
					
					
					
					return 0;
				}
				catch (Exception gen_e) 
				{
					return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
				}
				
			}
			
			/// <summary>
			/// Native callback for Anim_Play; it takes no arguments beyond self, and any extra Lua
			/// arguments are ignored.
			/// </summary>
			[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
			static int _m_Anim_Play(IntPtr L)
			{
				try
				{
					ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
					PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
					
					
					gen_to_be_invoked.Anim_Play(  );
					
					
					
					return 0;
				}
				catch (Exception gen_e) 
				{
					return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
				}
				
			}
			
			/// <summary>
			/// Native callback for Anim_Stop; like Anim_Play it reads only self and returns
			/// nothing.
			/// </summary>
			[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
			static int _m_Anim_Stop(IntPtr L)
			{
				try
				{
					ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
					PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
					
					
					gen_to_be_invoked.Anim_Stop(  );
					
					
					
					return 0;
				}
				catch (Exception gen_e) 
				{
					return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
				}
				
			}
			
			/// <summary>
			/// Native callback for Anim_Reset, reading only self.
			/// </summary>
			[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
			static int _m_Anim_Reset(IntPtr L)
			{
				try
				{
					ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
					PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
					
					
					gen_to_be_invoked.Anim_Reset(  );
					
					
					
					return 0;
				}
				catch (Exception gen_e) 
				{
					return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
				}
				
			}
			
			/// <summary>
			/// Native callback for OnXCullingVisible, passing one flag.
			/// </summary>
			[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
			static int _m_OnXCullingVisible(IntPtr L)
			{
				try
				{
					ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
					PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
					// Lua truthiness applies: only nil and false give false, so passing 0 or a
					// missing argument gives true and false respectively.
					bool _visible = LuaDLL.Lua.lua_toboolean(L, 2);
					
					gen_to_be_invoked.OnXCullingVisible( _visible );
					
					
					
					return 0;
				}
				catch (Exception gen_e) 
				{
					return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
				}
				
			}
			
			/// <summary>
			/// Native callback for OnXCullingDistance, passing two integer levels.
			/// </summary>
			[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
			static int _m_OnXCullingDistance(IntPtr L)
			{
				try
				{
					ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
					PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
					// Both levels are read unchecked, so a missing or non-numeric slot reaches the
					// entity as 0.
					int _distanceLvl = LuaDLL.Lua.xlua_tointeger(L, 2);
					int _dirLvl = LuaDLL.Lua.xlua_tointeger(L, 3);
					
					gen_to_be_invoked.OnXCullingDistance( _distanceLvl, _dirLvl );
					
					
					
					return 0;
				}
				catch (Exception gen_e) 
				{
					return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
				}
				
			}
			
			/// <summary>
			/// Native callback for CullGroup_Update; the delay is read as a double and narrowed to
			/// float.
			/// </summary>
			[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
			static int _m_CullGroup_Update(IntPtr L)
			{
				try
				{
					ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
					PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
					float _delay = (float)LuaDLL.Lua.lua_tonumber(L, 2);
					
					gen_to_be_invoked.CullGroup_Update( _delay );
					
					
					
					return 0;
				}
				catch (Exception gen_e) 
				{
					return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
				}
				
			}
			
			/// <summary>
			/// Native callback for try_on_doubleMountEnter, which returns the entity's boolean
			/// result to Lua.
			/// </summary>
			[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
			static int _m_try_on_doubleMountEnter(IntPtr L)
			{
				try
				{
					ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
					PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
					int _doubleMountDistanceLevel = LuaDLL.Lua.xlua_tointeger(L, 2);
					
					bool gen_ret = gen_to_be_invoked.try_on_doubleMountEnter( _doubleMountDistanceLevel );
					// The result is pushed as a Lua boolean and the callback reports one return
					// value.
					LuaDLL.Lua.lua_pushboolean(L, gen_ret);
					
					
					return 1;
				}
				catch (Exception gen_e) 
				{
					return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
				}
				
			}
			
			/// <summary>
			/// Native callback for set_doubleMountExit, reading only self.
			/// </summary>
			[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
			static int _m_set_doubleMountExit(IntPtr L)
			{
				try
				{
					ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
					PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
					
					
					gen_to_be_invoked.set_doubleMountExit(  );
					
					
					
					return 0;
				}
				catch (Exception gen_e) 
				{
					return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
				}
				
			}
			
			/// <summary>
			/// Native callback for HotRadius_SetRadius: slot 2 is an integer index and slot 3 a
			/// radius narrowed to float, both unchecked.
			/// </summary>
			[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
			static int _m_HotRadius_SetRadius(IntPtr L)
			{
				try
				{
					ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
					PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
					int _index = LuaDLL.Lua.xlua_tointeger(L, 2);
					float _radius = (float)LuaDLL.Lua.lua_tonumber(L, 3);
					
					gen_to_be_invoked.HotRadius_SetRadius( _index, _radius );
					
					
					
					return 0;
				}
				catch (Exception gen_e) 
				{
					return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
				}
				
			}
			
			/// <summary>
			/// Native callback for DirLimit_Actived: a truthy flag plus two Vector2 values.
			/// </summary>
			[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
			static int _m_DirLimit_Actived(IntPtr L)
			{
				try
				{
					ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
					PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
					bool _enable = LuaDLL.Lua.lua_toboolean(L, 2);
					// The translator fills each Vector2 from its slot; if the slot cannot be read
					// as a Vector2 it throws and the catch reports it to Lua.
					UnityEngine.Vector2 _limitV21;translator.Get(L, 3, out _limitV21);
					UnityEngine.Vector2 _limitV22;translator.Get(L, 4, out _limitV22);
					
					gen_to_be_invoked.DirLimit_Actived( _enable, _limitV21, _limitV22 );
					
					
					
					return 0;
				}
				catch (Exception gen_e) 
				{
					return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
				}
				
			}
			
			/// <summary>
			/// Native callback for StopAllMotion, reading only self and returning no results.
			/// </summary>
			[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
			static int _m_StopAllMotion(IntPtr L)
			{
				try
				{
					ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
					PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
					
					
					gen_to_be_invoked.StopAllMotion(  );
					
					
					
					return 0;
				}
				catch (Exception gen_e) 
				{
					return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
				}
				
			}
			
			
			
			
		}
	}
}
