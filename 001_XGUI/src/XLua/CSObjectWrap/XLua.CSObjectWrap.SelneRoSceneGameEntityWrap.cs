/*
 * Exposes SelneRo.Scene.GameEntity to Lua through xLua. __Register fills the per-object metatable
 * with 19 methods, 19 property getters and 4 setters, then fills the class table with a
 * constructor and the static g_total field. Every callback follows the same path. It finds the
 * ObjectTranslator bound to the Lua state, reads the entity from stack index 1 where a colon call
 * places it, and reads the remaining arguments from index 2 onward. It then calls the C# member,
 * pushes any result and returns how many values it pushed. Where a member has overloads, the
 * argument count and Lua types pick one in a fixed order; anything unmatched, and any C#
 * exception, becomes a Lua error.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;

using XLua;
using System.Collections.Generic;


namespace XLua.CSObjectWrap
{
    using System;
	using System.Collections.Generic;
    using UnityEngine;
    
    /// <summary>
    /// Static holder of the Lua callbacks for GameEntity; it keeps no state of its own, and every
    /// call gets its context from the Lua state pointer it is passed.
    /// </summary>
    public class SelneRoSceneGameEntityWrap 
    {
        /// <summary>
        /// Must run against a Lua state before Lua code touches GameEntity, since until then
        /// neither the instance metatable nor the class table holds these names.
        /// </summary>
        public static void __Register(RealStatePtr L)
        {
			// The translator maps between Lua stack slots and C# objects for this particular Lua
			// state, so every callback looks it up again from L rather than caching one.
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(SelneRo.Scene.GameEntity);
			// The last three numbers match the counts of method, getter and setter registrations
			// that follow (19, 19 and 4); when adding or removing a registration, change the
			// matching count with it.
			Utils.BeginObjectRegister(type, L, translator, 0, 19, 19, 4);
			
			// Each string is the exact key Lua uses after the colon, for example
			// entity:CreateCameraPos(); the name must match the callback's target spelling, since
			// Lua looks it up verbatim.
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "CreateCameraPos", _m_CreateCameraPos);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "TweenCameraPos", _m_TweenCameraPos);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "InitByLua", _m_InitByLua);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetSkipAgent", _m_GetSkipAgent);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "CreatBodyCharacterCtrl", _m_CreatBodyCharacterCtrl);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetPartAnimation", _m_GetPartAnimation);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "AnimLoadClean", _m_AnimLoadClean);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "ChangeBodyModel", _m_ChangeBodyModel);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetVisiblely", _m_SetVisiblely);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "SwitchAvatar", _m_SwitchAvatar);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Dead", _m_Dead);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Live", _m_Live);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "LuaReset", _m_LuaReset);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "CSClean", _m_CSClean);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Dispose", _m_Dispose);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "CorrectCollider", _m_CorrectCollider);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetPartCollider", _m_GetPartCollider);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "ResetBodyTrans", _m_ResetBodyTrans);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "UpdateHUDTextBone", _m_UpdateHUDTextBone);
			
			// Getter keys are read as plain fields from Lua (entity.moveAgent, with no call), and
			// each maps to a callback that pushes one value; the keys are spelled exactly as the
			// C# members, including transfrom and HeadBarTransfrom.
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "combineID", _g_get_combineID);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "transfrom", _g_get_transfrom);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "motionAgent", _g_get_motionAgent);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "moveAgent", _g_get_moveAgent);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "aimAgent", _g_get_aimAgent);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "avatarAgent", _g_get_avatarAgent);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "bundAgent", _g_get_bundAgent);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "reflectiveAgent", _g_get_reflectiveAgent);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "deadDissolveAgent", _g_get_deadDissolveAgent);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "ghostEyeAgent", _g_get_ghostEyeAgent);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "stoneAgent", _g_get_stoneAgent);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "constraintAgent", _g_get_constraintAgent);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "triggerAgent", _g_get_triggerAgent);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "effectAgent", _g_get_effectAgent);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "stateName", _g_get_stateName);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "HeadBarTransfrom", _g_get_HeadBarTransfrom);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "invalidAutoJump", _g_get_invalidAutoJump);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "boxRadius", _g_get_boxRadius);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "boxHeight", _g_get_boxHeight);
            
			// Only these four fields have setters, so assigning any other registered field from
			// Lua finds no setter entry and is not written through to the C# object.
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "stateName", _s_set_stateName);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "invalidAutoJump", _s_set_invalidAutoJump);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "boxRadius", _s_set_boxRadius);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "boxHeight", _s_set_boxHeight);
            
            // Closes the instance registration; all five trailing handler slots are passed as null
            // here.
            Utils.EndObjectRegister(type, L, translator, null, null,
                null, null, null);

            // Opens the class-level table, where __CreateInstance serves as the constructor when
            // Lua calls the type itself; the last two counts cover the single static getter and
            // single static setter for g_total.
            Utils.BeginClassRegister(type, L, __CreateInstance, 1, 1, 1);
            // Static members take no self, so their callbacks read the value from index 1 instead
            // of index 2.
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "g_total", _g_get_g_total);
            
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "g_total", _s_set_g_total);
            
			// Finishes the class table; after this, Lua can both construct entities and read or
			// replace g_total through the type.
			Utils.EndClassRegister(type, L, translator);
        }
        
		
		/// <summary>
		/// Constructor callback: Lua calls the class table, so index 1 holds that table and the
		/// real argument starts at index 2.
		/// </summary>
		[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
			
            // The try covers only the matching branch; a call whose arguments match no overload
            // leaves the block normally and reaches the error at the end.
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Accepts exactly one argument that is either nil or a string. For example,
                // GameEntity("a1") gives a top of 2 and matches, while GameEntity() (top 1) or
                // GameEntity(5) (a number type) fall through to the error.
                if(LuaAPI.lua_gettop(L) == 2 && (LuaAPI.lua_isnil(L, 2) || LuaTypes.LUA_TSTRING == LuaAPI.lua_type(L, 2)))
                {
                    // A nil argument passes the type check, so it reaches lua_tostring here and is
                    // handed on to the constructor as it converts.
                    string _contentid = LuaAPI.lua_tostring(L, 2);
                    SelneRo.Scene.GameEntity gen_ret = new SelneRo.Scene.GameEntity(_contentid);
                    // The new entity is pushed as one return value, which is why the method
                    // returns 1.
                    translator.Push(L, gen_ret);
                    return 1;
                }
            }
            catch(System.Exception gen_e) {
                // luaL_error raises a Lua error and does not return normally; the return form only
                // satisfies the C# signature. The message carries the exception's full text,
                // including its stack trace.
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached only when no constructor form matched, such as a wrong argument count or
            // type.
            return LuaAPI.luaL_error(L, "invalid arguments to SelneRo.Scene.GameEntity constructor!");
            
        }
        
		
        
		
        /// <summary>
        /// Takes no arguments beyond self and returns the Transform that CreateCameraPos produces
        /// as a single Lua value.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_CreateCameraPos(RealStatePtr L)
        {
			
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // FastGetCSObj reads the entity from index 1, so Lua must use colon syntax
                // (entity:Method()); a dot call shifts every argument by one slot.
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                {
                    UnityEngine.Transform gen_ret = gen_to_be_invoked.CreateCameraPos(  );
                    translator.Push(L, gen_ret);
                    return 1;
                }
                
            }
            catch(System.Exception gen_e) {
                // Any exception thrown inside CreateCameraPos or during the push is reported to
                // Lua as an error, not as a nil result.
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Picks one of three TweenCameraPos overloads by argument count, testing the longest form
        /// first.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_TweenCameraPos(RealStatePtr L)
        {
			
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
            
            
                
                {
                    // Three slots (self, number, Transform) pick the two-argument overload;
                    // entity:TweenCameraPos(1.5, t) matches here when t is assignable to
                    // Transform.
                    if(LuaAPI.lua_gettop(L) == 3 && LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2) && translator.Assignable<UnityEngine.Transform>(L, 3))
                    {
                        // Lua numbers are doubles and are narrowed to float, so values like 0.1
                        // lose precision on the way in.
                        float endValue = (float)LuaAPI.lua_tonumber(L, 2);
                        UnityEngine.Transform cameraPos = (UnityEngine.Transform)translator.GetObject(L, 3, typeof(UnityEngine.Transform));
                        
                        gen_to_be_invoked.TweenCameraPos( endValue, cameraPos );
                        
                        
                        
                        // Returns 0 because TweenCameraPos produces no value for Lua.
                        return 0;
                    }
                    // Two slots with a numeric second one select the end-value-only overload; a
                    // non-number in that slot fails this test and, since the count is not 1
                    // either, ends in the argument error.
                    if(LuaAPI.lua_gettop(L) == 2 && LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2))
                    {
                        float endValue = (float)LuaAPI.lua_tonumber(L, 2);
                        
                        gen_to_be_invoked.TweenCameraPos( endValue );
                        
                        
                        
                        return 0;
                    }
                    // Only self on the stack: calls the parameterless overload.
                    if(LuaAPI.lua_gettop(L) == 1)
                    {
                        
                        gen_to_be_invoked.TweenCameraPos(  );
                        
                        
                        
                        return 0;
                    }
                    
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached for any count other than 1 to 3, or when the types in a 2 or 3 argument call
            // don't fit.
            return LuaAPI.luaL_error(L, "invalid arguments to SelneRo.Scene.GameEntity.TweenCameraPos!");
        }
        
        /// <summary>
        /// Forwards a name, layer and path to InitByLua without checking count or types; missing or
        /// extra arguments are not rejected.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_InitByLua(RealStatePtr L)
        {
			
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
            
            
                
                {
                    // Arguments are read by fixed position: index 2 is the name, 3 the layer and 4
                    // the path, so callers must pass them in that order.
                    string _name = LuaAPI.lua_tostring(L, 2);
                    // A nil or non-numeric layer is not rejected here; it is converted as
                    // xlua_tointeger converts it.
                    int _layer = LuaAPI.xlua_tointeger(L, 3);
                    string path = LuaAPI.lua_tostring(L, 4);
                    
                    gen_to_be_invoked.InitByLua( _name, _layer, path );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Turns Lua functions into C# delegates for GetSkipAgent's callbacks and returns the
        /// EtAutoJumpAgent it produces.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_GetSkipAgent(RealStatePtr L)
        {
			
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
            
            
                
                {
                    // The two-callback form is tested first; entity:GetSkipAgent(f, g) uses both
                    // delegates, while entity:GetSkipAgent(f) falls to the next branch.
                    if(LuaAPI.lua_gettop(L) == 3 && translator.Assignable<SelneRo.ActionX<string>>(L, 2)&& translator.Assignable<SelneRo.ActionX<int>>(L, 3)) 
                    {
                        // GetDelegate wraps the Lua function at that slot as an ActionX<string>,
                        // so C# can later call back into Lua through it.
                        SelneRo.ActionX<string> _oniSkipAction = translator.GetDelegate<SelneRo.ActionX<string>>(L, 2);
                        SelneRo.ActionX<int> _onSFSkipChange = translator.GetDelegate<SelneRo.ActionX<int>>(L, 3);
                        
                            SelneRo.Scene.EtAutoJumpAgent gen_ret = gen_to_be_invoked.GetSkipAgent( _oniSkipAction, _onSFSkipChange );
                            translator.Push(L, gen_ret);
                        
                        
                        return 1;
                    }
                    // Single-callback overload; any value that is not assignable to
                    // ActionX<string> at index 2 leads to the argument error below.
                    if(LuaAPI.lua_gettop(L) == 2 && translator.Assignable<SelneRo.ActionX<string>>(L, 2)) 
                    {
                        SelneRo.ActionX<string> _oniSkipAction = translator.GetDelegate<SelneRo.ActionX<string>>(L, 2);
                        
                            SelneRo.Scene.EtAutoJumpAgent gen_ret = gen_to_be_invoked.GetSkipAgent( _oniSkipAction );
                            translator.Push(L, gen_ret);
                        
                        
                        return 1;
                    }
                    
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached when neither the one-callback nor the two-callback form matches the stack.
            return LuaAPI.luaL_error(L, "invalid arguments to SelneRo.Scene.GameEntity.GetSkipAgent!");
        }
        
        /// <summary>
        /// No arguments beyond self; pushes the CharacterController returned by
        /// CreatBodyCharacterCtrl.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_CreatBodyCharacterCtrl(RealStatePtr L)
        {
			
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                {
                    UnityEngine.CharacterController gen_ret = gen_to_be_invoked.CreatBodyCharacterCtrl(  );
                    translator.Push(L, gen_ret);
                    return 1;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Returns one part's Animation, chosen by a numeric index that defaults to 1.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_GetPartAnimation(RealStatePtr L)
        {
			
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
            
            
                
                {
                    // A numeric index is required when given; entity:GetPartAnimation("2") fails
                    // the type test even though the string holds a number.
                    if(LuaAPI.lua_gettop(L) == 2 && LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2))
                    {
                        int loadIndex = LuaAPI.xlua_tointeger(L, 2);
                        
                        UnityEngine.Animation gen_ret = gen_to_be_invoked.GetPartAnimation( loadIndex );
                        translator.Push(L, gen_ret);
                        
                        
                        return 1;
                    }
                    // With no index the wrapper passes 1 itself, so entity:GetPartAnimation()
                    // behaves exactly like entity:GetPartAnimation(1).
                    if(LuaAPI.lua_gettop(L) == 1)
                    {
                        
                        UnityEngine.Animation gen_ret = gen_to_be_invoked.GetPartAnimation( 1 );
                        translator.Push(L, gen_ret);
                        
                        
                        return 1;
                    }
                    
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached on a non-number index or on more than one argument.
            return LuaAPI.luaL_error(L, "invalid arguments to SelneRo.Scene.GameEntity.GetPartAnimation!");
        }
        
        /// <summary>
        /// Calls AnimLoadClean with no arguments; values Lua passes after self are ignored.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_AnimLoadClean(RealStatePtr L)
        {
			
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                {
                    gen_to_be_invoked.AnimLoadClean(  );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Calls ChangeBodyModel with no arguments and returns nothing to Lua.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ChangeBodyModel(RealStatePtr L)
        {
			
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                {
                    gen_to_be_invoked.ChangeBodyModel(  );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Passes two flags to SetVisiblely, read with Lua truthiness and no type check.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_SetVisiblely(RealStatePtr L)
        {
			
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                {
                    // lua_toboolean treats only nil and false as false, so 0 or "" count as true,
                    // and an omitted argument counts as false.
                    bool _visiblely = LuaAPI.lua_toboolean(L, 2);
                    // With entity:SetVisiblely(true), the second flag is missing and is read as
                    // false.
                    bool _bap = LuaAPI.lua_toboolean(L, 3);
                    
                    gen_to_be_invoked.SetVisiblely( _visiblely, _bap );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Forwards a single integer index to SwitchAvatar, with no count or type check on the Lua
        /// side.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_SwitchAvatar(RealStatePtr L)
        {
			
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                {
                    // A value that isn't a number is not rejected before the call; it reaches
                    // SwitchAvatar as whatever xlua_tointeger turns it into.
                    System.Int32 _idx = LuaAPI.xlua_tointeger(L, 2);
                    
                    gen_to_be_invoked.SwitchAvatar( _idx );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Calls Dead with no arguments; anything passed after self is ignored.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Dead(RealStatePtr L)
        {
			
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                {
                    gen_to_be_invoked.Dead(  );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Chooses between the flagged and the parameterless Live overloads by the number and type
        /// of arguments.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Live(RealStatePtr L)
        {
			
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
            
            
                
                {
                    // The flag must be a real Lua boolean: entity:Live(true) matches, but
                    // entity:Live(1) or entity:Live(nil) fail here and raise the argument error,
                    // since top is 2.
                    if(LuaAPI.lua_gettop(L) == 2 && LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 2))
                    {
                        bool tryRevive = LuaAPI.lua_toboolean(L, 2);
                        
                        gen_to_be_invoked.Live( tryRevive );
                        
                        
                        
                        return 0;
                    }
                    // Only self: the parameterless overload, whose own default behavior applies.
                    if(LuaAPI.lua_gettop(L) == 1)
                    {
                        
                        gen_to_be_invoked.Live(  );
                        
                        
                        
                        return 0;
                    }
                    
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached on a non-boolean flag or more than one argument.
            return LuaAPI.luaL_error(L, "invalid arguments to SelneRo.Scene.GameEntity.Live!");
        }
        
        /// <summary>
        /// Calls LuaReset on the entity; no arguments are read and nothing is returned.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_LuaReset(RealStatePtr L)
        {
			
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                {
                    gen_to_be_invoked.LuaReset(  );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Calls CSClean on the entity; like the other no-argument methods it returns nothing to
        /// Lua.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_CSClean(RealStatePtr L)
        {
			
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                {
                    gen_to_be_invoked.CSClean(  );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Calls Dispose on the entity; the Lua reference stays valid as a userdata afterwards, so
        /// Lua can still reach the same C# object.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Dispose(RealStatePtr L)
        {
			
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                {
                    gen_to_be_invoked.Dispose(  );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Calls CorrectCollider with an index and an optional rate, and hands its bool result back
        /// to Lua.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_CorrectCollider(RealStatePtr L)
        {
			
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
            
            
                
                {
                    // Both index and rate must be numbers for the two-argument form, for example
                    // entity:CorrectCollider(1, 0.5).
                    if(LuaAPI.lua_gettop(L) == 3 && LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2) && LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3))
                    {
                        int _loadIndex = LuaAPI.xlua_tointeger(L, 2);
                        float _rate = (float)LuaAPI.lua_tonumber(L, 3);
                        
                            bool gen_ret = gen_to_be_invoked.CorrectCollider( _loadIndex, _rate );
                            // The C# bool becomes a native Lua boolean, not a userdata, so it can
                            // be tested directly in an if.
                            LuaAPI.lua_pushboolean(L, gen_ret);
                        
                        
                        
                        return 1;
                    }
                    // Index-only form; the rate is left to CorrectCollider's own overload.
                    if(LuaAPI.lua_gettop(L) == 2 && LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2))
                    {
                        int _loadIndex = LuaAPI.xlua_tointeger(L, 2);
                        
                            bool gen_ret = gen_to_be_invoked.CorrectCollider( _loadIndex );
                            LuaAPI.lua_pushboolean(L, gen_ret);
                        
                        
                        
                        return 1;
                    }
                    
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached on non-numeric arguments or on a count other than 1 or 2 after self.
            return LuaAPI.luaL_error(L, "invalid arguments to SelneRo.Scene.GameEntity.CorrectCollider!");
        }
        
        /// <summary>
        /// Returns one part's Collider for an index, falling back to index 1 when none is given.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_GetPartCollider(RealStatePtr L)
        {
			
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
            
            
                
                {
                    // The index slot must hold a number; any other type with two slots on the
                    // stack leads to the argument error.
                    if(LuaAPI.lua_gettop(L) == 2 && LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2))
                    {
                        int loadIndex = LuaAPI.xlua_tointeger(L, 2);
                        
                            UnityEngine.Collider gen_ret = gen_to_be_invoked.GetPartCollider( loadIndex );
                            translator.Push(L, gen_ret);
                        
                        
                        
                        return 1;
                    }
                    if(LuaAPI.lua_gettop(L) == 1)
                    {
                        
                            // Like GetPartAnimation, the missing index is filled in here as the
                            // literal 1, not taken from a C# default.
                            UnityEngine.Collider gen_ret = gen_to_be_invoked.GetPartCollider( 1 );
                            translator.Push(L, gen_ret);
                        
                        
                        
                        return 1;
                    }
                    
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached on a non-numeric index or more than one argument.
            return LuaAPI.luaL_error(L, "invalid arguments to SelneRo.Scene.GameEntity.GetPartCollider!");
        }
        
        /// <summary>
        /// Calls ResetBodyTrans with no arguments and returns nothing.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ResetBodyTrans(RealStatePtr L)
        {
			
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                {
                    gen_to_be_invoked.ResetBodyTrans(  );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Forwards an index and a path to UpdateHUDTextBone by position, without checking count or
        /// types.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_UpdateHUDTextBone(RealStatePtr L)
        {
			
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                {
                    int _index = LuaAPI.xlua_tointeger(L, 2);
                    // A nil or missing path is not rejected here; it reaches UpdateHUDTextBone as
                    // lua_tostring converts it.
                    string _path = LuaAPI.lua_tostring(L, 3);
                    
                    gen_to_be_invoked.UpdateHUDTextBone( _index, _path );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        /// <summary>
        /// Static setter: the new value sits at index 1 because there is no self.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_g_total(RealStatePtr L)
        {
		    try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Replaces the whole static g_total dictionary that every GameEntity shares,
                // instead of editing entries; the value is converted to Dictionary<GameEntity,
                // bool> by the translator before assignment.
                SelneRo.Scene.GameEntity.g_total = (System.Collections.Generic.Dictionary<SelneRo.Scene.GameEntity, bool>)translator.GetObject(L, 1, typeof(System.Collections.Generic.Dictionary<SelneRo.Scene.GameEntity, bool>));
            
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Setters push nothing, so they return 0 on success.
            return 0;
        }
        
        /// <summary>
        /// Read-only from Lua, since combineID has no setter registered.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_combineID(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                // Pushed as a native Lua string, not as a C# object reference.
                LuaAPI.lua_pushstring(L, gen_to_be_invoked.combineID);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_transfrom(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                // Pushes the entity's transfrom member through the translator, so Lua receives a
                // reference to the C# object.
                translator.Push(L, gen_to_be_invoked.transfrom);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_motionAgent(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                // Each agent getter reads the field on every access, so Lua sees the entity's
                // current agent whenever it reads the field.
                translator.Push(L, gen_to_be_invoked.motionAgent);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_moveAgent(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                // Returns moveAgent; Lua may call methods on it only if that type's own wrapper or
                // reflection binding exposes them.
                translator.Push(L, gen_to_be_invoked.moveAgent);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_aimAgent(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                // Pushes the aimAgent reference through the translator.
                translator.Push(L, gen_to_be_invoked.aimAgent);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_avatarAgent(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                // Pushes the avatarAgent reference through the translator.
                translator.Push(L, gen_to_be_invoked.avatarAgent);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_bundAgent(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                // Pushes bundAgent, spelled as the C# member is.
                translator.Push(L, gen_to_be_invoked.bundAgent);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_reflectiveAgent(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                // Pushes the reflectiveAgent reference through the translator.
                translator.Push(L, gen_to_be_invoked.reflectiveAgent);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_deadDissolveAgent(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                // Pushes the deadDissolveAgent reference through the translator.
                translator.Push(L, gen_to_be_invoked.deadDissolveAgent);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_ghostEyeAgent(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                // Pushes the ghostEyeAgent reference through the translator.
                translator.Push(L, gen_to_be_invoked.ghostEyeAgent);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_stoneAgent(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                // Pushes the stoneAgent reference through the translator.
                translator.Push(L, gen_to_be_invoked.stoneAgent);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_constraintAgent(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                // Pushes the constraintAgent reference through the translator.
                translator.Push(L, gen_to_be_invoked.constraintAgent);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_triggerAgent(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                // Pushes the triggerAgent reference through the translator.
                translator.Push(L, gen_to_be_invoked.triggerAgent);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_effectAgent(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                // Pushes the effectAgent reference through the translator.
                translator.Push(L, gen_to_be_invoked.effectAgent);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_stateName(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                // Readable and writable from Lua; the matching setter is _s_set_stateName.
                LuaAPI.lua_pushstring(L, gen_to_be_invoked.stateName);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_HeadBarTransfrom(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                // Read-only from Lua; it pushes HeadBarTransfrom as a C# object reference.
                translator.Push(L, gen_to_be_invoked.HeadBarTransfrom);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Static getter: no self is read, and the shared dictionary is pushed as a C# object, not
        /// as a Lua table.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_g_total(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                translator.Push(L, SelneRo.Scene.GameEntity.g_total);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_invalidAutoJump(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                // Pushed as a native Lua boolean; the matching setter is _s_set_invalidAutoJump.
                LuaAPI.lua_pushboolean(L, gen_to_be_invoked.invalidAutoJump);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_boxRadius(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                // The float widens to a Lua number, so a value written as 0.1 through the setter
                // reads back as roughly 0.100000001.
                LuaAPI.lua_pushnumber(L, gen_to_be_invoked.boxRadius);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_boxHeight(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                // Same float-to-number path as boxRadius.
                LuaAPI.lua_pushnumber(L, gen_to_be_invoked.boxHeight);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        
        /// <summary>
        /// Instance setters receive self at index 1 and the new value at index 2, as in
        /// entity.stateName = "run".
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_stateName(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                // Lua assigns whatever lua_tostring yields without a type check; a number becomes
                // its string form.
                gen_to_be_invoked.stateName = LuaAPI.lua_tostring(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_invalidAutoJump(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                // Truthiness rules apply: entity.invalidAutoJump = 0 stores true, and only nil or
                // false store false.
                gen_to_be_invoked.invalidAutoJump = LuaAPI.lua_toboolean(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_boxRadius(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                // A non-numeric value is not rejected; lua_tonumber converts it (to 0 when it
                // cannot), and the double is narrowed to float.
                gen_to_be_invoked.boxRadius = (float)LuaAPI.lua_tonumber(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_boxHeight(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                SelneRo.Scene.GameEntity gen_to_be_invoked = (SelneRo.Scene.GameEntity)translator.FastGetCSObj(L, 1);
                // Same conversion as boxRadius: the Lua number is narrowed to float before it is
                // stored.
                gen_to_be_invoked.boxHeight = (float)LuaAPI.lua_tonumber(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
		
		
		
		
    }
}
