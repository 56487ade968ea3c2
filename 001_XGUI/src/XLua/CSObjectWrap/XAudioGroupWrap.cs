/*
 * Exposes XAudioGroup to Lua scripts through xLua. __Register installs C# callbacks under Lua
 * names for nine instance methods, six property getters, four property setters and a constructor.
 * Each callback looks up the ObjectTranslator bound to the Lua state and reads the target
 * XAudioGroup from stack slot 1. It then converts the remaining slots to C# values, calls the
 * matching member, pushes any result and returns the number of values pushed. PlayAudio alone
 * chooses among overload shapes by argument count and Lua type, filling omitted trailing arguments
 * with fixed values. Any C# exception inside a callback is caught and raised in Lua as an error
 * starting with "c# exception:", and calls that fit no shape get an "invalid arguments" error
 * instead.
 */
using System;
using XLua;
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;


namespace XLua.CSObjectWrap
{
    /// <summary>
    /// Holds only static callbacks and keeps no state of its own, so every call reads everything it
    /// needs from the Lua stack it is given.
    /// </summary>
    public class XAudioGroupWrap
    {
        /// <summary>
        /// Builds XAudioGroup's Lua-side tables for one Lua state. The object part, meaning
        /// instance methods, getters and setters, is opened and closed before the class part
        /// starts. Each RegisterFunc call in between goes into the method, getter or setter table
        /// chosen by its index constant.
        /// </summary>
        public static void __Register(RealStatePtr L)
        {
            // Each Lua state has its own translator. It is found in the pool by the state pointer
            // and is used for every conversion between Lua values and C# objects in this method.
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            System.Type type = typeof(XAudioGroup);
            // The trailing 0, 9, 6, 4 equal the registrations that follow: no metamethods, nine
            // methods, six getters and four setters. Adding or removing a RegisterFunc call below
            // makes these numbers stop matching.
            Utils.BeginObjectRegister(type, L, translator, 0, 9, 6, 4);
            
			// The string given here is the name a script uses, as in group:PlayAudio(...). Lua
			// must match it exactly, including the spellings RemoveAuido, RemoveAuidoByName,
			// RemoveAuidoByCguid and GetAuidoByName.
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Awake", _m_Awake);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "PlayAudio", _m_PlayAudio);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Pause", _m_Pause);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "UnPause", _m_UnPause);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Clear", _m_Clear);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "RemoveAuido", _m_RemoveAuido);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "RemoveAuidoByName", _m_RemoveAuidoByName);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "RemoveAuidoByCguid", _m_RemoveAuidoByCguid);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetAuidoByName", _m_GetAuidoByName);
			
			// Getters are read as properties from Lua, for example group.AudioCount. AudioCount
			// and ActiveAudioCount get no setter below, so Lua has no way to assign them through
			// these tables.
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "AudioCount", _g_get_AudioCount);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "ActiveAudioCount", _g_get_ActiveAudioCount);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onAudioFinish", _g_get_onAudioFinish);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "isMulti", _g_get_isMulti);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "isOnly", _g_get_isOnly);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "audioMixerGroup", _g_get_audioMixerGroup);
            
			// Only these four members can be assigned from Lua, and each has a getter of the same
			// name registered above.
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "onAudioFinish", _s_set_onAudioFinish);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "isMulti", _s_set_isMulti);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "isOnly", _s_set_isOnly);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "audioMixerGroup", _s_set_audioMixerGroup);
            
			
			Utils.EndObjectRegister(type, L, translator, null, null,
			    null, null, null);

		    // The class table is given __CreateInstance as its creator callback. No static members
		    // are registered between this call and EndClassRegister.
		    Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
			
			
            
			
			
			Utils.EndClassRegister(type, L, translator);
        }
		
		
		
		/// <summary>
		/// MonoPInvokeCallback marks a static method that native Lua code calls directly.
		/// Ahead-of-time compiled Unity builds need this mark before the method can be handed to
		/// native code. Every callback below carries it.
		/// </summary>
		[MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            
			try {
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				// Only a stack holding exactly one value is accepted. XAudioGroup is built here
				// through its parameterless constructor only, so any extra constructor argument
				// from Lua raises the count and falls through to the error below.
				if(LuaAPI.lua_gettop(L) == 1)
				{
					
					XAudioGroup gen_ret = new XAudioGroup();
					// The new instance is pushed so Lua gets it as the single return value, which
					// is why 1 is returned.
					translator.Push(L, gen_ret);
                    
					return 1;
				}
				
			}
			catch(System.Exception gen_e) {
				// Exceptions thrown while constructing are turned into a Lua error that carries
				// the exception text, so they are reported on the Lua side rather than crossing
				// into native code.
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
            // Reached only when the stack count is not one.
            return LuaAPI.luaL_error(L, "invalid arguments to XAudioGroup constructor!");
            
        }
        
		
        
		
        
        
        
        
        
		
		
		
		
		/// <summary>
		/// Calls Awake on the instance in slot 1. Any further Lua arguments are ignored, and 0 is
		/// returned because nothing is pushed.
		/// </summary>
		[MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_Awake(RealStatePtr L)
        {
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                // FastGetCSObj reads the C# object behind slot 1, which is self in a colon call. A
                // failed cast, or calling a method on a null target, ends in the catch below and
                // surfaces as a Lua error.
                XAudioGroup gen_to_be_invoked = (XAudioGroup)translator.FastGetCSObj(L, 1);
            
                
                    gen_to_be_invoked.Awake(  );
                    
                return 0;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		/// <summary>
		/// Maps a Lua call onto one of the PlayAudio overloads. Slot 1 is self, so the parameter
		/// count is one more than the number of real arguments. The tests run from top to bottom
		/// and the first branch whose count and type checks pass is called. That means a branch is
		/// tried only after every earlier branch has failed, and the order of these blocks decides
		/// which overload wins.
		/// </summary>
		[MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_PlayAudio(RealStatePtr L)
        {
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                XAudioGroup gen_to_be_invoked = (XAudioGroup)translator.FastGetCSObj(L, 1);
            
            
            
                // Example: group:PlayAudio(clip, 0.5) puts self, clip and 0.5 on the stack, so
                // this count is 3.
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                // Two slots holding a string array: plays the ids with no other arguments and
                // returns nothing to Lua.
                if(gen_param_count == 2&& translator.Assignable<string[]>(L, 2)) 
                {
                    string[] _ids = (string[])translator.GetObject(L, 2, typeof(string[]));
                    
                    gen_to_be_invoked.PlayAudio( _ids );
                    
                    
                    
                    return 0;
                }
                // Clip, volume and playback speed all given. Lua numbers are doubles and are
                // narrowed to float here.
                if(gen_param_count == 4&& translator.Assignable<UnityEngine.AudioClip>(L, 2)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) 
                {
                    UnityEngine.AudioClip _source = (UnityEngine.AudioClip)translator.GetObject(L, 2, typeof(UnityEngine.AudioClip));
                    float _volume = (float)LuaAPI.lua_tonumber(L, 3);
                    float _playbackSpeed = (float)LuaAPI.lua_tonumber(L, 4);
                    
                        int gen_ret = gen_to_be_invoked.PlayAudio( _source, _volume, _playbackSpeed );
                        // The int returned by PlayAudio is pushed as the single Lua result,
                        // matching the 1 returned below.
                        LuaAPI.xlua_pushinteger(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                // Tracing the example above: count 3 with a clip and a number fails the 2-slot and
                // 4-slot tests and lands here. It calls PlayAudio(clip, 0.5f, 0f), because an
                // omitted speed is passed as default(float), which is 0.
                if(gen_param_count == 3&& translator.Assignable<UnityEngine.AudioClip>(L, 2)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) 
                {
                    UnityEngine.AudioClip _source = (UnityEngine.AudioClip)translator.GetObject(L, 2, typeof(UnityEngine.AudioClip));
                    float _volume = (float)LuaAPI.lua_tonumber(L, 3);
                    float gen_arg2 = default(float);
                    
                    
                        int gen_ret = gen_to_be_invoked.PlayAudio( _source, _volume, gen_arg2 );
                        LuaAPI.xlua_pushinteger(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                if(gen_param_count == 2&& translator.Assignable<UnityEngine.AudioClip>(L, 2)) 
                {
                    UnityEngine.AudioClip _source = (UnityEngine.AudioClip)translator.GetObject(L, 2, typeof(UnityEngine.AudioClip));
                    // With only the clip given, volume is filled with 1 and speed with 0.
                    float gen_arg1 = 1f;
                    float gen_arg2 = default(float);
                    
                        int gen_ret = gen_to_be_invoked.PlayAudio( _source, gen_arg1, gen_arg2 );
                        LuaAPI.xlua_pushinteger(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                // From here on, slot 2 may be a Lua string or nil, and nil passes the test, so the
                // id handed to PlayAudio can be null. Example: group:PlayAudio("x", 0.8, 1.2) has
                // count 4, fails the clip test above and reaches this branch as PlayAudio("x",
                // 0.8f, 1.2f).
                if(gen_param_count == 4) 
                {
                    if(LuaAPI.lua_isnil(L, 2) || LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TSTRING)
                    {
                        if(LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) 
                        {
                            // Only a string or nil gets here, because a Lua number in slot 2 fails
                            // the type test above.
                            string _id = LuaAPI.lua_tostring(L, 2);
                            float _volume = (float)LuaAPI.lua_tonumber(L, 3);
                            float _playbackSpeed = (float)LuaAPI.lua_tonumber(L, 4);
                            
                                int gen_ret = gen_to_be_invoked.PlayAudio( _id, _volume, _playbackSpeed );
                                LuaAPI.xlua_pushinteger(L, gen_ret);
                            
                            
                            
                            return 1;
                        }
                    }
                }
                // Id and volume only, with speed passed as 0.
                if(gen_param_count == 3) 
                {
                    if(LuaAPI.lua_isnil(L, 2) || LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TSTRING)
                    {
                        if(LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) 
                        {
                            string _id = LuaAPI.lua_tostring(L, 2);
                            float _volume = (float)LuaAPI.lua_tonumber(L, 3);
                            float gen_arg2 = default(float);
                            
                                int gen_ret = gen_to_be_invoked.PlayAudio( _id, _volume, gen_arg2 );
                                LuaAPI.xlua_pushinteger(L, gen_ret);
                            
                            
                            
                            return 1;
                        }
                    }
                }
                // Id alone: volume is filled with 1 and speed with 0.
                if(gen_param_count == 2) 
                {
                    if(LuaAPI.lua_isnil(L, 2) || LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TSTRING)
                    {
                        string _id = LuaAPI.lua_tostring(L, 2);
                        float gen_arg1 = 1f;
                        float gen_arg2 = default(float);
                        
                            int gen_ret = gen_to_be_invoked.PlayAudio( _id, gen_arg1, gen_arg2 );
                            LuaAPI.xlua_pushinteger(L, gen_ret);
                        
                        
                        
                        return 1;
                    }
                }
                // Five slots with three numbers after the id. The first number is read as an
                // integer priority and the other two as volume and speed.
                if(gen_param_count == 5) 
                {
                    if(LuaAPI.lua_isnil(L, 2) || LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TSTRING)
                    {
                        if(LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)) 
                        {
                            string _id = LuaAPI.lua_tostring(L, 2);
                            // xlua_tointeger reads the priority. The branch test only requires a
                            // Lua number, so a value with a fractional part is not rejected by it.
                            int _prior = LuaAPI.xlua_tointeger(L, 3);
                            float _volume = (float)LuaAPI.lua_tonumber(L, 4);
                            float _playbackSpeed = (float)LuaAPI.lua_tonumber(L, 5);
                            
                                int gen_ret = gen_to_be_invoked.PlayAudio( _id, _prior, _volume, _playbackSpeed );
                                LuaAPI.xlua_pushinteger(L, gen_ret);
                            
                            
                            
                            return 1;
                        }
                    }
                }
                // Checks the same count and types as the id, volume and speed branch above, but
                // maps the first number to priority and the second to volume, with speed 0.
                if(gen_param_count == 4) 
                {
                    if(LuaAPI.lua_isnil(L, 2) || LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TSTRING)
                    {
                        if(LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) 
                        {
                            string _id = LuaAPI.lua_tostring(L, 2);
                            int _prior = LuaAPI.xlua_tointeger(L, 3);
                            float _volume = (float)LuaAPI.lua_tonumber(L, 4);
                            float gen_arg3 = default(float);
                            
                                int gen_ret = gen_to_be_invoked.PlayAudio( _id, _prior, _volume, gen_arg3 );
                                LuaAPI.xlua_pushinteger(L, gen_ret);
                            
                            
                            
                            return 1;
                        }
                    }
                }
                // Id and priority, with volume 1 and speed 0 filled in. Its count and type tests
                // are the same as those of the id-and-volume branch above.
                if(gen_param_count == 3) 
                {
                    if(LuaAPI.lua_isnil(L, 2) || LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TSTRING)
                    {
                        if(LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) 
                        {
                            string _id = LuaAPI.lua_tostring(L, 2);
                            int _prior = LuaAPI.xlua_tointeger(L, 3);
                            float gen_arg2 = 1f;
                            float gen_arg3 = default(float);
                            
                                int gen_ret = gen_to_be_invoked.PlayAudio( _id, _prior, gen_arg2, gen_arg3 );
                                LuaAPI.xlua_pushinteger(L, gen_ret);
                            
                            
                            
                            return 1;
                        }
                    }
                }
                // The string-array forms return 0 and push nothing, unlike the single-clip and
                // single-id forms, which push an int. This form takes volume, a boolean loop flag
                // and speed.
                if(gen_param_count == 5&& translator.Assignable<string[]>(L, 2)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)&& LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 4)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)) 
                {
                    string[] _ids = (string[])translator.GetObject(L, 2, typeof(string[]));
                    float _volume = (float)LuaAPI.lua_tonumber(L, 3);
                    // The branch test already demands an actual Lua boolean in slot 4, so only
                    // true or false arrive here.
                    bool _isLoop = LuaAPI.lua_toboolean(L, 4);
                    float _playbackSpeed = (float)LuaAPI.lua_tonumber(L, 5);
                    
                    gen_to_be_invoked.PlayAudio( _ids, _volume, _isLoop, _playbackSpeed );
                    
                    
                    
                    return 0;
                }
                // Volume and loop flag given, with speed passed as 0.
                if(gen_param_count == 4&& translator.Assignable<string[]>(L, 2)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)&& LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 4)) 
                {
                    string[] _ids = (string[])translator.GetObject(L, 2, typeof(string[]));
                    float _volume = (float)LuaAPI.lua_tonumber(L, 3);
                    bool _isLoop = LuaAPI.lua_toboolean(L, 4);
                    float gen_arg3 = default(float);
                    
                    gen_to_be_invoked.PlayAudio( _ids, _volume, _isLoop, gen_arg3 );
                    
                    
                    
                    return 0;
                }
                // Volume only: loop is passed as false and speed as 0.
                if(gen_param_count == 3&& translator.Assignable<string[]>(L, 2)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) 
                {
                    string[] _ids = (string[])translator.GetObject(L, 2, typeof(string[]));
                    float _volume = (float)LuaAPI.lua_tonumber(L, 3);
                    bool gen_arg2 = default(bool);
                    float gen_arg3 = default(float);
                    
                    gen_to_be_invoked.PlayAudio( _ids, _volume, gen_arg2, gen_arg3 );
                    
                    
                    
                    return 0;
                }
                if(gen_param_count == 2&& translator.Assignable<string[]>(L, 2)) 
                {
                    string[] _ids = (string[])translator.GetObject(L, 2, typeof(string[]));
                    
                    gen_to_be_invoked.PlayAudio( _ids );
                    
                    
                    
                    return 0;
                }
                // Six slots: ids, integer priority, volume, loop flag and speed, all given and
                // each type-checked.
                if(gen_param_count == 6&& translator.Assignable<string[]>(L, 2)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)&& LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 5)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 6)) 
                {
                    string[] _ids = (string[])translator.GetObject(L, 2, typeof(string[]));
                    int _prior = LuaAPI.xlua_tointeger(L, 3);
                    float _volume = (float)LuaAPI.lua_tonumber(L, 4);
                    bool _isLoop = LuaAPI.lua_toboolean(L, 5);
                    float _playbackSpeed = (float)LuaAPI.lua_tonumber(L, 6);
                    
                    gen_to_be_invoked.PlayAudio( _ids, _prior, _volume, _isLoop, _playbackSpeed );
                    
                    
                    
                    return 0;
                }
                // Priority, volume and loop flag given, with speed 0.
                if(gen_param_count == 5&& translator.Assignable<string[]>(L, 2)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)&& LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 5)) 
                {
                    string[] _ids = (string[])translator.GetObject(L, 2, typeof(string[]));
                    int _prior = LuaAPI.xlua_tointeger(L, 3);
                    float _volume = (float)LuaAPI.lua_tonumber(L, 4);
                    bool _isLoop = LuaAPI.lua_toboolean(L, 5);
                    float gen_arg4 = default(float);
                    
                    gen_to_be_invoked.PlayAudio( _ids, _prior, _volume, _isLoop, gen_arg4 );
                    
                    
                    
                    return 0;
                }
                // Priority and volume given: loop false, speed 0.
                if(gen_param_count == 4&& translator.Assignable<string[]>(L, 2)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) 
                {
                    string[] _ids = (string[])translator.GetObject(L, 2, typeof(string[]));
                    int _prior = LuaAPI.xlua_tointeger(L, 3);
                    float _volume = (float)LuaAPI.lua_tonumber(L, 4);
                    bool gen_arg3 = default(bool);
                    float gen_arg4 = default(float);
                    
                    gen_to_be_invoked.PlayAudio( _ids, _prior, _volume, gen_arg3, gen_arg4 );
                    
                    
                    
                    return 0;
                }
                // Priority only: volume 1, loop false, speed 0.
                if(gen_param_count == 3&& translator.Assignable<string[]>(L, 2)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 3)) 
                {
                    string[] _ids = (string[])translator.GetObject(L, 2, typeof(string[]));
                    int _prior = LuaAPI.xlua_tointeger(L, 3);
                    float gen_arg2 = 1f;
                    bool gen_arg3 = default(bool);
                    float gen_arg4 = default(float);
                    
                    gen_to_be_invoked.PlayAudio( _ids, _prior, gen_arg2, gen_arg3, gen_arg4 );
                    
                    
                    
                    return 0;
                }
                // Positional clip forms. Slot 3 must be assignable to Vector3, so a plain number
                // there fails this test, and such calls can only match the non-positional clip
                // branches tested earlier.
                if(gen_param_count == 5&& translator.Assignable<UnityEngine.AudioClip>(L, 2)&& translator.Assignable<UnityEngine.Vector3>(L, 3)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)) 
                {
                    UnityEngine.AudioClip _source = (UnityEngine.AudioClip)translator.GetObject(L, 2, typeof(UnityEngine.AudioClip));
                    // translator.Get fills the Vector3 struct from the Lua value through an out
                    // parameter.
                    UnityEngine.Vector3 _posioin;translator.Get(L, 3, out _posioin);
                    float _volume = (float)LuaAPI.lua_tonumber(L, 4);
                    float _playbackSpeed = (float)LuaAPI.lua_tonumber(L, 5);
                    
                        int gen_ret = gen_to_be_invoked.PlayAudio( _source, _posioin, _volume, _playbackSpeed );
                        LuaAPI.xlua_pushinteger(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                // Clip, position and volume, with speed 0.
                if(gen_param_count == 4&& translator.Assignable<UnityEngine.AudioClip>(L, 2)&& translator.Assignable<UnityEngine.Vector3>(L, 3)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) 
                {
                    UnityEngine.AudioClip _source = (UnityEngine.AudioClip)translator.GetObject(L, 2, typeof(UnityEngine.AudioClip));
                    UnityEngine.Vector3 _posioin;translator.Get(L, 3, out _posioin);
                    float _volume = (float)LuaAPI.lua_tonumber(L, 4);
                    float gen_arg3 = default(float);
                    
                        int gen_ret = gen_to_be_invoked.PlayAudio( _source, _posioin, _volume, gen_arg3 );
                        LuaAPI.xlua_pushinteger(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                // Clip and position only: volume 1, speed 0.
                if(gen_param_count == 3&& translator.Assignable<UnityEngine.AudioClip>(L, 2)&& translator.Assignable<UnityEngine.Vector3>(L, 3)) 
                {
                    UnityEngine.AudioClip _source = (UnityEngine.AudioClip)translator.GetObject(L, 2, typeof(UnityEngine.AudioClip));
                    UnityEngine.Vector3 _posioin;translator.Get(L, 3, out _posioin);
                    float gen_arg2 = 1f;
                    float gen_arg3 = default(float);
                    
                        int gen_ret = gen_to_be_invoked.PlayAudio( _source, _posioin, gen_arg2, gen_arg3 );
                        LuaAPI.xlua_pushinteger(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                // Positional id forms: a string or nil id followed by a value assignable to
                // Vector3. They are tried only after every earlier shape has failed.
                if(gen_param_count == 5) 
                {
                    if(LuaAPI.lua_isnil(L, 2) || LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TSTRING)
                    {
                        if(translator.Assignable<UnityEngine.Vector3>(L, 3)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 5)) 
                        {
                            string _id = LuaAPI.lua_tostring(L, 2);
                            UnityEngine.Vector3 _posioin;translator.Get(L, 3, out _posioin);
                            float _volume = (float)LuaAPI.lua_tonumber(L, 4);
                            float _playbackSpeed = (float)LuaAPI.lua_tonumber(L, 5);
                            
                                int gen_ret = gen_to_be_invoked.PlayAudio( _id, _posioin, _volume, _playbackSpeed );
                                LuaAPI.xlua_pushinteger(L, gen_ret);
                            
                            
                            
                            return 1;
                        }
                    }
                }
                // Id, position and volume, with speed 0.
                if(gen_param_count == 4) 
                {
                    if(LuaAPI.lua_isnil(L, 2) || LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TSTRING)
                    {
                        if(translator.Assignable<UnityEngine.Vector3>(L, 3)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 4)) 
                        {
                            string _id = LuaAPI.lua_tostring(L, 2);
                            UnityEngine.Vector3 _posioin;translator.Get(L, 3, out _posioin);
                            float _volume = (float)LuaAPI.lua_tonumber(L, 4);
                            float gen_arg3 = default(float);
                            
                                int gen_ret = gen_to_be_invoked.PlayAudio( _id, _posioin, _volume, gen_arg3 );
                                LuaAPI.xlua_pushinteger(L, gen_ret);
                            
                            
                            
                            return 1;
                        }
                    }
                }
                // Id and position only: volume 1, speed 0.
                if(gen_param_count == 3) 
                {
                    if(LuaAPI.lua_isnil(L, 2) || LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TSTRING)
                    {
                        if(translator.Assignable<UnityEngine.Vector3>(L, 3)) 
                        {
                            string _id = LuaAPI.lua_tostring(L, 2);
                            UnityEngine.Vector3 _posioin;translator.Get(L, 3, out _posioin);
                            float gen_arg2 = 1f;
                            float gen_arg3 = default(float);
                            
                                int gen_ret = gen_to_be_invoked.PlayAudio( _id, _posioin, gen_arg2, gen_arg3 );
                                LuaAPI.xlua_pushinteger(L, gen_ret);
                            
                            
                            
                            return 1;
                        }
                    }
                }
                
            } catch(System.Exception gen_e) {
                // Exceptions thrown by the conversions or by PlayAudio itself are raised to Lua
                // here.
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached when no branch matched, for example a wrong type in any tested slot, or a
            // count of 1 or above 6, since the branches cover counts 2 through 6 only.
            return LuaAPI.luaL_error(L, "invalid arguments to XAudioGroup.PlayAudio!");
        }
        
		/// <summary>
		/// Calls Pause on the slot-1 instance. It takes no Lua arguments and returns none.
		/// </summary>
		[MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_Pause(RealStatePtr L)
        {
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                XAudioGroup gen_to_be_invoked = (XAudioGroup)translator.FastGetCSObj(L, 1);
            
                
                    gen_to_be_invoked.Pause(  );
                    
                return 0;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		/// <summary>
		/// Counterpart of Pause, with the same shape: no Lua arguments read and nothing pushed.
		/// </summary>
		[MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_UnPause(RealStatePtr L)
        {
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                XAudioGroup gen_to_be_invoked = (XAudioGroup)translator.FastGetCSObj(L, 1);
            
                
                    gen_to_be_invoked.UnPause(  );
                    
                return 0;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		/// <summary>
		/// Forwards to Clear and ignores any extra Lua arguments.
		/// </summary>
		[MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_Clear(RealStatePtr L)
        {
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                XAudioGroup gen_to_be_invoked = (XAudioGroup)translator.FastGetCSObj(L, 1);
            
                
                    gen_to_be_invoked.Clear(  );
                    
                return 0;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		/// <summary>
		/// Reads slot 2 as an integer and passes it to RemoveAuido. Unlike PlayAudio there is no
		/// type check, so whatever xlua_tointeger yields for a non-number is passed on.
		/// </summary>
		[MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_RemoveAuido(RealStatePtr L)
        {
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                XAudioGroup gen_to_be_invoked = (XAudioGroup)translator.FastGetCSObj(L, 1);
            
            
                int _cguid = LuaAPI.xlua_tointeger(L, 2);
                
                gen_to_be_invoked.RemoveAuido( _cguid );
                
                
                
                return 0;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		/// <summary>
		/// Reads slot 2 with lua_tostring, with no type test, and forwards the result to
		/// RemoveAuidoByName. Nothing is pushed back.
		/// </summary>
		[MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_RemoveAuidoByName(RealStatePtr L)
        {
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                XAudioGroup gen_to_be_invoked = (XAudioGroup)translator.FastGetCSObj(L, 1);
            
            
                string _name = LuaAPI.lua_tostring(L, 2);
                
                gen_to_be_invoked.RemoveAuidoByName( _name );
                
                
                
                return 0;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		/// <summary>
		/// Same integer handling as RemoveAuido, forwarding the value to RemoveAuidoByCguid.
		/// </summary>
		[MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_RemoveAuidoByCguid(RealStatePtr L)
        {
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                XAudioGroup gen_to_be_invoked = (XAudioGroup)translator.FastGetCSObj(L, 1);
            
            
                int _cguid = LuaAPI.xlua_tointeger(L, 2);
                
                gen_to_be_invoked.RemoveAuidoByCguid( _cguid );
                
                
                
                return 0;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		/// <summary>
		/// Apart from PlayAudio and the constructor, this is the only method callback that returns
		/// a value to Lua. The XAudioObject found by name is pushed through the translator as one
		/// result.
		/// </summary>
		[MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_GetAuidoByName(RealStatePtr L)
        {
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                XAudioGroup gen_to_be_invoked = (XAudioGroup)translator.FastGetCSObj(L, 1);
            
            
                string _name = LuaAPI.lua_tostring(L, 2);
                
                    XAudioObject gen_ret = gen_to_be_invoked.GetAuidoByName( _name );
                    translator.Push(L, gen_ret);
                    
                
                
                
                return 1;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        
        
        
        /// <summary>
        /// Every getter follows one pattern: take the instance from slot 1, push the value, and
        /// return 1 after the try. If anything throws, the Lua error is raised instead. AudioCount
        /// is pushed as a Lua integer.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_AudioCount(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XAudioGroup gen_to_be_invoked = (XAudioGroup)translator.FastGetCSObj(L, 1);
            
			    	LuaAPI.xlua_pushinteger(L, gen_to_be_invoked.AudioCount);
			    
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Pushed as a Lua integer. No setter exists for it, so Lua can only read it.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_ActiveAudioCount(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XAudioGroup gen_to_be_invoked = (XAudioGroup)translator.FastGetCSObj(L, 1);
            
			    	LuaAPI.xlua_pushinteger(L, gen_to_be_invoked.ActiveAudioCount);
			    
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_onAudioFinish(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XAudioGroup gen_to_be_invoked = (XAudioGroup)translator.FastGetCSObj(L, 1);
                // Pushes the onAudioFinish delegate currently held through the translator. That is
                // the delegate last stored, whether by the setter below or from C# code.
                translator.Push(L, gen_to_be_invoked.onAudioFinish);
			    
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_isMulti(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XAudioGroup gen_to_be_invoked = (XAudioGroup)translator.FastGetCSObj(L, 1);
            
			    	// Pushed as a Lua boolean.
			    	LuaAPI.lua_pushboolean(L, gen_to_be_invoked.isMulti);
			    
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_isOnly(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XAudioGroup gen_to_be_invoked = (XAudioGroup)translator.FastGetCSObj(L, 1);
            
			    	LuaAPI.lua_pushboolean(L, gen_to_be_invoked.isOnly);
			    
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_audioMixerGroup(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XAudioGroup gen_to_be_invoked = (XAudioGroup)translator.FastGetCSObj(L, 1);
                // The mixer group is an object, so it goes through the translator rather than a
                // primitive push.
                translator.Push(L, gen_to_be_invoked.audioMixerGroup);
			    
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        
		/// <summary>
		/// Every setter reads the new value from slot 2 and returns 0. GetDelegate turns the Lua
		/// value into a UnityAction&lt;string&gt;, and the assignment replaces any delegate already
		/// held rather than adding to it.
		/// </summary>
		[MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_onAudioFinish(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XAudioGroup gen_to_be_invoked = (XAudioGroup)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.onAudioFinish = translator.GetDelegate<UnityEngine.Events.UnityAction<string>>(L, 2);
            
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_isMulti(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XAudioGroup gen_to_be_invoked = (XAudioGroup)translator.FastGetCSObj(L, 1);
                // lua_toboolean follows Lua truthiness: nil and false give false, while every
                // other value, including 0 and an empty table, gives true.
                gen_to_be_invoked.isMulti = LuaAPI.lua_toboolean(L, 2);
            
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_isOnly(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XAudioGroup gen_to_be_invoked = (XAudioGroup)translator.FastGetCSObj(L, 1);
                // Same truthiness rule as isMulti: only nil and false clear the flag.
                gen_to_be_invoked.isOnly = LuaAPI.lua_toboolean(L, 2);
            
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_audioMixerGroup(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XAudioGroup gen_to_be_invoked = (XAudioGroup)translator.FastGetCSObj(L, 1);
                // Slot 2 is fetched as an object and cast to AudioMixerGroup. If that cast throws,
                // the catch below raises it as a Lua error and the field is left as it was.
                gen_to_be_invoked.audioMixerGroup = (UnityEngine.Audio.AudioMixerGroup)translator.GetObject(L, 2, typeof(UnityEngine.Audio.AudioMixerGroup));
            
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
		
		
		
		
    }
}
