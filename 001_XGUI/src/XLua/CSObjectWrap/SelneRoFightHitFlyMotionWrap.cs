/*
 * Exposes SelneRo.Fight.HitFlyMotion to Lua through xLua by installing a constructor and three
 * instance methods on a Lua state. Each callback looks up the ObjectTranslator for the calling
 * state, reads its arguments from the Lua stack, converts them to C# values and forwards them to
 * the wrapped object. BeatThrow chooses among several call shapes by argument count and Lua types,
 * and fills omitted trailing parameters with fixed values. Any C# exception thrown during a call
 * becomes a Lua error carrying the exception text. A call that matches no accepted shape raises an
 * invalid-arguments error instead of returning.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

using System;
using UnityEngine;
using XLua;

namespace XLua.CSObjectWrap
{
    /// <summary>
    /// Static bridge with no state of its own; all data passes through the Lua stack and the
    /// translator tied to that state.
    /// </summary>
    public class SelneRoFightHitFlyMotionWrap 
    {
        /// <summary>
        /// Must run against a state before Lua code can construct HitFlyMotion or call its methods
        /// there.
        /// </summary>
        public static void __Register(RealStatePtr L)
        {
		    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            System.Type type = typeof(SelneRo.Fight.HitFlyMotion);
            // The 3 sizes the instance method table for the three RegisterFunc calls that follow.
            // Adding or removing a registration below means changing this count to match.
            Utils.BeginObjectRegister(type, L, translator, 0, 3, 0, 0, -1);
			
			
			// Entries under METHOD_IDX are looked up on instances, so Lua calls them with colon
			// syntax, as in obj:Update(dt, g), which places the object in stack slot 1.
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Update", _m_Update);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "BeatThrow", _m_BeatThrow);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Stop", _m_Stop);
			
			
            Utils.EndObjectRegister(type, L, translator, null, null,
			    null, null, null);

            // Hooking __CreateInstance here lets Lua build an object by calling the class table
            // itself.
            Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
			
			
            
			
			
			
            Utils.EndClassRegister(type, L, translator);
        }

        /// <summary>
        /// Slot 1 holds the class table, so the single Transform argument sits in slot 2 and the
        /// stack top must be exactly 2. Calling HitFlyMotion(bone) from Lua gives a top of 2 and
        /// succeeds. Any other count, or a slot 2 value that is not a Transform, falls through to
        /// the invalid-arguments error at the end.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            
			try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
			    if (LuaAPI.lua_gettop(L) == 2 && translator.Assignable<UnityEngine.Transform>(L, 2))
				{
					UnityEngine.Transform _leftBone = (UnityEngine.Transform)translator.GetObject(L, 2, typeof(UnityEngine.Transform));
					
					var gen_ret = new SelneRo.Fight.HitFlyMotion(_leftBone);
					// Pushes the new object back to Lua, and returning 1 tells Lua the call
					// produced one result.
					translator.Push(L, gen_ret);
                    
                    return 1;
				}
				
			}
			catch(System.Exception gen_e) {
				// Converts the exception into a Lua error, so a failure in the constructor
				// surfaces in the calling script rather than escaping into native code.
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
            return LuaAPI.luaL_error(L, "invalid arguments to SelneRo.Fight.HitFlyMotion constructor!");
            
        }
        
		
        
		/// <summary>
		/// Neither the argument count nor the argument types are checked here. lua_tonumber yields
		/// 0 for a missing or non-numeric value, so obj:Update() reaches Update with deltaTime 0
		/// and gravityScale 0.
		/// </summary>
		[MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_Update(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Slot 1 is the receiver placed there by colon syntax. Calling with a dot instead
			    // of a colon shifts every argument down by one slot.
			    SelneRo.Fight.HitFlyMotion gen_to_be_invoked = (SelneRo.Fight.HitFlyMotion)translator.FastGetCSObj(L, 1);
                
			    float deltaTime = (float)LuaAPI.lua_tonumber(L, 2);
			    float gravityScale = (float)LuaAPI.lua_tonumber(L, 3);
                    
                    gen_to_be_invoked.Update( deltaTime, gravityScale );
                    
                    
                    return 0;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Shapes are tested in order and the first match wins. The first five shapes take numbers
        /// starting at slot 2 and call the angle-based overload. The last five require a Vector3 at
        /// slot 2 and call the direction-based overload. Because of that slot 2 test, a six-slot
        /// call with a Vector3 fails the numeric six-slot check and reaches the direction shape
        /// further down.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_BeatThrow(RealStatePtr L)
        {
		    try {
            
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                SelneRo.Fight.HitFlyMotion gen_to_be_invoked = (SelneRo.Fight.HitFlyMotion)translator.FastGetCSObj(L, 1);
            
            
            
            // The count includes the receiver, so 8 means seven arguments were passed.
            int gen_param_count = LuaAPI.lua_gettop(L);
            
            // Six numbers followed by a value convertible to ActionX; that value becomes the
            // callback.
            if(gen_param_count == 8 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 6)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 7)) && translator.Assignable<SelneRo.ActionX>(L, 8)) 
            {
                float _beatPower = (float)LuaAPI.lua_tonumber(L, 2);
                float _beatAngle = (float)LuaAPI.lua_tonumber(L, 3);
                float _beatAngleFlat = (float)LuaAPI.lua_tonumber(L, 4);
                float _throwPower = (float)LuaAPI.lua_tonumber(L, 5);
                float _throwAngle = (float)LuaAPI.lua_tonumber(L, 6);
                float _gravityScale = (float)LuaAPI.lua_tonumber(L, 7);
                SelneRo.ActionX _callBack = translator.GetDelegate<SelneRo.ActionX>(L, 8);
                
                gen_to_be_invoked.BeatThrow( _beatPower, _beatAngle, _beatAngleFlat, _throwPower, _throwAngle, _gravityScale, _callBack );
                
                
                
                return 0;
            }
            // With the callback omitted, null is passed in its place.
            if(gen_param_count == 7 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 6)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 7)))
            {
                float _beatPower = (float)LuaAPI.lua_tonumber(L, 2);
                float _beatAngle = (float)LuaAPI.lua_tonumber(L, 3);
                float _beatAngleFlat = (float)LuaAPI.lua_tonumber(L, 4);
                float _throwPower = (float)LuaAPI.lua_tonumber(L, 5);
                float _throwAngle = (float)LuaAPI.lua_tonumber(L, 6);
                float _gravityScale = (float)LuaAPI.lua_tonumber(L, 7);
                
                gen_to_be_invoked.BeatThrow( _beatPower, _beatAngle, _beatAngleFlat, _throwPower, _throwAngle, _gravityScale, null );
                
                
                
                return 0;
            }
            // With five numbers, gravityScale defaults to 9.8.
            if(gen_param_count == 6 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 6)))
            {
                float _beatPower = (float)LuaAPI.lua_tonumber(L, 2);
                float _beatAngle = (float)LuaAPI.lua_tonumber(L, 3);
                float _beatAngleFlat = (float)LuaAPI.lua_tonumber(L, 4);
                float _throwPower = (float)LuaAPI.lua_tonumber(L, 5);
                float _throwAngle = (float)LuaAPI.lua_tonumber(L, 6);
                
                gen_to_be_invoked.BeatThrow( _beatPower, _beatAngle, _beatAngleFlat, _throwPower, _throwAngle, 9.8f, null );
                
                
                
                return 0;
            }
            // With four numbers, throwAngle becomes 45 and gravityScale becomes 9.8.
            if(gen_param_count == 5 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)))
            {
                float _beatPower = (float)LuaAPI.lua_tonumber(L, 2);
                float _beatAngle = (float)LuaAPI.lua_tonumber(L, 3);
                float _beatAngleFlat = (float)LuaAPI.lua_tonumber(L, 4);
                float _throwPower = (float)LuaAPI.lua_tonumber(L, 5);
                
                gen_to_be_invoked.BeatThrow( _beatPower, _beatAngle, _beatAngleFlat, _throwPower, 45f, 9.8f, null );
                
                
                
                return 0;
            }
            // For example, obj:BeatThrow(10, 30, 0) gives a count of 4 and calls BeatThrow(10, 30,
            // 0, 1.5, 45, 9.8, null).
            if(gen_param_count == 4 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)))
            {
                float _beatPower = (float)LuaAPI.lua_tonumber(L, 2);
                float _beatAngle = (float)LuaAPI.lua_tonumber(L, 3);
                float _beatAngleFlat = (float)LuaAPI.lua_tonumber(L, 4);
                
                gen_to_be_invoked.BeatThrow( _beatPower, _beatAngle, _beatAngleFlat, 1.5f, 45f, 9.8f, null );
                
                
                
                return 0;
            }
            // Direction shape with the full argument list: a Vector3, three numbers and a
            // callback.
            if(gen_param_count == 6 && translator.Assignable<UnityEngine.Vector3>(L, 2) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)) && translator.Assignable<SelneRo.ActionX>(L, 6)) 
            {
                UnityEngine.Vector3 _beatDir;translator.Get(L, 2, out _beatDir);
                float _beatPower = (float)LuaAPI.lua_tonumber(L, 3);
                float _throwPower = (float)LuaAPI.lua_tonumber(L, 4);
                float _throwHeight = (float)LuaAPI.lua_tonumber(L, 5);
                SelneRo.ActionX _callBack = translator.GetDelegate<SelneRo.ActionX>(L, 6);
                
                gen_to_be_invoked.BeatThrow( _beatDir, _beatPower, _throwPower, _throwHeight, _callBack );
                
                
                
                return 0;
            }
            // Same as the previous shape without the callback, so null is passed.
            if(gen_param_count == 5 && translator.Assignable<UnityEngine.Vector3>(L, 2) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)))
            {
                UnityEngine.Vector3 _beatDir;translator.Get(L, 2, out _beatDir);
                float _beatPower = (float)LuaAPI.lua_tonumber(L, 3);
                float _throwPower = (float)LuaAPI.lua_tonumber(L, 4);
                float _throwHeight = (float)LuaAPI.lua_tonumber(L, 5);
                
                gen_to_be_invoked.BeatThrow( _beatDir, _beatPower, _throwPower, _throwHeight, null );
                
                
                
                return 0;
            }
            // With a direction and two numbers, the fixed 9.8 fills the fourth parameter, which
            // the five-slot shape fills from its throwHeight argument.
            if(gen_param_count == 4 && translator.Assignable<UnityEngine.Vector3>(L, 2) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)))
            {
                UnityEngine.Vector3 _beatDir;translator.Get(L, 2, out _beatDir);
                float _beatPower = (float)LuaAPI.lua_tonumber(L, 3);
                float _throwPower = (float)LuaAPI.lua_tonumber(L, 4);
                
                gen_to_be_invoked.BeatThrow( _beatDir, _beatPower, _throwPower, 9.8f, null );
                
                
                
                return 0;
            }
            // With a direction and one number, 45 and 9.8 fill the third and fourth parameters.
            if(gen_param_count == 3 && translator.Assignable<UnityEngine.Vector3>(L, 2) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)))
            {
                UnityEngine.Vector3 _beatDir;translator.Get(L, 2, out _beatDir);
                float _beatPower = (float)LuaAPI.lua_tonumber(L, 3);
                
                gen_to_be_invoked.BeatThrow( _beatDir, _beatPower, 45f, 9.8f, null );
                
                
                
                return 0;
            }
            // For example, obj:BeatThrow(dir) calls BeatThrow(dir, 1.5, 45, 9.8, null).
            if(gen_param_count == 2 && translator.Assignable<UnityEngine.Vector3>(L, 2))
            {
                UnityEngine.Vector3 _beatDir;translator.Get(L, 2, out _beatDir);
                
                gen_to_be_invoked.BeatThrow( _beatDir, 1.5f, 45f, 9.8f, null );
                
                
                
                return 0;
            }
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached when no shape matched, for instance when a string is passed where a number
            // is expected, or when more than seven arguments are given.
            return LuaAPI.luaL_error(L, "invalid arguments to SelneRo.Fight.HitFlyMotion.BeatThrow!");
        }
        
        /// <summary>
        /// Only the receiver is read, so any extra arguments are ignored.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_Stop(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    SelneRo.Fight.HitFlyMotion gen_to_be_invoked = (SelneRo.Fight.HitFlyMotion)translator.FastGetCSObj(L, 1);
                
                    gen_to_be_invoked.Stop(  );
                    
                    
                    return 0;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		
		
		
		
		
    }
}
