/*
 * Exposes the ShakeCamera component to Lua through XLua, so scripts can build one, call its shake
 * and lifecycle methods, and read or write its public fields. __Register fills the object and
 * class tables for the Lua state, and every other method is a callback that the Lua runtime
 * invokes through those tables. Each callback looks up the ObjectTranslator for the state, takes
 * the target instance from stack slot 1, converts the remaining slots to C# values, calls the real
 * member and pushes any result. The int it returns tells Lua how many values were pushed. A C#
 * exception becomes a Lua error carrying the exception text, and an overload is chosen by argument
 * count and Lua types, with the first match winning.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;

using System;
using UnityEngine;
using XLua;


namespace XLua.CSObjectWrap
{
    /// <summary>
    /// Holds only static callbacks and keeps no state of its own; everything it touches lives on
    /// the ShakeCamera instance passed in from Lua or in the translator tied to the Lua state.
    /// </summary>
    public class ShakeCameraWrap
    {
        /// <summary>
        /// Must run before Lua code touches ShakeCamera members; until then Lua has no method,
        /// getter or setter entries for the type. The object part is built first, then the class
        /// part, and each Begin call is paired with its End call.
        /// </summary>
        public static void __Register(RealStatePtr L)
        {
			// The translator is looked up per Lua state, so a wrapper registered on one state uses
			// the marshalling tables of that same state.
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(ShakeCamera);
			// The trailing counts give 0 metamethods, 8 methods, 10 getters and 10 setters. They
			// match the RegisterFunc calls below, so adding or removing a member here means
			// changing these numbers as well.
			Utils.BeginObjectRegister(type, L, translator, 0, 8, 10, 10);
			
			
			// Lua calls these by name with colon syntax, which puts the instance in slot 1. The
			// names are spelled exactly as the C# members, including ShakeCameraByCuvre, and a Lua
			// script must use the same spelling.
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetTransform", _m_GetTransform);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "ShakeScreen", _m_ShakeScreen);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "ShakeScreenByCurve", _m_ShakeScreenByCurve);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "OnDisable", _m_OnDisable);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "ShakeCameraByDir", _m_ShakeCameraByDir);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "ShakeCameraByCuvre", _m_ShakeCameraByCuvre);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "LateUpdate", _m_LateUpdate);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "StopShaking", _m_StopShaking);
			
			
			// Getters run when Lua reads a field, such as cam.mPeriod, and each pushes the field's
			// current value as one result.
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "mPeriod", _g_get_mPeriod);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "mOffPeriod", _g_get_mOffPeriod);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "mShakeOrient", _g_get_mShakeOrient);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "mShakeTime", _g_get_mShakeTime);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "mMaxWave", _g_get_mMaxWave);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "mMinWave", _g_get_mMinWave);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "mIsShake", _g_get_mIsShake);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "mDefaultPos", _g_get_mDefaultPos);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "mShakeDir", _g_get_mShakeDir);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "mCamerTrans", _g_get_mCamerTrans);
            
			// Setters run when Lua assigns a field, such as cam.mPeriod = 0.2. The new value
			// arrives in slot 2 and is written straight into the field with no range check.
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "mPeriod", _s_set_mPeriod);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "mOffPeriod", _s_set_mOffPeriod);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "mShakeOrient", _s_set_mShakeOrient);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "mShakeTime", _s_set_mShakeTime);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "mMaxWave", _s_set_mMaxWave);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "mMinWave", _s_set_mMinWave);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "mIsShake", _s_set_mIsShake);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "mDefaultPos", _s_set_mDefaultPos);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "mShakeDir", _s_set_mShakeDir);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "mCamerTrans", _s_set_mCamerTrans);
            
			// The null arguments mean no custom index or newindex fallback is installed, so a
			// field name missing from the lists above cannot be reached from Lua through this
			// wrapper.
			Utils.EndObjectRegister(type, L, translator, null, null,
			    null, null, null);

			// Wires __CreateInstance as the constructor run when Lua calls the class table. No
			// static getters or setters are registered, so the zero counts must stay in step with
			// the empty section that follows.
			Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
			
			
            
			
			
			
			// Ends the class table that BeginClassRegister opened; skipping it would leave that
			// table unfinished.
			Utils.EndClassRegister(type, L, translator);
        }

        /// <summary>
        /// Builds a new ShakeCamera only when exactly one value is on the stack, which is the class
        /// table Lua passes as the receiver. For example, CS.ShakeCamera() passes just that one
        /// value and gets the new object back as one result.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Any extra constructor argument raises the count above one, so no object is built
                // and control drops to the invalid-arguments error below.
                if(LuaAPI.lua_gettop(L) == 1)
                {
                    
                    ShakeCamera gen_ret = new ShakeCamera();
					translator.Push(L, gen_ret);
                    return 1;
                }
                
            }
            catch(Exception gen_e) {
                // The exception's full text, stack trace included, goes into the Lua error message
                // so the C# cause stays visible on the Lua side.
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached when the argument count matched no constructor form, so nothing was pushed.
            return LuaAPI.luaL_error(L, "invalid arguments to ShakeCamera constructor!");
            
        }
        
        
        /// <summary>
        /// Returns the Transform that ShakeCamera.GetTransform gives back, as one Lua value. No
        /// argument count is checked, so anything after slot 1 is ignored.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_GetTransform(RealStatePtr L)
        {
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Slot 1 holds the instance from colon syntax. A call made with a dot instead of a
                // colon puts the wrong value there, and the cast or the call that follows then
                // fails inside the try.
                ShakeCamera gen_to_be_invoked = (ShakeCamera)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    UnityEngine.Transform gen_ret = gen_to_be_invoked.GetTransform(  );
                    translator.Push(L, gen_ret);
                    return 1;
                }
                
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Dispatches the five ShakeScreen overloads, which take 5 to 9 C# arguments, that is 6 to
        /// 10 stack values once the instance is counted. The checks go from the longest form to the
        /// shortest, and each needs the exact count, so every call matches at most one branch.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ShakeScreen(RealStatePtr L)
        {
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShakeCamera gen_to_be_invoked = (ShakeCamera)translator.FastGetCSObj(L, 1);
            
            
            
			    // The count includes the instance in slot 1, so a Lua call with five arguments
			    // gives 6 here.
			    int gen_param_count = LuaAPI.lua_gettop(L);
            
                // The full form needs numbers in slots 2 to 7, a boolean in 8, a value assignable
                // to UnityAction in 9 and a boolean in 10. A number in a boolean slot fails the
                // check, and so does nil, because the type must be exactly LUA_TBOOLEAN.
                if(gen_param_count == 10&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 6)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 7)) && (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 8)) && translator.Assignable<UnityEngine.Events.UnityAction>(L, 9)&& (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 10))) 
                {
                    // Slot 2 passes the number check but is read as an integer, while slots 3 to 7
                    // are read as doubles and narrowed to float.
                    int _randomAmount = LuaAPI.xlua_tointeger(L, 2);
                    float _delta = (float)LuaAPI.lua_tonumber(L, 3);
                    float _duration = (float)LuaAPI.lua_tonumber(L, 4);
                    float _interval = (float)LuaAPI.lua_tonumber(L, 5);
                    float _randomness = (float)LuaAPI.lua_tonumber(L, 6);
                    float _dampingSpeed = (float)LuaAPI.lua_tonumber(L, 7);
                    bool _recoverable = LuaAPI.lua_toboolean(L, 8);
                    // The Lua value in slot 9 is turned into a C# UnityAction through the
                    // translator, so ShakeCamera can call back into Lua when it runs this
                    // delegate.
                    UnityEngine.Events.UnityAction _callback = translator.GetDelegate<UnityEngine.Events.UnityAction>(L, 9);
                    bool _isCriticalShake = LuaAPI.lua_toboolean(L, 10);
                    
                    // ShakeScreen returns nothing to Lua, so the branch pushes nothing and returns
                    // 0.
                    gen_to_be_invoked.ShakeScreen( _randomAmount, _delta, _duration, _interval, _randomness, _dampingSpeed, _recoverable, _callback, _isCriticalShake );
                    
                    
                    
                    return 0;
                }
                // Same as the ten-value form without the trailing boolean; the omitted parameter
                // is left to the default declared on ShakeScreen.
                if(gen_param_count == 9&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 6)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 7)) && (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 8)) && translator.Assignable<UnityEngine.Events.UnityAction>(L, 9)) 
                {
                    int _randomAmount = LuaAPI.xlua_tointeger(L, 2);
                    float _delta = (float)LuaAPI.lua_tonumber(L, 3);
                    float _duration = (float)LuaAPI.lua_tonumber(L, 4);
                    float _interval = (float)LuaAPI.lua_tonumber(L, 5);
                    float _randomness = (float)LuaAPI.lua_tonumber(L, 6);
                    float _dampingSpeed = (float)LuaAPI.lua_tonumber(L, 7);
                    bool _recoverable = LuaAPI.lua_toboolean(L, 8);
                    UnityEngine.Events.UnityAction _callback = translator.GetDelegate<UnityEngine.Events.UnityAction>(L, 9);
                    
                    gen_to_be_invoked.ShakeScreen( _randomAmount, _delta, _duration, _interval, _randomness, _dampingSpeed, _recoverable, _callback );
                    
                    
                    
                    return 0;
                }
                // Eight stack values: the six numbers and the boolean, with no callback; later
                // parameters use their C# defaults.
                if(gen_param_count == 8&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 6)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 7)) && (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 8))) 
                {
                    int _randomAmount = LuaAPI.xlua_tointeger(L, 2);
                    float _delta = (float)LuaAPI.lua_tonumber(L, 3);
                    float _duration = (float)LuaAPI.lua_tonumber(L, 4);
                    float _interval = (float)LuaAPI.lua_tonumber(L, 5);
                    float _randomness = (float)LuaAPI.lua_tonumber(L, 6);
                    float _dampingSpeed = (float)LuaAPI.lua_tonumber(L, 7);
                    bool _recoverable = LuaAPI.lua_toboolean(L, 8);
                    
                    gen_to_be_invoked.ShakeScreen( _randomAmount, _delta, _duration, _interval, _randomness, _dampingSpeed, _recoverable );
                    
                    
                    
                    return 0;
                }
                // Seven stack values: the six numeric arguments only.
                if(gen_param_count == 7&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 6)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 7))) 
                {
                    int _randomAmount = LuaAPI.xlua_tointeger(L, 2);
                    float _delta = (float)LuaAPI.lua_tonumber(L, 3);
                    float _duration = (float)LuaAPI.lua_tonumber(L, 4);
                    float _interval = (float)LuaAPI.lua_tonumber(L, 5);
                    float _randomness = (float)LuaAPI.lua_tonumber(L, 6);
                    float _dampingSpeed = (float)LuaAPI.lua_tonumber(L, 7);
                    
                    gen_to_be_invoked.ShakeScreen( _randomAmount, _delta, _duration, _interval, _randomness, _dampingSpeed );
                    
                    
                    
                    return 0;
                }
                // The shortest accepted form. For example, cam:ShakeScreen(3, 0.1, 0.5, 0.05, 1)
                // gives a count of 6, and all five arguments are numbers, so this branch runs.
                if(gen_param_count == 6&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 6))) 
                {
                    int _randomAmount = LuaAPI.xlua_tointeger(L, 2);
                    float _delta = (float)LuaAPI.lua_tonumber(L, 3);
                    float _duration = (float)LuaAPI.lua_tonumber(L, 4);
                    float _interval = (float)LuaAPI.lua_tonumber(L, 5);
                    float _randomness = (float)LuaAPI.lua_tonumber(L, 6);
                    
                    gen_to_be_invoked.ShakeScreen( _randomAmount, _delta, _duration, _interval, _randomness );
                    
                    
                    
                    return 0;
                }
                
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached when no branch matched, for instance with four arguments, eleven arguments,
            // or a string where a number is required; the message names the method so the failing
            // Lua call can be traced.
            return LuaAPI.luaL_error(L, "invalid arguments to ShakeCamera.ShakeScreen!");
        }
        
        /// <summary>
        /// Dispatches the two ShakeScreenByCurve overloads by count: 4 stack values when a callback
        /// is given and 3 without. Both need numbers in slots 2 and 3.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ShakeScreenByCurve(RealStatePtr L)
        {
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShakeCamera gen_to_be_invoked = (ShakeCamera)translator.FastGetCSObj(L, 1);
            
            
            
			    int gen_param_count = LuaAPI.lua_gettop(L);
            
                // With a callback, slot 4 must be assignable to UnityAction; otherwise this branch
                // is skipped, and because the count is 4 the three-value branch cannot match
                // either.
                if(gen_param_count == 4&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && translator.Assignable<UnityEngine.Events.UnityAction>(L, 4)) 
                {
                    // The loop count is read as an integer and the duration as a double narrowed
                    // to float.
                    int _loopCount = LuaAPI.xlua_tointeger(L, 2);
                    float _duration = (float)LuaAPI.lua_tonumber(L, 3);
                    UnityEngine.Events.UnityAction _callback = translator.GetDelegate<UnityEngine.Events.UnityAction>(L, 4);
                    
                    gen_to_be_invoked.ShakeScreenByCurve( _loopCount, _duration, _callback );
                    
                    
                    
                    return 0;
                }
                // For example, cam:ShakeScreenByCurve(2, 0.3) gives a count of 3 and reaches this
                // branch, and ShakeScreenByCurve's own default fills the callback parameter.
                if(gen_param_count == 3&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3))) 
                {
                    int _loopCount = LuaAPI.xlua_tointeger(L, 2);
                    float _duration = (float)LuaAPI.lua_tonumber(L, 3);
                    
                    gen_to_be_invoked.ShakeScreenByCurve( _loopCount, _duration );
                    
                    
                    
                    return 0;
                }
                
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Raised for any other count or for non-number values in slots 2 or 3.
            return LuaAPI.luaL_error(L, "invalid arguments to ShakeCamera.ShakeScreenByCurve!");
        }
        
        /// <summary>
        /// Lets Lua call OnDisable directly as a normal method; the call does not change the
        /// component's enabled state through this wrapper.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_OnDisable(RealStatePtr L)
        {
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShakeCamera gen_to_be_invoked = (ShakeCamera)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    // Called with no arguments; whatever Lua passed after slot 1 is ignored, not
                    // rejected.
                    gen_to_be_invoked.OnDisable(  );
                    
                    
                    
                    return 0;
                }
                
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Parameterless wrapper; any extra Lua arguments are dropped without an error.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ShakeCameraByDir(RealStatePtr L)
        {
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShakeCamera gen_to_be_invoked = (ShakeCamera)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    gen_to_be_invoked.ShakeCameraByDir(  );
                    
                    
                    
                    return 0;
                }
                
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Parameterless wrapper whose Lua name keeps the member's own spelling,
        /// ShakeCameraByCuvre.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ShakeCameraByCuvre(RealStatePtr L)
        {
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShakeCamera gen_to_be_invoked = (ShakeCamera)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    gen_to_be_invoked.ShakeCameraByCuvre(  );
                    
                    
                    
                    return 0;
                }
                
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Lets Lua run LateUpdate by hand in addition to any engine call; each call from Lua is
        /// one more run of that method.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_LateUpdate(RealStatePtr L)
        {
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShakeCamera gen_to_be_invoked = (ShakeCamera)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    gen_to_be_invoked.LateUpdate(  );
                    
                    
                    
                    return 0;
                }
                
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Parameterless wrapper over StopShaking that returns no values to Lua.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_StopShaking(RealStatePtr L)
        {
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                ShakeCamera gen_to_be_invoked = (ShakeCamera)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    gen_to_be_invoked.StopShaking(  );
                    
                    
                    
                    return 0;
                }
                
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        
        
        
        /// <summary>
        /// Float fields are pushed as Lua numbers, so Lua sees them widened to double.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_mPeriod(RealStatePtr L)
        {
            // The try covers both the lookup and the push; on success control leaves the block and
            // returns 1 for the single pushed value.
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                ShakeCamera gen_to_be_invoked = (ShakeCamera)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushnumber(L, gen_to_be_invoked.mPeriod);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_mOffPeriod(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                ShakeCamera gen_to_be_invoked = (ShakeCamera)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushnumber(L, gen_to_be_invoked.mOffPeriod);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// The enum field goes through the translator's generic Push instead of pushnumber, so Lua
        /// gets the translator's representation of ShakeCamera.ShakeOrient.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_mShakeOrient(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                ShakeCamera gen_to_be_invoked = (ShakeCamera)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.mShakeOrient);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_mShakeTime(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                ShakeCamera gen_to_be_invoked = (ShakeCamera)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushnumber(L, gen_to_be_invoked.mShakeTime);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_mMaxWave(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                ShakeCamera gen_to_be_invoked = (ShakeCamera)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushnumber(L, gen_to_be_invoked.mMaxWave);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_mMinWave(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                ShakeCamera gen_to_be_invoked = (ShakeCamera)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushnumber(L, gen_to_be_invoked.mMinWave);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Pushed as a Lua boolean, so Lua tests it with plain truthiness.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_mIsShake(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                ShakeCamera gen_to_be_invoked = (ShakeCamera)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushboolean(L, gen_to_be_invoked.mIsShake);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Vector3 fields use the translator's dedicated Vector3 push rather than the generic
        /// object path.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_mDefaultPos(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                ShakeCamera gen_to_be_invoked = (ShakeCamera)translator.FastGetCSObj(L, 1);
                translator.PushUnityEngineVector3(L, gen_to_be_invoked.mDefaultPos);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_mShakeDir(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                ShakeCamera gen_to_be_invoked = (ShakeCamera)translator.FastGetCSObj(L, 1);
                translator.PushUnityEngineVector3(L, gen_to_be_invoked.mShakeDir);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// The Transform reference is pushed as a Lua object; a null field reaches Lua through the
        /// translator's handling of null.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_mCamerTrans(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                ShakeCamera gen_to_be_invoked = (ShakeCamera)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.mCamerTrans);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        
        /// <summary>
        /// The value in slot 2 is read as a number and narrowed to float. Under the Lua C API, a
        /// non-numeric value that cannot be converted reads as 0, so assigning a string like "abc"
        /// stores 0 without an error.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_mPeriod(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                ShakeCamera gen_to_be_invoked = (ShakeCamera)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.mPeriod = (float)LuaAPI.lua_tonumber(L, 2);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_mOffPeriod(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                ShakeCamera gen_to_be_invoked = (ShakeCamera)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.mOffPeriod = (float)LuaAPI.lua_tonumber(L, 2);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// The enum is read from slot 2 through the translator's typed Get, which performs the
        /// conversion from the Lua value.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_mShakeOrient(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                ShakeCamera gen_to_be_invoked = (ShakeCamera)translator.FastGetCSObj(L, 1);
                ShakeCamera.ShakeOrient gen_value;translator.Get(L, 2, out gen_value);
				gen_to_be_invoked.mShakeOrient = gen_value;
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_mShakeTime(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                ShakeCamera gen_to_be_invoked = (ShakeCamera)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.mShakeTime = (float)LuaAPI.lua_tonumber(L, 2);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_mMaxWave(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                ShakeCamera gen_to_be_invoked = (ShakeCamera)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.mMaxWave = (float)LuaAPI.lua_tonumber(L, 2);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_mMinWave(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                ShakeCamera gen_to_be_invoked = (ShakeCamera)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.mMinWave = (float)LuaAPI.lua_tonumber(L, 2);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Uses Lua truthiness: only nil and false store false, and any other value, including 0,
        /// stores true.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_mIsShake(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                ShakeCamera gen_to_be_invoked = (ShakeCamera)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.mIsShake = LuaAPI.lua_toboolean(L, 2);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// The Vector3 is read from slot 2 through the translator's typed Get and assigned as a
        /// whole.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_mDefaultPos(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                ShakeCamera gen_to_be_invoked = (ShakeCamera)translator.FastGetCSObj(L, 1);
                UnityEngine.Vector3 gen_value;translator.Get(L, 2, out gen_value);
				gen_to_be_invoked.mDefaultPos = gen_value;
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_mShakeDir(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                ShakeCamera gen_to_be_invoked = (ShakeCamera)translator.FastGetCSObj(L, 1);
                UnityEngine.Vector3 gen_value;translator.Get(L, 2, out gen_value);
				gen_to_be_invoked.mShakeDir = gen_value;
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Slot 2 is fetched as an object of type Transform and cast. The translator does the
        /// lookup, so the type that arrives depends on what Lua passed.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_mCamerTrans(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                ShakeCamera gen_to_be_invoked = (ShakeCamera)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.mCamerTrans = (UnityEngine.Transform)translator.GetObject(L, 2, typeof(UnityEngine.Transform));
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
		
		
		
		
    }
}
