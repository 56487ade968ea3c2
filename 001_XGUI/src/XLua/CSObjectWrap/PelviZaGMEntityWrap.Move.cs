/*
 * Exposes the movement, following, jumping and position-sync methods of PelviZa.GMEntity to Lua
 * scripts through xLua's stack-based calling convention. Each static callback looks up the
 * ObjectTranslator for the calling Lua state and reads the target entity from stack slot 1. It
 * converts the remaining slots to C# values, forwards them to the entity method of the same name,
 * and returns 0 because it pushes no values back. Some callbacks stand for C# overloads or default
 * parameters: they count the stack with lua_gettop, check slot types, fill in constant defaults
 * for omitted trailing arguments, and raise an "invalid arguments" Lua error when no shape
 * matches. Any C# exception becomes a Lua error that carries the exception text.
 */
using System;
using XLua;
using LuaAPI = XLua.LuaDLL.Lua;

namespace XLua.CSObjectWrap
{
    public partial class PelviZaGMEntityWrap
    {
        /// <summary>
        /// Forwards three Lua numbers as x, y and z to Move_Find3D. The MonoPInvokeCallback
        /// attribute lets native Lua code call this static method on AOT-compiled platforms, and
        /// every callback here carries it.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_Move_Find3D(System.IntPtr L)
        {
            try
            {
                
    			// The translator belongs to the Lua state L, so it is looked up on every call
    			// instead of being cached; it maps stack slots to C# objects.
    			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
    			// Slot 1 is the self argument that Lua colon syntax supplies, as in
    			// entity:Move_Find3D(x, y, z). A failure here throws, and the catch below reports
    			// it.
    			PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
    			
                
                {
                    // This conversion is unchecked. Under the Lua C API, lua_tonumber returns 0
                    // for a value that is neither a number nor a numeric string, so a missing
                    // argument becomes 0 instead of an error. The double is narrowed to float, so
                    // 0.1 arrives as about 0.100000001.
                    float @x = (float)LuaAPI.lua_tonumber(L, 2);
                    float @y = (float)LuaAPI.lua_tonumber(L, 3);
                    float @z = (float)LuaAPI.lua_tonumber(L, 4);
                    
                    gen_to_be_invoked.Move_Find3D( @x, @y, @z );
                    
                    
                    
                    // Returning zero tells Lua that no results were pushed.
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                // luaL_error raises a Lua error in the calling script, so the exception shows up
                // as a script error instead of unwinding through native code. The message is "c#
                // exception:" followed by the exception's ToString text.
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Reports a state transition to the entity, reading the old and new states as integers
        /// from slots 2 and 3 without a type check.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_State_OnChange(System.IntPtr L)
        {
            try
            {
                
    			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
    			PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
    			
                
                {
                    // The slot order is old state, then new state; nothing checks this order, so
                    // callers must keep it.
                    int old_state = LuaAPI.xlua_tointeger(L, 2);
                    int new_state = LuaAPI.xlua_tointeger(L, 3);
                    
                    gen_to_be_invoked.State_OnChange( old_state, new_state );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Calls Estate_Release on the entity; any slots after slot 1 are ignored.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_Estate_Release(System.IntPtr L)
        {
            try
            {
                
    			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
    			PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
    			
                
                {
                    
                    gen_to_be_invoked.Estate_Release(  );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Dispatches MoveFollow_SetTarget by argument count, in place of C# optional parameters.
        /// Callers may pass 2 to 5 numbers after self; omitted trailing values get 1.5 for
        /// keepDist, 5 for maxDist and 18 for changeDistSpeed.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_MoveFollow_SetTarget(System.IntPtr L)
        {
            try {
    		    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
            
            
            
                // The count includes self in slot 1, so a call with two explicit arguments gives
                // 3.
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                // All five arguments are present. Every slot must be a Lua number, so a string
                // such as "2" fails this test even though lua_tonumber could convert it, and the
                // call falls through to the invalid-arguments error.
                if(gen_param_count == 6 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 6)))
                {
                    int @s_id = LuaAPI.xlua_tointeger(L, 2);
                    float @enterDist = (float)LuaAPI.lua_tonumber(L, 3);
                    float @keepDist = (float)LuaAPI.lua_tonumber(L, 4);
                    float @maxDist = (float)LuaAPI.lua_tonumber(L, 5);
                    float @changeDistSpeed = (float)LuaAPI.lua_tonumber(L, 6);
                    
                    gen_to_be_invoked.MoveFollow_SetTarget( @s_id, @enterDist, @keepDist, @maxDist, @changeDistSpeed );
                    
                    
                    
                    return 0;
                }
                // Four arguments: changeDistSpeed defaults to 18.
                if(gen_param_count == 5 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)))
                {
                    int @s_id = LuaAPI.xlua_tointeger(L, 2);
                    float @enterDist = (float)LuaAPI.lua_tonumber(L, 3);
                    float @keepDist = (float)LuaAPI.lua_tonumber(L, 4);
                    float @maxDist = (float)LuaAPI.lua_tonumber(L, 5);
                    
                    // The 18f literal is repeated in each shorter branch, so changing this default
                    // means editing every branch that uses it.
                    gen_to_be_invoked.MoveFollow_SetTarget( @s_id, @enterDist, @keepDist, @maxDist, 18f );
                    
                    
                    
                    return 0;
                }
                // Three arguments: maxDist defaults to 5 and changeDistSpeed to 18.
                if(gen_param_count == 4 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)))
                {
                    int @s_id = LuaAPI.xlua_tointeger(L, 2);
                    float @enterDist = (float)LuaAPI.lua_tonumber(L, 3);
                    float @keepDist = (float)LuaAPI.lua_tonumber(L, 4);
                    
                    gen_to_be_invoked.MoveFollow_SetTarget( @s_id, @enterDist, @keepDist, 5f, 18f );
                    
                    
                    
                    return 0;
                }
                // Only the target id and enterDist are given. Example:
                // entity:MoveFollow_SetTarget(7, 2.0) gives a count of 3, lands here, and calls
                // MoveFollow_SetTarget(7, 2.0f, 1.5f, 5f, 18f).
                if(gen_param_count == 3 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)))
                {
                    int @s_id = LuaAPI.xlua_tointeger(L, 2);
                    float @enterDist = (float)LuaAPI.lua_tonumber(L, 3);
                    
                    // The 5f and 18f here match the longer branches; 1.5f appears only in this
                    // branch.
                    gen_to_be_invoked.MoveFollow_SetTarget( @s_id, @enterDist, 1.5f, 5f, 18f );
                    
                    
                    
                    return 0;
                }
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached when no branch matched, for example a count of 2 with no enterDist, a count
            // of 7, or a non-number in any slot. The message names the entity method so script
            // authors can find the bad call.
            return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.MoveFollow_SetTarget!");
        }
        
        /// <summary>
        /// Forwards an x/z offset and a removeDis distance from slots 2 to 4; none of them is
        /// type-checked.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_MoveFollow_SetFollowOffset(System.IntPtr L)
        {
            try
            {
                
    			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
    			PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
    			
                
                {
                    // Only x and z are read; the offset has no y component.
                    float @x = (float)LuaAPI.lua_tonumber(L, 2);
                    float @z = (float)LuaAPI.lua_tonumber(L, 3);
                    float @removeDis = (float)LuaAPI.lua_tonumber(L, 4);
                    
                    gen_to_be_invoked.MoveFollow_SetFollowOffset( @x, @z, @removeDis );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Calls MoveFollow_Stop. The immediate variant below calls a separate entity method.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_MoveFollow_Stop(System.IntPtr L)
        {
            try
            {
                
    			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
    			PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
    			
                
                {
                    
                    gen_to_be_invoked.MoveFollow_Stop(  );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Calls MoveFollow_StopImmediate with no arguments.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_MoveFollow_StopImmediate(System.IntPtr L)
        {
            try
            {
                
    			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
    			PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
    			
                
                {
                    
                    gen_to_be_invoked.MoveFollow_StopImmediate(  );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Calls MoveFollow_RestStartTime with no arguments.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_MoveFollow_RestStartTime(System.IntPtr L)
        {
            try
            {
                
    			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
    			PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
    			
                
                {
                    
                    gen_to_be_invoked.MoveFollow_RestStartTime(  );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Passes the follow floor-height flag from slot 2 to the entity.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_MoveFollow_SetUseFloorHeight(System.IntPtr L)
        {
            try
            {
                
    			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
    			PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
    			
                
                {
                    // lua_toboolean treats only nil and false as false. An omitted argument
                    // therefore reads as false, while 0 reads as true.
                    bool @useFloorHeight = LuaAPI.lua_toboolean(L, 2);
                    
                    gen_to_be_invoked.MoveFollow_SetUseFloorHeight( @useFloorHeight );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Dispatches Move_Jump by argument count; an omitted useFloorHeight defaults to true.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_Move_Jump(System.IntPtr L)
        {
            try {
    		    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
            
            
            
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                // Slot 2 must be convertible to the nested JumpVo type, and slot 3 must be an
                // actual boolean. A nil in slot 3 fails this branch because lua_type reports nil,
                // not boolean, and no other branch accepts a count of 3.
                if(gen_param_count == 3&& translator.Assignable<PelviZa.GMEntity.JumpVo>(L, 2) && (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 3)))
                {
                    // Get with an out parameter fills jumpVo from the Lua value in slot 2.
                    PelviZa.GMEntity.JumpVo @jumpVo;translator.Get(L, 2, out @jumpVo);
                    bool @useFloorHeight = LuaAPI.lua_toboolean(L, 3);
                    
                    gen_to_be_invoked.Move_Jump( @jumpVo, @useFloorHeight );
                    
                    
                    
                    return 0;
                }
                if(gen_param_count == 2&& translator.Assignable<PelviZa.GMEntity.JumpVo>(L, 2))
                {
                    PelviZa.GMEntity.JumpVo @jumpVo;translator.Get(L, 2, out @jumpVo);
                    
                    // In the two-slot call, useFloorHeight defaults to true. This differs from
                    // MoveFollow_SetUseFloorHeight, where an omitted value reads as false.
                    gen_to_be_invoked.Move_Jump( @jumpVo, true );
                    
                    
                    
                    return 0;
                }
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Covers counts other than 2 and 3, and a slot 2 that cannot be assigned to JumpVo.
            return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Move_Jump!");
        }
        
        /// <summary>
        /// Forwards a JumpState from slot 2 to Jump_StateChange. No Assignable check runs before
        /// the Get.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_Jump_StateChange(System.IntPtr L)
        {
            try
            {
                
    			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
    			PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
    			
                
                {
                    PelviZa.GMEntity.JumpState @state;translator.Get(L, 2, out @state);
                    
                    gen_to_be_invoked.Jump_StateChange( @state );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Passes two axis values, h and v, to UpdateDirection. A non-number in either slot reaches
        /// the entity as 0.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_UpdateDirection(System.IntPtr L)
        {
            try
            {
                
    			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
    			PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
    			
                
                {
                    float @h = (float)LuaAPI.lua_tonumber(L, 2);
                    float @v = (float)LuaAPI.lua_tonumber(L, 3);
                    
                    gen_to_be_invoked.UpdateDirection( @h, @v );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Forwards three floats to Jump_SynChangeRotateDir, with the same unchecked number
        /// conversion as Move_Find3D.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_Jump_SynChangeRotateDir(System.IntPtr L)
        {
            try
            {
                
    			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
    			PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
    			
                
                {
                    float @x = (float)LuaAPI.lua_tonumber(L, 2);
                    float @y = (float)LuaAPI.lua_tonumber(L, 3);
                    float @z = (float)LuaAPI.lua_tonumber(L, 4);
                    
                    gen_to_be_invoked.Jump_SynChangeRotateDir( @x, @y, @z );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Forwards three floats to Jump_ModifyPosError; missing or non-numeric slots arrive as 0.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_Jump_ModifyPosError(System.IntPtr L)
        {
            try
            {
                
    			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
    			PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
    			
                
                {
                    float @x = (float)LuaAPI.lua_tonumber(L, 2);
                    float @y = (float)LuaAPI.lua_tonumber(L, 3);
                    float @z = (float)LuaAPI.lua_tonumber(L, 4);
                    
                    gen_to_be_invoked.Jump_ModifyPosError( @x, @y, @z );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Converts slot 2 into a CurveJumpVo and passes it to Move_CurveJump.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_Move_CurveJump(System.IntPtr L)
        {
            try
            {
                
    			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
    			PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
    			
                
                {
                    // Unlike Move_Jump, no Assignable check or count test runs first, so a wrong
                    // slot type is left to the translator's Get.
                    PelviZa.GMEntity.CurveJumpVo @curveJumpVo;translator.Get(L, 2, out @curveJumpVo);
                    
                    gen_to_be_invoked.Move_CurveJump( @curveJumpVo );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Follows the same pattern as Jump_StateChange, but passes the JumpState to
        /// Curve_StateChange.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_Curve_StateChange(System.IntPtr L)
        {
            try
            {
                
    			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
    			PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
    			
                
                {
                    PelviZa.GMEntity.JumpState @state;translator.Get(L, 2, out @state);
                    
                    gen_to_be_invoked.Curve_StateChange( @state );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Passes the Unity Transform from slot 2 to Move_SetAttachTarget.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_Move_SetAttachTarget(System.IntPtr L)
        {
            try
            {
                
    			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
    			PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
    			
                
                {
                    // The explicit cast throws InvalidCastException if GetObject yields an object
                    // of another type, and the catch turns that into a Lua error.
                    UnityEngine.Transform moveTarget = (UnityEngine.Transform)translator.GetObject(L, 2, typeof(UnityEngine.Transform));
                    
                    gen_to_be_invoked.Move_SetAttachTarget( moveTarget );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Dispatches Move_SyncSrvPointTagPlayer. It takes a target point and a facing direction as
        /// six numbers, plus an optional bSendCurrentMoveTagPos flag that defaults to false.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_Move_SyncSrvPointTagPlayer(System.IntPtr L)
        {
            try {
    		    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
            
            
            
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                // Eight slots: self, three position numbers, three direction numbers and a
                // boolean. The flag must be an actual boolean, so passing 1 instead of true gives
                // a count of 8 that fails here and matches no branch.
                if(gen_param_count == 8 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 6)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 7)) && (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 8)))
                {
                    float @moveToX = (float)LuaAPI.lua_tonumber(L, 2);
                    float @moveToY = (float)LuaAPI.lua_tonumber(L, 3);
                    float @moveToZ = (float)LuaAPI.lua_tonumber(L, 4);
                    float @fDirX = (float)LuaAPI.lua_tonumber(L, 5);
                    float @fDirY = (float)LuaAPI.lua_tonumber(L, 6);
                    float @fDirZ = (float)LuaAPI.lua_tonumber(L, 7);
                    // The branch test has already confirmed that slot 8 is a boolean, so this
                    // reads its actual value.
                    bool @bSendCurrentMoveTagPos = LuaAPI.lua_toboolean(L, 8);
                    
                    gen_to_be_invoked.Move_SyncSrvPointTagPlayer( @moveToX, @moveToY, @moveToZ, @fDirX, @fDirY, @fDirZ, @bSendCurrentMoveTagPos );
                    
                    
                    
                    return 0;
                }
                // Seven slots: the flag is omitted, and false is passed.
                if(gen_param_count == 7 && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 6)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 7)))
                {
                    float @moveToX = (float)LuaAPI.lua_tonumber(L, 2);
                    float @moveToY = (float)LuaAPI.lua_tonumber(L, 3);
                    float @moveToZ = (float)LuaAPI.lua_tonumber(L, 4);
                    float @fDirX = (float)LuaAPI.lua_tonumber(L, 5);
                    float @fDirY = (float)LuaAPI.lua_tonumber(L, 6);
                    float @fDirZ = (float)LuaAPI.lua_tonumber(L, 7);
                    
                    gen_to_be_invoked.Move_SyncSrvPointTagPlayer( @moveToX, @moveToY, @moveToZ, @fDirX, @fDirY, @fDirZ, false );
                    
                    
                    
                    return 0;
                }
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Raised for any other count or slot type.
            return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Move_SyncSrvPointTagPlayer!");
        }
        
        /// <summary>
        /// Forwards a server point x, y, z to Move_SyncSrvPoint.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_Move_SyncSrvPoint(System.IntPtr L)
        {
            try
            {
                
    			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
    			PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
    			
                
                {
                    // Missing or non-numeric coordinates are passed as 0.
                    float arg_x = (float)LuaAPI.lua_tonumber(L, 2);
                    float arg_y = (float)LuaAPI.lua_tonumber(L, 3);
                    float arg_z = (float)LuaAPI.lua_tonumber(L, 4);
                    
                    gen_to_be_invoked.Move_SyncSrvPoint( arg_x, arg_y, arg_z );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Forwards a position and a velocity to Move_SyncSrvNextPoint as six numbers, none of them
        /// type-checked.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_Move_SyncSrvNextPoint(System.IntPtr L)
        {
            try
            {
                
    			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
    			PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
    			
                
                {
                    float @x = (float)LuaAPI.lua_tonumber(L, 2);
                    float @y = (float)LuaAPI.lua_tonumber(L, 3);
                    float @z = (float)LuaAPI.lua_tonumber(L, 4);
                    // Slots 5 to 7 hold the velocity components in x, y, z order, after the three
                    // position slots.
                    float @velocity_x = (float)LuaAPI.lua_tonumber(L, 5);
                    float @velocity_y = (float)LuaAPI.lua_tonumber(L, 6);
                    float @velocity_z = (float)LuaAPI.lua_tonumber(L, 7);
                    
                    gen_to_be_invoked.Move_SyncSrvNextPoint( @x, @y, @z, @velocity_x, @velocity_y, @velocity_z );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Dispatches Move_SendCurPos2Server with an optional bSync flag that defaults to true.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_Move_SendCurPos2Server(System.IntPtr L)
        {
            try {
    		    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
            
            
            
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                // Two slots, with an actual boolean in slot 2.
                if(gen_param_count == 2&& (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 2)))
                {
                    bool @bSync = LuaAPI.lua_toboolean(L, 2);
                    
                    gen_to_be_invoked.Move_SendCurPos2Server( @bSync );
                    
                    
                    
                    return 0;
                }
                // Self only: no type check is needed because no other slot is read.
                if(gen_param_count == 1)
                {
                    
                    // The default here is true, while the three SendCurDirAndPos2Server callbacks
                    // below default their flag to false. Changing any of these constants changes
                    // every Lua call that omits the flag.
                    gen_to_be_invoked.Move_SendCurPos2Server( true );
                    
                    
                    
                    return 0;
                }
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Move_SendCurPos2Server!");
        }
        
        /// <summary>
        /// Uses the same two-shape dispatch as Move_SendCurPos2Server, but an omitted bSync becomes
        /// false.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_Move_SendCurDirAndPos2Server(System.IntPtr L)
        {
            try {
    		    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
            
            
            
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                if(gen_param_count == 2&& (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 2)))
                {
                    bool @bSync = LuaAPI.lua_toboolean(L, 2);
                    
                    gen_to_be_invoked.Move_SendCurDirAndPos2Server( @bSync );
                    
                    
                    
                    return 0;
                }
                if(gen_param_count == 1)
                {
                    
                    // No flag was given, so false is passed.
                    gen_to_be_invoked.Move_SendCurDirAndPos2Server( false );
                    
                    
                    
                    return 0;
                }
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Move_SendCurDirAndPos2Server!");
        }
        
        /// <summary>
        /// The immediate direction-and-position send, with the same optional bSync defaulting to
        /// false.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_Move_SendCurDirAndPos2ServerImmediate(System.IntPtr L)
        {
            try {
    		    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
            
            
            
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                if(gen_param_count == 2&& (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 2)))
                {
                    bool @bSync = LuaAPI.lua_toboolean(L, 2);
                    
                    gen_to_be_invoked.Move_SendCurDirAndPos2ServerImmediate( @bSync );
                    
                    
                    
                    return 0;
                }
                if(gen_param_count == 1)
                {
                    
                    // No flag was given, so false is passed, matching the non-immediate variant.
                    gen_to_be_invoked.Move_SendCurDirAndPos2ServerImmediate( false );
                    
                    
                    
                    return 0;
                }
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Move_SendCurDirAndPos2ServerImmediate!");
        }
        
        /// <summary>
        /// Dispatches Move_SendCurDirAndPos2ServerImmediateEX; its optional flag is isStop and
        /// defaults to false.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_Move_SendCurDirAndPos2ServerImmediateEX(System.IntPtr L)
        {
            try {
    		    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
            
            
            
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                if(gen_param_count == 2&& (LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 2)))
                {
                    // isStop is read only after the branch test has confirmed a boolean.
                    bool @isStop = LuaAPI.lua_toboolean(L, 2);
                    
                    gen_to_be_invoked.Move_SendCurDirAndPos2ServerImmediateEX( @isStop );
                    
                    
                    
                    return 0;
                }
                if(gen_param_count == 1)
                {
                    
                    // A call with self only passes isStop as false.
                    gen_to_be_invoked.Move_SendCurDirAndPos2ServerImmediateEX( false );
                    
                    
                    
                    return 0;
                }
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Move_SendCurDirAndPos2ServerImmediateEX!");
        }
        
        /// <summary>
        /// Calls Move_SendNextPathPoint2Server with no arguments.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_Move_SendNextPathPoint2Server(System.IntPtr L)
        {
            try
            {
                
    			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
    			PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
    			
                
                {
                    
                    gen_to_be_invoked.Move_SendNextPathPoint2Server(  );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Chooses between two C# overloads of Move_SendPos2Server: three coordinates, or a list of
        /// path points.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_Move_SendPos2Server(System.IntPtr L)
        {
            try {
    		    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
            
            
            
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                // Four slots, each coordinate a Lua number.
                if(gen_param_count == 4&& (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) && (LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)))
                {
                    float @x = (float)LuaAPI.lua_tonumber(L, 2);
                    float @y = (float)LuaAPI.lua_tonumber(L, 3);
                    float @z = (float)LuaAPI.lua_tonumber(L, 4);
                    
                    gen_to_be_invoked.Move_SendPos2Server( @x, @y, @z );
                    
                    
                    
                    return 0;
                }
                // Two slots, where slot 2 can be converted to List<Vector3>. A single number in
                // slot 2 gives a count of 2 but fails this check, so the call ends in the
                // invalid-arguments error.
                if(gen_param_count == 2&& translator.Assignable<System.Collections.Generic.List<UnityEngine.Vector3>>(L, 2))
                {
                    // GetObject converts the Lua value in slot 2 to the requested list type.
                    System.Collections.Generic.List<UnityEngine.Vector3> @path = (System.Collections.Generic.List<UnityEngine.Vector3>)translator.GetObject(L, 2, typeof(System.Collections.Generic.List<UnityEngine.Vector3>));
                    
                    gen_to_be_invoked.Move_SendPos2Server( @path );
                    
                    
                    
                    return 0;
                }
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return LuaAPI.luaL_error(L, "invalid arguments to PelviZa.GMEntity.Move_SendPos2Server!");
        }
        
        /// <summary>
        /// Calls Move_SendDirction2Server with no arguments.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_Move_SendDirction2Server(System.IntPtr L)
        {
            try
            {
                
    			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
    			PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
    			
                
                {
                    
                    gen_to_be_invoked.Move_SendDirction2Server(  );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Calls Move_SendNextPathPointSync2Server with no arguments.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_Move_SendNextPathPointSync2Server(System.IntPtr L)
        {
            try
            {
                
    			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
    			PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
    			
                
                {
                    
                    gen_to_be_invoked.Move_SendNextPathPointSync2Server(  );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Sends a path with the list form only. It skips the count and Assignable checks that
        /// Move_SendPos2Server makes.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_Move_SendPos2ServerOtherEntity(System.IntPtr L)
        {
            try
            {
                
    			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
    			PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
    			
                
                {
                    // A slot 2 of the wrong type is caught only by GetObject and the cast, and any
                    // exception becomes a Lua error.
                    System.Collections.Generic.List<UnityEngine.Vector3> @path = (System.Collections.Generic.List<UnityEngine.Vector3>)translator.GetObject(L, 2, typeof(System.Collections.Generic.List<UnityEngine.Vector3>));
                    
                    gen_to_be_invoked.Move_SendPos2ServerOtherEntity( @path );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Converts slot 2 into the nested SJumpInfo type and passes it to Jump_SendPos2Server.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_Jump_SendPos2Server(System.IntPtr L)
        {
            try
            {
                
    			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
    			PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
    			
                
                {
                    // SJumpInfo is read with Get, the same out-parameter conversion used for
                    // JumpVo and JumpState.
                    PelviZa.GMEntity.SJumpInfo @info;translator.Get(L, 2, out @info);
                    
                    gen_to_be_invoked.Jump_SendPos2Server( @info );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Reads a direction from slot 2 and passes it to Jump_SendCurDir2Server.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_Jump_SendCurDir2Server(System.IntPtr L)
        {
            try
            {
                
    			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
    			PelviZa.GMEntity gen_to_be_invoked = (PelviZa.GMEntity)translator.FastGetCSObj(L, 1);
    			
                
                {
                    // Get fills dir through the translator's Vector3 conversion; no type check
                    // runs first.
                    UnityEngine.Vector3 @dir;translator.Get(L, 2, out @dir);
                    
                    gen_to_be_invoked.Jump_SendCurDir2Server( @dir );
                    
                    
                    
                    return 0;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        
    }
}
