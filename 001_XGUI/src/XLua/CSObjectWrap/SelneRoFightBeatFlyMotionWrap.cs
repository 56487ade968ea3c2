/*
 * Exposes SelneRo.Fight.BeatFlyMotion to Lua through xLua. __Register installs six method
 * callbacks plus getter and setter callbacks for six fields on the object side, and a constructor
 * on the class side. Each callback looks up the ObjectTranslator for the Lua state, fetches the C#
 * instance, converts stack values to C# types, calls the real member and returns how many values
 * it pushed. Optional trailing parameters are handled by branching on the Lua argument count and
 * filling in fixed defaults for the missing ones. A C# exception is turned into a Lua error that
 * carries the exception text, so Lua code can catch it with pcall.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

using System;
using XLua;
namespace XLua.CSObjectWrap
{
    /// <summary>
    /// Lua binding for SelneRo.Fight.BeatFlyMotion. Every instance callback reads the target object
    /// from stack slot 1, so the argument counts tested below always include that self slot.
    /// </summary>
    public class SelneRoFightBeatFlyMotionWrap 
    {
        /// <summary>
        /// Registration runs in two phases. Object members are registered between
        /// BeginObjectRegister and EndObjectRegister, and class members between BeginClassRegister
        /// and EndClassRegister. Each RegisterFunc call has to fall inside the phase that matches
        /// its target table.
        /// </summary>
        public static void __Register(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            System.Type type = typeof(SelneRo.Fight.BeatFlyMotion);
			// The last four numbers are the meta, method, getter and setter counts. They match the
			// zero meta entries and the six RegisterFunc calls of each kind below, so change them
			// together when adding or removing a binding.
			Utils.BeginObjectRegister(type, L, translator, 0, 6, 6, 6);
			
			// The quoted strings are the names Lua scripts use with colon syntax, for example
			// motion:BeatFly(...). The callback is what actually runs.
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "BeatFly", _m_BeatFly);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "FallNow", _m_FallNow);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetHitTime", _m_SetHitTime);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Update", _m_Update);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Stop", _m_Stop);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetData", _m_SetData);
			
			
			// Each field gets a getter here and a setter further down under the same name. Reading
			// or assigning motion.mStayTime in Lua is therefore routed to _g_get_mStayTime or
			// _s_set_mStayTime.
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "mStayTime", _g_get_mStayTime);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "mHitTime", _g_get_mHitTime);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "mMaxHeight", _g_get_mMaxHeight);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "mCurrentHeight", _g_get_mCurrentHeight);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "isHit", _g_get_isHit);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "isDown", _g_get_isDown);
            
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "mStayTime", _s_set_mStayTime);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "mHitTime", _s_set_mHitTime);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "mMaxHeight", _s_set_mMaxHeight);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "mCurrentHeight", _s_set_mCurrentHeight);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "isHit", _s_set_isHit);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "isDown", _s_set_isDown);
            
			
			Utils.EndObjectRegister(type, L, translator, null, null,
			    null, null, null);

			// Passing __CreateInstance as the creator makes the class table callable as a
			// constructor. The two trailing zeros mean no static getters or setters follow, and
			// nothing is registered before EndClassRegister.
			Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
			
			
            Utils.EndClassRegister(type, L, translator);
        }
        
		/// <summary>
		/// Constructor callback. The class table occupies slot 1, so a call with one Transform
		/// gives a stack top of exactly 2. Any other count, or a value in slot 2 that is not
		/// assignable to Transform, falls through to the invalid-arguments error. On success the
		/// new instance is pushed and 1 is returned.
		/// </summary>
		[MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                if(LuaAPI.lua_gettop(L) == 2 && translator.Assignable<UnityEngine.Transform>(L, 2))
                {
                    UnityEngine.Transform _relatedTrans = (UnityEngine.Transform)translator.GetObject(L, 2, typeof(UnityEngine.Transform));
                    
                    var gen_ret = new SelneRo.Fight.BeatFlyMotion(_relatedTrans);
                    translator.Push(L, gen_ret);
                    return 1;
                }
                
            }
            catch(System.Exception gen_e) {
                // luaL_error raises the error inside Lua. The returned int only satisfies the
                // callback signature, and the exception text, including its stack trace, becomes
                // the Lua error message.
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached only when the argument check above fails without an exception.
            return LuaAPI.luaL_error(L, "invalid arguments to SelneRo.Fight.BeatFlyMotion constructor!");
            
        }
        
        
        /// <summary>
        /// BeatFly dispatch, tried from the longest form (self plus seven numbers, top 8) down to
        /// self alone (top 1). Each shorter form supplies defaults for the dropped trailing
        /// parameters: animationTime 4, dir 1, upForce 0, stay 15, minDis 5, maxDis -5, height 5.
        /// For example, motion:BeatFly(3, 10) gives top 3 and calls BeatFly(3, 10, 5, 15, 0, 1, 4).
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_BeatFly(RealStatePtr L)
        {
		    try {
            
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
			    // FastGetCSObj is cast without a type check. A wrong self value throws
			    // InvalidCastException, and a missing one leads to a null call. Either way the
			    // catch block turns it into a Lua error.
			    SelneRo.Fight.BeatFlyMotion gen_to_be_invoked = (SelneRo.Fight.BeatFlyMotion)translator.FastGetCSObj(L, 1);
            
            
            
            
            // The count includes the self slot. It selects exactly one branch below, and a count
            // above 8 or below 1 matches none.
            int gen_param_count = LuaAPI.lua_gettop(L);
            
            // Every checked slot must have Lua type number. A numeric string such as "3" fails
            // this test and leads to the invalid-arguments error rather than being converted.
            if(gen_param_count == 8&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 6)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 7)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 8)))
            {
                float _height = (float)LuaAPI.lua_tonumber(L, 2);
                float _maxDis = (float)LuaAPI.lua_tonumber(L, 3);
                float _minDis = (float)LuaAPI.lua_tonumber(L, 4);
                float _stay = (float)LuaAPI.lua_tonumber(L, 5);
                float _upForce = (float)LuaAPI.lua_tonumber(L, 6);
                // dir is the one integer parameter. It is read with xlua_tointeger, while the
                // other values are read as doubles and narrowed to float.
                int _dir = LuaAPI.xlua_tointeger(L, 7);
                float _animationTime = (float)LuaAPI.lua_tonumber(L, 8);
                
                gen_to_be_invoked.BeatFly( _height, _maxDis, _minDis, _stay, _upForce, _dir, _animationTime );
                
                
                
                return 0;
            }
            if(gen_param_count == 7&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 6)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 7)))
            {
                float _height = (float)LuaAPI.lua_tonumber(L, 2);
                float _maxDis = (float)LuaAPI.lua_tonumber(L, 3);
                float _minDis = (float)LuaAPI.lua_tonumber(L, 4);
                float _stay = (float)LuaAPI.lua_tonumber(L, 5);
                float _upForce = (float)LuaAPI.lua_tonumber(L, 6);
                int _dir = LuaAPI.xlua_tointeger(L, 7);
                
                // With six user arguments only animationTime is missing, so the default 4 is used.
                gen_to_be_invoked.BeatFly( _height, _maxDis, _minDis, _stay, _upForce, _dir, 4f );
                
                
                
                return 0;
            }
            if(gen_param_count == 6&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 6)))
            {
                float _height = (float)LuaAPI.lua_tonumber(L, 2);
                float _maxDis = (float)LuaAPI.lua_tonumber(L, 3);
                float _minDis = (float)LuaAPI.lua_tonumber(L, 4);
                float _stay = (float)LuaAPI.lua_tonumber(L, 5);
                float _upForce = (float)LuaAPI.lua_tonumber(L, 6);
                
                // dir defaults to 1 and animationTime to 4.
                gen_to_be_invoked.BeatFly( _height, _maxDis, _minDis, _stay, _upForce, 1, 4f );
                
                
                
                return 0;
            }
            if(gen_param_count == 5&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)))
            {
                float _height = (float)LuaAPI.lua_tonumber(L, 2);
                float _maxDis = (float)LuaAPI.lua_tonumber(L, 3);
                float _minDis = (float)LuaAPI.lua_tonumber(L, 4);
                float _stay = (float)LuaAPI.lua_tonumber(L, 5);
                
                // upForce defaults to 0, along with the later defaults dir 1 and animationTime 4.
                gen_to_be_invoked.BeatFly( _height, _maxDis, _minDis, _stay, 0f, 1, 4f );
                
                
                
                return 0;
            }
            if(gen_param_count == 4&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)))
            {
                float _height = (float)LuaAPI.lua_tonumber(L, 2);
                float _maxDis = (float)LuaAPI.lua_tonumber(L, 3);
                float _minDis = (float)LuaAPI.lua_tonumber(L, 4);
                
                // stay defaults to 15 in addition to the defaults already listed.
                gen_to_be_invoked.BeatFly( _height, _maxDis, _minDis, 15f, 0f, 1, 4f );
                
                
                
                return 0;
            }
            if(gen_param_count == 3&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)))
            {
                float _height = (float)LuaAPI.lua_tonumber(L, 2);
                float _maxDis = (float)LuaAPI.lua_tonumber(L, 3);
                
                // minDis defaults to 5. The default maxDis used further down is negative, -5, so
                // the two defaults are not mirror images by sign of the same field.
                gen_to_be_invoked.BeatFly( _height, _maxDis, 5f, 15f, 0f, 1, 4f );
                
                
                
                return 0;
            }
            if(gen_param_count == 2&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)))
            {
                float _height = (float)LuaAPI.lua_tonumber(L, 2);
                
                // Only height is given. Every other parameter takes its default, including maxDis
                // -5.
                gen_to_be_invoked.BeatFly( _height, -5f, 5f, 15f, 0f, 1, 4f );
                
                
                
                return 0;
            }
            // Self only, with no type checks needed. The call is BeatFly(5, -5, 5, 15, 0, 1, 4).
            if(gen_param_count == 1)
            {
                
                gen_to_be_invoked.BeatFly( 5f, -5f, 5f, 15f, 0f, 1, 4f );
                
                
                
                return 0;
            }
            
        } catch(System.Exception gen_e) {
            return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
        }
        // Reached when the argument count is outside 1 to 8, or when any checked slot is not a
        // number.
        return LuaAPI.luaL_error(L, "invalid arguments to SelneRo.Fight.BeatFlyMotion.BeatFly!");
        }
        
        /// <summary>
        /// FallNow takes no parameters and the stack is not checked. Extra Lua arguments are
        /// ignored, and the call always returns 0 values.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_FallNow(RealStatePtr L)
        {
		    try {
            
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
			    SelneRo.Fight.BeatFlyMotion gen_to_be_invoked = (SelneRo.Fight.BeatFlyMotion)translator.FastGetCSObj(L, 1);
            
            
            gen_to_be_invoked.FallNow(  );
            
            
            
            return 0;
        } catch(System.Exception gen_e) {
            return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
        }
        }
        
        /// <summary>
        /// SetHitTime has one optional float. motion:SetHitTime() gives top 1 and uses the default
        /// 1. motion:SetHitTime(0.5) gives top 2 and passes 0.5.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_SetHitTime(RealStatePtr L)
        {
		    try {
            
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
			    SelneRo.Fight.BeatFlyMotion gen_to_be_invoked = (SelneRo.Fight.BeatFlyMotion)translator.FastGetCSObj(L, 1);
            
            
            
            
            int gen_param_count = LuaAPI.lua_gettop(L);
            
            // A non-number in slot 2, or any count other than 1 or 2, falls through to the
            // invalid-arguments error.
            if(gen_param_count == 2&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)))
            {
                float _stayTime = (float)LuaAPI.lua_tonumber(L, 2);
                
                gen_to_be_invoked.SetHitTime( _stayTime );
                
                
                
                return 0;
            }
            if(gen_param_count == 1)
            {
                
                gen_to_be_invoked.SetHitTime( 1f );
                
                
                
                return 0;
            }
            
        } catch(System.Exception gen_e) {
            return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
        }
        return LuaAPI.luaL_error(L, "invalid arguments to SelneRo.Fight.BeatFlyMotion.SetHitTime!");
        }
        
        /// <summary>
        /// Update has no count or type dispatch. Both values are read with lua_tonumber, which
        /// yields 0 for a missing or non-numeric slot and converts numeric strings.
        /// motion:Update(0.016) therefore calls Update(0.016, 0).
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_Update(RealStatePtr L)
        {
		    try {
            
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
			    SelneRo.Fight.BeatFlyMotion gen_to_be_invoked = (SelneRo.Fight.BeatFlyMotion)translator.FastGetCSObj(L, 1);
            
            
            {
                // dt sits in slot 2 and gScale in slot 3, after self.
                float _dt = (float)LuaAPI.lua_tonumber(L, 2);
                float _gScale = (float)LuaAPI.lua_tonumber(L, 3);
                
                gen_to_be_invoked.Update( _dt, _gScale );
                
                
                
                return 0;
            }
            
        } catch(System.Exception gen_e) {
            return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
        }
        }
        
        /// <summary>
        /// Stop, like FallNow, ignores extra arguments and returns no values.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_Stop(RealStatePtr L)
        {
		    try {
            
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
			    SelneRo.Fight.BeatFlyMotion gen_to_be_invoked = (SelneRo.Fight.BeatFlyMotion)translator.FastGetCSObj(L, 1);
            
            
            gen_to_be_invoked.Stop(  );
            
            
            
            return 0;
        } catch(System.Exception gen_e) {
            return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
        }
        }
        
        /// <summary>
        /// SetData requires a CfgBlowyInfo and the onStart callback. onComlete, onFall and onStop
        /// are optional and passed as null when omitted. For example, motion:SetData(cfg, f1, f2)
        /// gives top 4 and calls SetData(cfg, f1, f2, null, null). A call with only cfg has top 2,
        /// matches no branch and raises the invalid-arguments error.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_SetData(RealStatePtr L)
        {
		    try {
            
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
			    SelneRo.Fight.BeatFlyMotion gen_to_be_invoked = (SelneRo.Fight.BeatFlyMotion)translator.FastGetCSObj(L, 1);
            
            
            
            
            int gen_param_count = LuaAPI.lua_gettop(L);
            
            // Branches are tried from the longest form down. Each slot is checked with Assignable
            // for its exact parameter type, so a value of the wrong type in any position rejects
            // that form.
            if(gen_param_count == 6&& translator.Assignable<SelneRo.Fight.CfgBlowyInfo>(L, 2)&& translator.Assignable<SelneRo.ActionX>(L, 3)&& translator.Assignable<SelneRo.ActionX>(L, 4)&& translator.Assignable<SelneRo.ActionX>(L, 5)&& translator.Assignable<SelneRo.ActionX>(L, 6))
            {
                SelneRo.Fight.CfgBlowyInfo _cfgInfo = (SelneRo.Fight.CfgBlowyInfo)translator.GetObject(L, 2, typeof(SelneRo.Fight.CfgBlowyInfo));
                // GetDelegate turns the Lua value in the slot into an ActionX delegate, so a Lua
                // function can be passed as a callback.
                SelneRo.ActionX onStart = (SelneRo.ActionX)translator.GetDelegate<SelneRo.ActionX>(L, 3);
                SelneRo.ActionX onComlete = (SelneRo.ActionX)translator.GetDelegate<SelneRo.ActionX>(L, 4);
                SelneRo.ActionX onFall = (SelneRo.ActionX)translator.GetDelegate<SelneRo.ActionX>(L, 5);
                SelneRo.ActionX onStop = (SelneRo.ActionX)translator.GetDelegate<SelneRo.ActionX>(L, 6);
                
                gen_to_be_invoked.SetData( _cfgInfo, onStart, onComlete, onFall, onStop );
                
                
                
                return 0;
            }
            if(gen_param_count == 5&& translator.Assignable<SelneRo.Fight.CfgBlowyInfo>(L, 2)&& translator.Assignable<SelneRo.ActionX>(L, 3)&& translator.Assignable<SelneRo.ActionX>(L, 4)&& translator.Assignable<SelneRo.ActionX>(L, 5))
            {
                SelneRo.Fight.CfgBlowyInfo _cfgInfo = (SelneRo.Fight.CfgBlowyInfo)translator.GetObject(L, 2, typeof(SelneRo.Fight.CfgBlowyInfo));
                SelneRo.ActionX onStart = (SelneRo.ActionX)translator.GetDelegate<SelneRo.ActionX>(L, 3);
                SelneRo.ActionX onComlete = (SelneRo.ActionX)translator.GetDelegate<SelneRo.ActionX>(L, 4);
                SelneRo.ActionX onFall = (SelneRo.ActionX)translator.GetDelegate<SelneRo.ActionX>(L, 5);
                
                // onStop is dropped here and passed as null.
                gen_to_be_invoked.SetData( _cfgInfo, onStart, onComlete, onFall, null );
                
                
                
                return 0;
            }
            if(gen_param_count == 4&& translator.Assignable<SelneRo.Fight.CfgBlowyInfo>(L, 2)&& translator.Assignable<SelneRo.ActionX>(L, 3)&& translator.Assignable<SelneRo.ActionX>(L, 4))
            {
                SelneRo.Fight.CfgBlowyInfo _cfgInfo = (SelneRo.Fight.CfgBlowyInfo)translator.GetObject(L, 2, typeof(SelneRo.Fight.CfgBlowyInfo));
                SelneRo.ActionX onStart = (SelneRo.ActionX)translator.GetDelegate<SelneRo.ActionX>(L, 3);
                SelneRo.ActionX onComlete = (SelneRo.ActionX)translator.GetDelegate<SelneRo.ActionX>(L, 4);
                
                // onFall and onStop are both passed as null.
                gen_to_be_invoked.SetData( _cfgInfo, onStart, onComlete, null, null );
                
                
                
                return 0;
            }
            if(gen_param_count == 3&& translator.Assignable<SelneRo.Fight.CfgBlowyInfo>(L, 2)&& translator.Assignable<SelneRo.ActionX>(L, 3))
            {
                SelneRo.Fight.CfgBlowyInfo _cfgInfo = (SelneRo.Fight.CfgBlowyInfo)translator.GetObject(L, 2, typeof(SelneRo.Fight.CfgBlowyInfo));
                SelneRo.ActionX onStart = (SelneRo.ActionX)translator.GetDelegate<SelneRo.ActionX>(L, 3);
                
                // Only onStart is bound. The three remaining callbacks are null.
                gen_to_be_invoked.SetData( _cfgInfo, onStart, null, null, null );
                
                
                
                return 0;
            }
            
        } catch(System.Exception gen_e) {
            return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
        }
        return LuaAPI.luaL_error(L, "invalid arguments to SelneRo.Fight.BeatFlyMotion.SetData!");
        }
        
        
        /// <summary>
        /// Field getter. It pushes the float as a Lua number and reports one result. The return 1
        /// sits after the try block because the catch path already returns through luaL_error.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_mStayTime(RealStatePtr L)
        {
		    try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    SelneRo.Fight.BeatFlyMotion gen_to_be_invoked = (SelneRo.Fight.BeatFlyMotion)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushnumber(L, gen_to_be_invoked.mStayTime);
            
        } catch(System.Exception gen_e) {
            return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
        }
        return 1;
        }
        
        /// <summary>
        /// It pushes mHitTime the same way: a float read from the instance becomes a Lua number.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_mHitTime(RealStatePtr L)
        {
		    try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    SelneRo.Fight.BeatFlyMotion gen_to_be_invoked = (SelneRo.Fight.BeatFlyMotion)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushnumber(L, gen_to_be_invoked.mHitTime);
            
        } catch(System.Exception gen_e) {
            return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
        }
        return 1;
        }
        
        /// <summary>
        /// It pushes mMaxHeight as a Lua number and returns one value.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_mMaxHeight(RealStatePtr L)
        {
		    try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    SelneRo.Fight.BeatFlyMotion gen_to_be_invoked = (SelneRo.Fight.BeatFlyMotion)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushnumber(L, gen_to_be_invoked.mMaxHeight);
            
        } catch(System.Exception gen_e) {
            return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
        }
        return 1;
        }
        
        /// <summary>
        /// It pushes mCurrentHeight as a Lua number and returns one value.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_mCurrentHeight(RealStatePtr L)
        {
		    try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    SelneRo.Fight.BeatFlyMotion gen_to_be_invoked = (SelneRo.Fight.BeatFlyMotion)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushnumber(L, gen_to_be_invoked.mCurrentHeight);
            
        } catch(System.Exception gen_e) {
            return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
        }
        return 1;
        }
        
        /// <summary>
        /// Boolean field getter. lua_pushboolean gives Lua a real true or false, not a number.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_isHit(RealStatePtr L)
        {
		    try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    SelneRo.Fight.BeatFlyMotion gen_to_be_invoked = (SelneRo.Fight.BeatFlyMotion)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushboolean(L, gen_to_be_invoked.isHit);
            
        } catch(System.Exception gen_e) {
            return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
        }
        return 1;
        }
        
        /// <summary>
        /// It pushes isDown as a Lua boolean and returns one value.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_isDown(RealStatePtr L)
        {
		    try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    SelneRo.Fight.BeatFlyMotion gen_to_be_invoked = (SelneRo.Fight.BeatFlyMotion)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushboolean(L, gen_to_be_invoked.isDown);
            
        } catch(System.Exception gen_e) {
            return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
        }
        return 1;
        }
        
        
        /// <summary>
        /// Field setter. The assigned value arrives in slot 2 and is not type-checked. lua_tonumber
        /// gives 0 for a non-numeric value, so motion.mStayTime = "x" stores 0. Nothing is pushed,
        /// so the callback returns 0.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_mStayTime(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    SelneRo.Fight.BeatFlyMotion gen_to_be_invoked = (SelneRo.Fight.BeatFlyMotion)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.mStayTime = (float)LuaAPI.lua_tonumber(L, 2);
            
        } catch(System.Exception gen_e) {
            return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
        }
        return 0;
        }
        
        /// <summary>
        /// It sets mHitTime from slot 2, with the same untyped number conversion.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_mHitTime(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    SelneRo.Fight.BeatFlyMotion gen_to_be_invoked = (SelneRo.Fight.BeatFlyMotion)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.mHitTime = (float)LuaAPI.lua_tonumber(L, 2);
            
        } catch(System.Exception gen_e) {
            return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
        }
        return 0;
        }
        
        /// <summary>
        /// It sets mMaxHeight from slot 2, with the same untyped number conversion.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_mMaxHeight(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    SelneRo.Fight.BeatFlyMotion gen_to_be_invoked = (SelneRo.Fight.BeatFlyMotion)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.mMaxHeight = (float)LuaAPI.lua_tonumber(L, 2);
            
        } catch(System.Exception gen_e) {
            return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
        }
        return 0;
        }
        
        /// <summary>
        /// It sets mCurrentHeight from slot 2. A missing or non-numeric value stores 0.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_mCurrentHeight(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    SelneRo.Fight.BeatFlyMotion gen_to_be_invoked = (SelneRo.Fight.BeatFlyMotion)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.mCurrentHeight = (float)LuaAPI.lua_tonumber(L, 2);
            
        } catch(System.Exception gen_e) {
            return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
        }
        return 0;
        }
        
        /// <summary>
        /// Boolean setter using Lua truthiness. Only nil and false store false, so motion.isHit = 0
        /// stores true.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_isHit(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    SelneRo.Fight.BeatFlyMotion gen_to_be_invoked = (SelneRo.Fight.BeatFlyMotion)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.isHit = LuaAPI.lua_toboolean(L, 2);
            
        } catch(System.Exception gen_e) {
            return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
        }
        return 0;
        }
        
        /// <summary>
        /// It sets isDown with the same truthiness rule: any value other than nil or false becomes
        /// true.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_isDown(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    SelneRo.Fight.BeatFlyMotion gen_to_be_invoked = (SelneRo.Fight.BeatFlyMotion)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.isDown = LuaAPI.lua_toboolean(L, 2);
            
        } catch(System.Exception gen_e) {
            return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
        }
        return 0;
        }
        
		
		
		
		
    }
}
