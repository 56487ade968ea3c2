/*
 * Exposes SelneRo.Fight.BeatBackMotion to Lua through xLua. __Register installs Update, BeatBack
 * and Stop, four fields with both getters and setters (dir, delayTime, speedX and accerateX), and
 * a constructor that takes one Transform. Each callback finds the ObjectTranslator for the Lua
 * state, reads the motion from slot 1, converts the later slots to C# values, calls the member and
 * returns how many values it pushed. Most of the logic sits in _m_BeatBack, which chooses among
 * eleven BeatBack overloads by testing the stack size and the type of each slot in a fixed order.
 * Exceptions are caught and raised as Lua errors.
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
        /// SelneRo.Fight.BeatBackMotion xlua 导出脚本
        /// </summary>
		public class SelneRoFightBeatBackMotionWrap
		{
			public static void __Register(IntPtr L)
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				System.Type type = typeof(SelneRo.Fight.BeatBackMotion);
				// The counts 0, 3, 4 and 4 are the numbers of metamethods, methods, getters and
				// setters. They match the three methods and four getter-setter pairs registered
				// below.
				Utils.BeginObjectRegister(type, L, translator, 0, 3, 4, 4);
				Utils.RegisterFunc(L, Utils.METHOD_IDX, "Update", _m_Update);
				Utils.RegisterFunc(L, Utils.METHOD_IDX, "BeatBack", _m_BeatBack);
				Utils.RegisterFunc(L, Utils.METHOD_IDX, "Stop", _m_Stop);
				Utils.RegisterFunc(L, Utils.GETTER_IDX, "dir", _g_get_dir);
				Utils.RegisterFunc(L, Utils.GETTER_IDX, "delayTime", _g_get_delayTime);
				Utils.RegisterFunc(L, Utils.GETTER_IDX, "speedX", _g_get_speedX);
				Utils.RegisterFunc(L, Utils.GETTER_IDX, "accerateX", _g_get_accerateX);
				// Each setter is registered under the same name as its getter, so each of the four
				// fields reads and writes like a plain Lua field.
				Utils.RegisterFunc(L, Utils.SETTER_IDX, "dir", _s_set_dir);
                Utils.RegisterFunc(L, Utils.SETTER_IDX, "delayTime", _s_set_delayTime);
                Utils.RegisterFunc(L, Utils.SETTER_IDX, "speedX", _s_set_speedX);
                Utils.RegisterFunc(L, Utils.SETTER_IDX, "accerateX", _s_set_accerateX);
                
				Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);
				// __CreateInstance is installed as the constructor that runs when Lua calls the
				// type table.
				Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
				Utils.EndClassRegister(type, L, translator);
			}
			
			/// <summary>
			/// Allows the static method to be handed to Lua as a native function pointer on AOT
			/// platforms.
			/// </summary>
			[MonoPInvokeCallback(typeof(LuaCSFunction))]
            static int __CreateInstance(IntPtr L)
            {
				try
				{
					ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
					// The called type table sits in slot 1, so BeatBackMotion(someTransform) gives
					// a stack of 2. Any other count, or a slot 2 that is not Transform-assignable,
					// reaches the invalid-arguments error.
					if(LuaAPI.lua_gettop(L) == 2 && translator.Assignable<UnityEngine.Transform>(L, 2))
					{
					    UnityEngine.Transform gen_param_pTransform = (UnityEngine.Transform)translator.GetObject(L, 2, typeof(UnityEngine.Transform));
						
						SelneRo.Fight.BeatBackMotion gen_ret = new SelneRo.Fight.BeatBackMotion(gen_param_pTransform);
						translator.Push(L, gen_ret);
                        
						return 1;
					}
					
				}
				catch(System.Exception gen_e) {
					// The constructor's C# exception reaches Lua only as this error text.
					return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
				}
				return LuaAPI.luaL_error(L, "invalid arguments to SelneRo.Fight.BeatBackMotion constructor!");
            }
			
			
			[MonoPInvokeCallback(typeof(LuaCSFunction))]
			static int _m_Update(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                    SelneRo.Fight.BeatBackMotion gen_to_be_invoked = (SelneRo.Fight.BeatBackMotion)translator.FastGetCSObj(L, 1);
                    // pass and total are read unchecked and narrowed from double to float. A value
                    // Lua cannot turn into a number is read as 0.
                    float gen_param_pass = (float)LuaAPI.lua_tonumber(L, 2);
                    float gen_param_total = (float)LuaAPI.lua_tonumber(L, 3);
                    
                        gen_to_be_invoked.Update( gen_param_pass, gen_param_total );
                    
                    
                    
                    // Update is void, so no result is pushed.
                    return 0;
                
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
            [MonoPInvokeCallback(typeof(LuaCSFunction))]
            static int _m_BeatBack(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                // The stack size includes the motion in slot 1, so it is one more than the number
                // of BeatBack arguments; a count of 7 means six numbers.
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                // Branches are tried in order, and the first whose count and slot types all match
                // wins. The first four need a Lua number in slot 2 and in every later slot, so any
                // other kind of value in slot 2 skips them. These forms pass targetX and targetZ,
                // then speedX, accerateX, speedY and accerateY, trimmed from the end.
                if(gen_param_count == 7&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 6)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 7))) 
                {
                    SelneRo.Fight.BeatBackMotion gen_to_be_invoked = (SelneRo.Fight.BeatBackMotion)translator.FastGetCSObj(L, 1);
                    // Each number is narrowed from Lua's double to float before the call.
                    float gen_param_targetX = (float)LuaAPI.lua_tonumber(L, 2);
                    float gen_param_targetZ = (float)LuaAPI.lua_tonumber(L, 3);
                    float gen_param_speedX = (float)LuaAPI.lua_tonumber(L, 4);
                    float gen_param_accerateX = (float)LuaAPI.lua_tonumber(L, 5);
                    float gen_param_speedY = (float)LuaAPI.lua_tonumber(L, 6);
                    float gen_param_accerateY = (float)LuaAPI.lua_tonumber(L, 7);
                    
                    gen_to_be_invoked.BeatBack( gen_param_targetX, gen_param_targetZ, gen_param_speedX, gen_param_accerateX, gen_param_speedY, gen_param_accerateY );
                    
                    
                    
                    // Every BeatBack form is void, so each matched branch returns 0.
                    return 0;
                }
                // Six all-number slots call the five-float form with targetX, targetZ, speedX,
                // accerateX and speedY.
                if(gen_param_count == 6&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 6))) 
                {
                    SelneRo.Fight.BeatBackMotion gen_to_be_invoked = (SelneRo.Fight.BeatBackMotion)translator.FastGetCSObj(L, 1);
                    float gen_param_targetX = (float)LuaAPI.lua_tonumber(L, 2);
                    float gen_param_targetZ = (float)LuaAPI.lua_tonumber(L, 3);
                    float gen_param_speedX = (float)LuaAPI.lua_tonumber(L, 4);
                    float gen_param_accerateX = (float)LuaAPI.lua_tonumber(L, 5);
                    float gen_param_speedY = (float)LuaAPI.lua_tonumber(L, 6);
                    
                    gen_to_be_invoked.BeatBack( gen_param_targetX, gen_param_targetZ, gen_param_speedX, gen_param_accerateX, gen_param_speedY );
                    
                    
                    
                    return 0;
                }
                // Five all-number slots, for example motion:BeatBack(1, 2, 3, -0.5), call the
                // four-float form with targetX 1, targetZ 2, speedX 3 and accerateX -0.5. A count
                // of 5 whose slot 2 is a Vector3 fails this test and is handled further down.
                if(gen_param_count == 5&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5))) 
                {
                    SelneRo.Fight.BeatBackMotion gen_to_be_invoked = (SelneRo.Fight.BeatBackMotion)translator.FastGetCSObj(L, 1);
                    float gen_param_targetX = (float)LuaAPI.lua_tonumber(L, 2);
                    float gen_param_targetZ = (float)LuaAPI.lua_tonumber(L, 3);
                    float gen_param_speedX = (float)LuaAPI.lua_tonumber(L, 4);
                    float gen_param_accerateX = (float)LuaAPI.lua_tonumber(L, 5);
                    
                    gen_to_be_invoked.BeatBack( gen_param_targetX, gen_param_targetZ, gen_param_speedX, gen_param_accerateX );
                    
                    
                    
                    return 0;
                }
                // With four slots, motion:BeatBack(1, 2, 3) gives targetX 1, targetZ 2 and speedX
                // 3.
                if(gen_param_count == 4&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4))) 
                {
                    SelneRo.Fight.BeatBackMotion gen_to_be_invoked = (SelneRo.Fight.BeatBackMotion)translator.FastGetCSObj(L, 1);
                    float gen_param_targetX = (float)LuaAPI.lua_tonumber(L, 2);
                    float gen_param_targetZ = (float)LuaAPI.lua_tonumber(L, 3);
                    float gen_param_speedX = (float)LuaAPI.lua_tonumber(L, 4);
                    
                    gen_to_be_invoked.BeatBack( gen_param_targetX, gen_param_targetZ, gen_param_speedX );
                    
                    
                    
                    return 0;
                }
                // From here on, slot 2 must be Vector3-assignable. This group passes numbers after
                // the position (speed, relate and accerate), trimmed from the end down to the
                // position alone.
                if(gen_param_count == 5&& translator.Assignable<UnityEngine.Vector3>(L, 2)&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5))) 
                {
                    SelneRo.Fight.BeatBackMotion gen_to_be_invoked = (SelneRo.Fight.BeatBackMotion)translator.FastGetCSObj(L, 1);
                    // translator.Get fills the Vector3 local from slot 2 through an out parameter.
                    UnityEngine.Vector3 gen_param_targetPos;translator.Get(L, 2, out gen_param_targetPos);
                    float gen_param_speed = (float)LuaAPI.lua_tonumber(L, 3);
                    float gen_param_relate = (float)LuaAPI.lua_tonumber(L, 4);
                    float gen_param_accerate = (float)LuaAPI.lua_tonumber(L, 5);
                    
                    gen_to_be_invoked.BeatBack( gen_param_targetPos, gen_param_speed, gen_param_relate, gen_param_accerate );
                    
                    
                    
                    return 0;
                }
                // With four slots and a position first, slots 3 and 4 become speed and relate.
                if(gen_param_count == 4&& translator.Assignable<UnityEngine.Vector3>(L, 2)&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4))) 
                {
                    SelneRo.Fight.BeatBackMotion gen_to_be_invoked = (SelneRo.Fight.BeatBackMotion)translator.FastGetCSObj(L, 1);
                    UnityEngine.Vector3 gen_param_targetPos;translator.Get(L, 2, out gen_param_targetPos);
                    float gen_param_speed = (float)LuaAPI.lua_tonumber(L, 3);
                    float gen_param_relate = (float)LuaAPI.lua_tonumber(L, 4);
                    
                    gen_to_be_invoked.BeatBack( gen_param_targetPos, gen_param_speed, gen_param_relate );
                    
                    
                    
                    return 0;
                }
                // For example, motion:BeatBack(pos, 2.5) has count 3, a Vector3 in slot 2 and a
                // number in slot 3, so it calls BeatBack(targetPos, speed) with speed 2.5.
                if(gen_param_count == 3&& translator.Assignable<UnityEngine.Vector3>(L, 2)&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3))) 
                {
                    SelneRo.Fight.BeatBackMotion gen_to_be_invoked = (SelneRo.Fight.BeatBackMotion)translator.FastGetCSObj(L, 1);
                    UnityEngine.Vector3 gen_param_targetPos;translator.Get(L, 2, out gen_param_targetPos);
                    float gen_param_speed = (float)LuaAPI.lua_tonumber(L, 3);
                    
                    gen_to_be_invoked.BeatBack( gen_param_targetPos, gen_param_speed );
                    
                    
                    
                    return 0;
                }
                // The shortest form: the stack holds only the motion and the position.
                if(gen_param_count == 2&& translator.Assignable<UnityEngine.Vector3>(L, 2)) 
                {
                    SelneRo.Fight.BeatBackMotion gen_to_be_invoked = (SelneRo.Fight.BeatBackMotion)translator.FastGetCSObj(L, 1);
                    UnityEngine.Vector3 gen_param_targetPos;translator.Get(L, 2, out gen_param_targetPos);
                    
                    gen_to_be_invoked.BeatBack( gen_param_targetPos );
                    
                    
                    
                    return 0;
                }
                // The last group needs an AnimationCurve in slot 3. It is reached only after the
                // earlier tests fail, and the type of slot 3 keeps it apart from the
                // position-and-number forms with the same count. For example, with count 4, (pos,
                // curve, 8) lands here, while (pos, 8, 1) was taken above.
                if(gen_param_count == 6&& translator.Assignable<UnityEngine.Vector3>(L, 2)&& translator.Assignable<UnityEngine.AnimationCurve>(L, 3)&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 6))) 
                {
                    SelneRo.Fight.BeatBackMotion gen_to_be_invoked = (SelneRo.Fight.BeatBackMotion)translator.FastGetCSObj(L, 1);
                    UnityEngine.Vector3 gen_param_targetPos;translator.Get(L, 2, out gen_param_targetPos);
                    // The curve is fetched as an object through the translator, not read as a
                    // number.
                    UnityEngine.AnimationCurve gen_param_curve = (UnityEngine.AnimationCurve)translator.GetObject(L, 3, typeof(UnityEngine.AnimationCurve));
                    float gen_param_maxSpeed = (float)LuaAPI.lua_tonumber(L, 4);
                    float gen_param_maxDistance = (float)LuaAPI.lua_tonumber(L, 5);
                    // moveType is checked only as a Lua number and is then read as an integer.
                    int gen_param_moveType = LuaAPI.xlua_tointeger(L, 6);
                    
                    gen_to_be_invoked.BeatBack( gen_param_targetPos, gen_param_curve, gen_param_maxSpeed, gen_param_maxDistance, gen_param_moveType );
                    
                    
                    
                    return 0;
                }
                // Five slots: position, curve, maxSpeed and maxDistance, with moveType dropped.
                if(gen_param_count == 5&& translator.Assignable<UnityEngine.Vector3>(L, 2)&& translator.Assignable<UnityEngine.AnimationCurve>(L, 3)&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5))) 
                {
                    SelneRo.Fight.BeatBackMotion gen_to_be_invoked = (SelneRo.Fight.BeatBackMotion)translator.FastGetCSObj(L, 1);
                    UnityEngine.Vector3 gen_param_targetPos;translator.Get(L, 2, out gen_param_targetPos);
                    UnityEngine.AnimationCurve gen_param_curve = (UnityEngine.AnimationCurve)translator.GetObject(L, 3, typeof(UnityEngine.AnimationCurve));
                    float gen_param_maxSpeed = (float)LuaAPI.lua_tonumber(L, 4);
                    float gen_param_maxDistance = (float)LuaAPI.lua_tonumber(L, 5);
                    
                    gen_to_be_invoked.BeatBack( gen_param_targetPos, gen_param_curve, gen_param_maxSpeed, gen_param_maxDistance );
                    
                    
                    
                    return 0;
                }
                // Four slots: position, curve and maxSpeed.
                if(gen_param_count == 4&& translator.Assignable<UnityEngine.Vector3>(L, 2)&& translator.Assignable<UnityEngine.AnimationCurve>(L, 3)&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4))) 
                {
                    SelneRo.Fight.BeatBackMotion gen_to_be_invoked = (SelneRo.Fight.BeatBackMotion)translator.FastGetCSObj(L, 1);
                    UnityEngine.Vector3 gen_param_targetPos;translator.Get(L, 2, out gen_param_targetPos);
                    UnityEngine.AnimationCurve gen_param_curve = (UnityEngine.AnimationCurve)translator.GetObject(L, 3, typeof(UnityEngine.AnimationCurve));
                    float gen_param_maxSpeed = (float)LuaAPI.lua_tonumber(L, 4);
                    
                    gen_to_be_invoked.BeatBack( gen_param_targetPos, gen_param_curve, gen_param_maxSpeed );
                    
                    
                    
                    return 0;
                }
                // The two-argument curve form. At a stack of 3, the earlier (pos, speed) branch is
                // tried first and is skipped because slot 3 is not a number.
                if(gen_param_count == 3&& translator.Assignable<UnityEngine.Vector3>(L, 2)&& translator.Assignable<UnityEngine.AnimationCurve>(L, 3)) 
                {
                    SelneRo.Fight.BeatBackMotion gen_to_be_invoked = (SelneRo.Fight.BeatBackMotion)translator.FastGetCSObj(L, 1);
                    UnityEngine.Vector3 gen_param_targetPos;translator.Get(L, 2, out gen_param_targetPos);
                    UnityEngine.AnimationCurve gen_param_curve = (UnityEngine.AnimationCurve)translator.GetObject(L, 3, typeof(UnityEngine.AnimationCurve));
                    
                    gen_to_be_invoked.BeatBack( gen_param_targetPos, gen_param_curve );
                    
                    
                    
                    return 0;
                }
                
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            
            // Reached when no branch matched, for example a count below 2 or above 7, or a slot
            // type that no form accepts.
            return LuaAPI.luaL_error(L, "invalid arguments to SelneRo.Fight.BeatBackMotion.BeatBack!");
        }
        
            [MonoPInvokeCallback(typeof(LuaCSFunction))]
            static int _m_Stop(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                    SelneRo.Fight.BeatBackMotion gen_to_be_invoked = (SelneRo.Fight.BeatBackMotion)translator.FastGetCSObj(L, 1);
                    
                        // Stop takes no arguments, and any extra Lua arguments are ignored because
                        // the size is never checked.
                        gen_to_be_invoked.Stop(  );
                    
                    
                    
                    return 0;
                
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_dir(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
			    SelneRo.Fight.BeatBackMotion gen_to_be_invoked = (SelneRo.Fight.BeatBackMotion)translator.FastGetCSObj(L, 1);
                // dir goes through the translator's Vector3-specific push rather than the general
                // object push.
                translator.PushUnityEngineVector3(L, gen_to_be_invoked.dir);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_delayTime(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
			    SelneRo.Fight.BeatBackMotion gen_to_be_invoked = (SelneRo.Fight.BeatBackMotion)translator.FastGetCSObj(L, 1);
                // lua_pushnumber widens the float to double, so Lua sees the exact float value;
                // for example, 0.1f arrives as 0.100000001490116.
                LuaAPI.lua_pushnumber(L, gen_to_be_invoked.delayTime);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_speedX(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
			    SelneRo.Fight.BeatBackMotion gen_to_be_invoked = (SelneRo.Fight.BeatBackMotion)translator.FastGetCSObj(L, 1);
                // speedX is pushed as a Lua number and counted by the 1 returned below.
                LuaAPI.lua_pushnumber(L, gen_to_be_invoked.speedX);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_accerateX(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
			    SelneRo.Fight.BeatBackMotion gen_to_be_invoked = (SelneRo.Fight.BeatBackMotion)translator.FastGetCSObj(L, 1);
                // accerateX is widened and pushed the same way as the other float fields.
                LuaAPI.lua_pushnumber(L, gen_to_be_invoked.accerateX);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_dir(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    SelneRo.Fight.BeatBackMotion gen_to_be_invoked = (SelneRo.Fight.BeatBackMotion)translator.FastGetCSObj(L, 1);
                // Vector3 is a struct, so slot 2 is read into a local and then assigned as a whole
                // to dir.
                UnityEngine.Vector3 gen_value;translator.Get(L, 2, out gen_value);
				gen_to_be_invoked.dir = gen_value;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Setters push nothing and return 0.
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_delayTime(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
			    SelneRo.Fight.BeatBackMotion gen_to_be_invoked = (SelneRo.Fight.BeatBackMotion)translator.FastGetCSObj(L, 1);
                // No type check is made: a value Lua cannot convert is read as 0, and a number
                // outside float range, such as 1e40, becomes infinity when narrowed.
                gen_to_be_invoked.delayTime = (float)LuaAPI.lua_tonumber(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_speedX(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
			    SelneRo.Fight.BeatBackMotion gen_to_be_invoked = (SelneRo.Fight.BeatBackMotion)translator.FastGetCSObj(L, 1);
                // speedX is set with the same unchecked read and narrowing to float as delayTime.
                gen_to_be_invoked.speedX = (float)LuaAPI.lua_tonumber(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_accerateX(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
			    SelneRo.Fight.BeatBackMotion gen_to_be_invoked = (SelneRo.Fight.BeatBackMotion)translator.FastGetCSObj(L, 1);
                // accerateX follows the same rule: a non-number is read as 0, and then narrowed to
                // float.
                gen_to_be_invoked.accerateX = (float)LuaAPI.lua_tonumber(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        
        
		}
	}
}
