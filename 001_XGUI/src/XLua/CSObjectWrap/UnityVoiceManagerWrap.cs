/*
 * Exposes UnityVoiceManager to Lua through xLua: __Register binds an instance table of methods,
 * getters and setters, and a class table of static functions and static fields, each entry
 * pointing at a static callback in this class. Every instance callback follows the same path: look
 * up the ObjectTranslator for the Lua state, read the receiver from stack slot 1, convert the
 * later slots to C# types, call the manager, push any result and return how many values it pushed.
 * Static callbacks skip the receiver and read their arguments from slot 1. Any C# exception is
 * turned into a Lua error carrying the exception text.
 */
using System;
using XLua;
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;
namespace XLua.CSObjectWrap
{
    public class UnityVoiceManagerWrap 
    {
		/// <summary>
		/// Lua can reach UnityVoiceManager members only through the entries bound here; a C# member
		/// with no RegisterFunc line is invisible to scripts.
		/// </summary>
		public static void __Register(RealStatePtr L)
		{
			// The translator converts between Lua stack values and C# objects for this Lua state;
			// the same lookup is repeated in each callback rather than cached.
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(UnityVoiceManager);
			// The counts 17, 3 and 3 match the instance methods, getters and setters registered
			// below, so adding or removing a binding means changing these numbers too.
			Utils.BeginObjectRegister(type, L, translator, 0, 17, 3, 3);
			
			// The string is the name Lua scripts use, so renaming the C# method does not change
			// the Lua name unless this string changes as well.
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetMicVolume", _m_SetMicVolume);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "loginSdk", _m_loginSdk);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "RequestPermissions", _m_RequestPermissions);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "RequestAppPermissions", _m_RequestAppPermissions);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetHold", _m_SetHold);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetErrHold", _m_SetErrHold);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetPlayComplete", _m_SetPlayComplete);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "StartRecord", _m_StartRecord);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "StopRecord", _m_StopRecord);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "StopVoice", _m_StopVoice);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "DownVoice", _m_DownVoice);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "PlayVoice", _m_PlayVoice);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "CreateDownUrlParam", _m_CreateDownUrlParam);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "CreateUpUrlParam", _m_CreateUpUrlParam);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "OnApplicationPause", _m_OnApplicationPause);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetSpeakerVolume", _m_SetSpeakerVolume);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetMaxMessageLength", _m_SetMaxMessageLength);
			
			
			// Each of these three names gets both a getter and a setter, so Lua can read and
			// assign m_OnUploadFinish, m_OnUploadFailed and m_CurrentVoiceId as plain fields.
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "m_OnUploadFinish", _g_get_m_OnUploadFinish);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "m_OnUploadFailed", _g_get_m_OnUploadFailed);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "m_CurrentVoiceId", _g_get_m_CurrentVoiceId);
            
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "m_OnUploadFinish", _s_set_m_OnUploadFinish);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "m_OnUploadFailed", _s_set_m_OnUploadFailed);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "m_CurrentVoiceId", _s_set_m_CurrentVoiceId);
            
			Utils.EndObjectRegister(type, L, translator, null, null,
			    null, null, null);

		    // __CreateInstance is the constructor hook for the class table, and it raises an
		    // error, so Lua cannot build a UnityVoiceManager and must reach one through the static
		    // instance getter.
		    Utils.BeginClassRegister(type, L, __CreateInstance, 5, 2, 1);
			// Class-level functions are called on the type itself with '.', have no receiver, and
			// read their arguments starting at stack slot 1.
			Utils.RegisterFunc(L, Utils.CLS_IDX, "UpLoadVoiceJson", _m_UpLoadVoiceJson_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "UpLoadVoice", _m_UpLoadVoice_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "DownLoadVoiceJson", _m_DownLoadVoiceJson_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "DownLoadVoice", _m_DownLoadVoice_xlua_st_);
			
			
			// instance is registered only as a getter, so it is read-only from Lua, while sf has
			// both a getter and a setter.
			Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "instance", _g_get_instance);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "sf", _g_get_sf);
            
			Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "sf", _s_set_sf);
            
			Utils.EndClassRegister(type, L, translator);
		}
		
		
		/// <summary>
		/// The attribute marks the static method as a callback that native Lua code invokes, as the
		/// AOT platforms Unity builds for require; every callback below carries it.
		/// </summary>
		[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
			// Calling UnityVoiceManager(...) from Lua ends here and reports an error instead of
			// creating an object.
			return LuaAPI.luaL_error(L, "UnityVoiceManager does not have a constructor!");
        }
		
		/// <summary>
		/// SetMicVolume takes a Lua number that is narrowed to float, while SetSpeakerVolume
		/// further down takes an integer.
		/// </summary>
		[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_SetMicVolume(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                
                    // Slot 1 holds the receiver, so Lua must call with ':' (mgr:SetMicVolume(v));
                    // a call with '.' shifts every argument by one slot and the cast or the call
                    // fails into the catch below.
                    UnityVoiceManager gen_to_be_invoked = (UnityVoiceManager)translator.FastGetCSObj(L, 1);
                    // In the standard Lua API, lua_tonumber yields 0 for a value that is not a
                    // number, so a wrong argument sets the volume to 0 rather than raising an
                    // error.
                    float gen_param_0 = (float)LuaAPI.lua_tonumber(L, 2);
                    
                    gen_to_be_invoked.SetMicVolume( gen_param_0 );
                    
                    
                    // The return value is the number of results left on the Lua stack; 0 means the
                    // Lua call returns nothing.
                    return 0;
                
            } catch(System.Exception gen_e) {
                // Catching here keeps a C# exception from crossing into native Lua code; the Lua
                // caller sees an error whose message begins with "c# exception:" followed by the
                // exception text.
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_loginSdk(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                
                    // loginSdk takes a string in slot 2 and an integer in slot 3, after the
                    // receiver in slot 1.
                    UnityVoiceManager gen_to_be_invoked = (UnityVoiceManager)translator.FastGetCSObj(L, 1);
                    string gen_param_0 = LuaAPI.lua_tostring(L, 2);
                    int gen_param_1 = LuaAPI.xlua_tointeger(L, 3);
                    
                    gen_to_be_invoked.loginSdk( gen_param_0, gen_param_1 );
                    
                    
                    return 0;
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_RequestPermissions(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                
                    UnityVoiceManager gen_to_be_invoked = (UnityVoiceManager)translator.FastGetCSObj(L, 1);
                    
                        // The int result is pushed as a Lua integer, and returning 1 tells Lua one
                        // value was produced.
                        int gen_ret = gen_to_be_invoked.RequestPermissions(  );
                        LuaAPI.xlua_pushinteger(L, gen_ret);
                    
                    
                    
                    return 1;
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_RequestAppPermissions(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                
                    UnityVoiceManager gen_to_be_invoked = (UnityVoiceManager)translator.FastGetCSObj(L, 1);
                    
                        // Same shape as RequestPermissions: no arguments beyond the receiver and a
                        // single integer result.
                        int gen_ret = gen_to_be_invoked.RequestAppPermissions(  );
                        LuaAPI.xlua_pushinteger(L, gen_ret);
                    
                    
                    
                    return 1;
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_SetHold(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                
                    UnityVoiceManager gen_to_be_invoked = (UnityVoiceManager)translator.FastGetCSObj(L, 1);
                    // GetDelegate wraps the Lua function in slot 2 as a UnityAction taking a
                    // VoiceItem, so later C# invocations of it run that Lua function.
                    UnityEngine.Events.UnityAction<UnityVoiceManager.VoiceItem> gen_param_0 = translator.GetDelegate<UnityEngine.Events.UnityAction<UnityVoiceManager.VoiceItem>>(L, 2);
                    
                    gen_to_be_invoked.SetHold( gen_param_0 );
                    
                    
                    return 0;
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_SetErrHold(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                
                    UnityVoiceManager gen_to_be_invoked = (UnityVoiceManager)translator.FastGetCSObj(L, 1);
                    // The error handler is a UnityAction<string>, so the Lua function registered
                    // here receives one string argument.
                    UnityEngine.Events.UnityAction<string> gen_param_0 = translator.GetDelegate<UnityEngine.Events.UnityAction<string>>(L, 2);
                    
                    gen_to_be_invoked.SetErrHold( gen_param_0 );
                    
                    
                    return 0;
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_SetPlayComplete(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                
                    UnityVoiceManager gen_to_be_invoked = (UnityVoiceManager)translator.FastGetCSObj(L, 1);
                    // The play-complete handler is a parameterless UnityAction, so the Lua
                    // function receives no arguments when it runs.
                    UnityEngine.Events.UnityAction gen_param_0 = translator.GetDelegate<UnityEngine.Events.UnityAction>(L, 2);
                    
                    gen_to_be_invoked.SetPlayComplete( gen_param_0 );
                    
                    
                    return 0;
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_StartRecord(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                
                    UnityVoiceManager gen_to_be_invoked = (UnityVoiceManager)translator.FastGetCSObj(L, 1);
                    
                    // StartRecord needs only the receiver; any extra Lua arguments are ignored.
                    gen_to_be_invoked.StartRecord(  );
                    
                    
                    return 0;
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_StopRecord(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                
                    UnityVoiceManager gen_to_be_invoked = (UnityVoiceManager)translator.FastGetCSObj(L, 1);
                    // lua_toboolean follows Lua truthiness: only nil and false give false, so
                    // passing 0 from Lua gives true.
                    bool gen_param_0 = LuaAPI.lua_toboolean(L, 2);
                    
                        // The bool result is pushed back as a Lua boolean and returned as one
                        // value.
                        bool gen_ret = gen_to_be_invoked.StopRecord( gen_param_0 );
                        LuaAPI.lua_pushboolean(L, gen_ret);
                    
                    
                    
                    return 1;
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_StopVoice(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                
                    UnityVoiceManager gen_to_be_invoked = (UnityVoiceManager)translator.FastGetCSObj(L, 1);
                    
                    gen_to_be_invoked.StopVoice(  );
                    
                    
                    return 0;
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_DownVoice(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                
                    UnityVoiceManager gen_to_be_invoked = (UnityVoiceManager)translator.FastGetCSObj(L, 1);
                    // DownVoice reads a string from slot 2 and a number from slot 3 that is
                    // narrowed to float.
                    string gen_param_0 = LuaAPI.lua_tostring(L, 2);
                    float gen_param_1 = (float)LuaAPI.lua_tonumber(L, 3);
                    
                    gen_to_be_invoked.DownVoice( gen_param_0, gen_param_1 );
                    
                    
                    return 0;
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_PlayVoice(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                
                    UnityVoiceManager gen_to_be_invoked = (UnityVoiceManager)translator.FastGetCSObj(L, 1);
                    // PlayVoice takes one number, narrowed to float, after the receiver.
                    float gen_param_0 = (float)LuaAPI.lua_tonumber(L, 2);
                    
                    gen_to_be_invoked.PlayVoice( gen_param_0 );
                    
                    
                    return 0;
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_CreateDownUrlParam(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                
                    UnityVoiceManager gen_to_be_invoked = (UnityVoiceManager)translator.FastGetCSObj(L, 1);
                    string gen_param_0 = LuaAPI.lua_tostring(L, 2);
                    
                        // The string built by CreateDownUrlParam from slot 2 is pushed back as a
                        // Lua string, giving Lua one return value.
                        string gen_ret = gen_to_be_invoked.CreateDownUrlParam( gen_param_0 );
                        LuaAPI.lua_pushstring(L, gen_ret);
                    
                    
                    
                    return 1;
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_CreateUpUrlParam(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                
                    UnityVoiceManager gen_to_be_invoked = (UnityVoiceManager)translator.FastGetCSObj(L, 1);
                    
                        // CreateUpUrlParam takes no arguments and returns one string to Lua.
                        string gen_ret = gen_to_be_invoked.CreateUpUrlParam(  );
                        LuaAPI.lua_pushstring(L, gen_ret);
                    
                    
                    
                    return 1;
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_UpLoadVoiceJson_xlua_st_(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                
                {
                    // No receiver here, so the string, the callback and the byte data occupy slots
                    // 1, 2 and 3.
                    string _code = LuaAPI.lua_tostring(L, 1);
                    UnityEngine.Events.UnityAction<string> _callback = translator.GetDelegate<UnityEngine.Events.UnityAction<string>>(L, 2);
                    // lua_tobytes turns the Lua value in slot 3 into a byte array, so Lua passes
                    // the raw data as a string of bytes.
                    byte[] _bytes = LuaAPI.lua_tobytes(L, 3);
                    
                    // The callback is a UnityAction<string>, so the Lua function passed in slot 2
                    // is later called with one string.
                    UnityVoiceManager.UpLoadVoiceJson( _code, _callback, _bytes );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_UpLoadVoice_xlua_st_(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                
                {
                    // Same argument layout as UpLoadVoiceJson: string in slot 1, string callback
                    // in slot 2, bytes in slot 3.
                    string _param = LuaAPI.lua_tostring(L, 1);
                    UnityEngine.Events.UnityAction<string> _callback = translator.GetDelegate<UnityEngine.Events.UnityAction<string>>(L, 2);
                    byte[] _bytes = LuaAPI.lua_tobytes(L, 3);
                    
                    UnityVoiceManager.UpLoadVoice( _param, _callback, _bytes );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_DownLoadVoiceJson_xlua_st_(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                
                {
                    // Download functions take only two arguments, a string and a callback whose
                    // single parameter is a byte array.
                    string _codeNum = LuaAPI.lua_tostring(L, 1);
                    // When this callback runs, the Lua function receives the byte[] converted by
                    // the translator rather than a C# string.
                    UnityEngine.Events.UnityAction<byte[]> _callback = translator.GetDelegate<UnityEngine.Events.UnityAction<byte[]>>(L, 2);
                    
                    UnityVoiceManager.DownLoadVoiceJson( _codeNum, _callback );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_DownLoadVoice_xlua_st_(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                
                {
                    // Same layout as DownLoadVoiceJson: a string in slot 1 and a byte[] callback
                    // in slot 2.
                    string _param = LuaAPI.lua_tostring(L, 1);
                    UnityEngine.Events.UnityAction<byte[]> _callback = translator.GetDelegate<UnityEngine.Events.UnityAction<byte[]>>(L, 2);
                    
                    UnityVoiceManager.DownLoadVoice( _param, _callback );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_OnApplicationPause(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                
                    UnityVoiceManager gen_to_be_invoked = (UnityVoiceManager)translator.FastGetCSObj(L, 1);
                    // The pause flag follows Lua truthiness, so any value other than nil or false
                    // counts as true.
                    bool gen_param_0 = LuaAPI.lua_toboolean(L, 2);
                    
                    gen_to_be_invoked.OnApplicationPause( gen_param_0 );
                    
                    
                    return 0;
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_SetSpeakerVolume(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                
                    UnityVoiceManager gen_to_be_invoked = (UnityVoiceManager)translator.FastGetCSObj(L, 1);
                    // Unlike SetMicVolume, the speaker volume is read as an integer through
                    // xlua_tointeger.
                    int gen_param_0 = LuaAPI.xlua_tointeger(L, 2);
                    
                    gen_to_be_invoked.SetSpeakerVolume( gen_param_0 );
                    
                    
                    return 0;
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_SetMaxMessageLength(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                
                    UnityVoiceManager gen_to_be_invoked = (UnityVoiceManager)translator.FastGetCSObj(L, 1);
                    // The length limit is read as an integer from slot 2 and passed straight
                    // through.
                    int gen_param_0 = LuaAPI.xlua_tointeger(L, 2);
                    
                    gen_to_be_invoked.SetMaxMessageLength( gen_param_0 );
                    
                    
                    return 0;
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_instance(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                // The static instance is pushed through the translator, so Lua receives a
                // reference to the C# object and method calls on it go back through the bindings
                // above.
                translator.Push(L, UnityVoiceManager.instance);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Getters return 1 only when no exception occurred; on failure the catch returns
            // through luaL_error instead.
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_m_OnUploadFinish(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    UnityVoiceManager gen_to_be_invoked = (UnityVoiceManager)translator.FastGetCSObj(L, 1);
                // The stored delegate is pushed as it stands, so Lua reads back whatever was
                // assigned through the setter or by C# code.
                translator.Push(L, gen_to_be_invoked.m_OnUploadFinish);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_m_OnUploadFailed(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    UnityVoiceManager gen_to_be_invoked = (UnityVoiceManager)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.m_OnUploadFailed);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_sf(RealStatePtr L)
        {
            try {
                // sf is static, so no receiver or translator is needed and the string is pushed
                // directly.
                LuaAPI.lua_pushstring(L, UnityVoiceManager.sf);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_m_CurrentVoiceId(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    UnityVoiceManager gen_to_be_invoked = (UnityVoiceManager)translator.FastGetCSObj(L, 1);
                // Reading m_CurrentVoiceId from Lua yields the string currently held on the
                // receiver in slot 1.
                LuaAPI.lua_pushstring(L, gen_to_be_invoked.m_CurrentVoiceId);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_m_OnUploadFinish(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    UnityVoiceManager gen_to_be_invoked = (UnityVoiceManager)translator.FastGetCSObj(L, 1);
				// The Lua value in slot 2 becomes the new delegate, replacing the previous one
				// rather than adding to it.
				gen_to_be_invoked.m_OnUploadFinish = translator.GetDelegate<UnityEngine.Events.UnityAction<UnityVoiceManager.VoiceItem>>(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_m_OnUploadFailed(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    UnityVoiceManager gen_to_be_invoked = (UnityVoiceManager)translator.FastGetCSObj(L, 1);
				// Assignment works like the upload-finish setter but the handler takes a string.
				gen_to_be_invoked.m_OnUploadFailed = translator.GetDelegate<UnityEngine.Events.UnityAction<string>>(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_sf(RealStatePtr L)
        {
		    try {
                // A static setter has no receiver, so the new value sits in slot 1 rather than
                // slot 2.
                UnityVoiceManager.sf = LuaAPI.lua_tostring(L, 1);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_m_CurrentVoiceId(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    UnityVoiceManager gen_to_be_invoked = (UnityVoiceManager)translator.FastGetCSObj(L, 1);
                // The string in slot 2 overwrites the receiver's m_CurrentVoiceId.
                gen_to_be_invoked.m_CurrentVoiceId = LuaAPI.lua_tostring(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
		
		
		
		
    }
}
