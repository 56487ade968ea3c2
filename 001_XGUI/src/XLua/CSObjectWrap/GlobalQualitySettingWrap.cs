/*
 * Exposes the static GlobalQualitySetting API to Lua scripts through xLua. __Register builds the
 * type's Lua tables: an instance side with nothing on it, and a class side holding a constructor
 * and three static functions. It must run before Lua code uses the type. Each callback reads its
 * arguments from fixed Lua stack slots, calls the matching C# member, pushes any result and
 * returns how many values it left for Lua. Any C# exception is caught and turned into a Lua error
 * whose text starts with "c# exception:".
 */
using XLua.LuaDLL;
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using System;


namespace XLua.CSObjectWrap
{
    public class GlobalQualitySettingWrap 
    {
        public static void __Register(RealStatePtr L)
        {
			System.Type type = typeof(GlobalQualitySetting);
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			// The instance side is opened and closed with every count at zero and null tables, so
			// no instance members reach Lua.
			Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0, -1);
			
			Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

            // On the class side, __CreateInstance becomes the constructor, and the three static
            // functions below are registered under their C# names, which are the names Lua code
            // calls them by.
            Utils.BeginClassRegister(type, L, __CreateInstance, 4, 0, 0);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "AddQuality", _m_AddQuality_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "GetQuality", _m_GetQuality_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "SetQualityValue", _m_SetQualityValue_xlua_st_);
            
			
            Utils.EndClassRegister(type, L, translator);
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            
			try {
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				// A stack of exactly one value is the only constructor call accepted; any other
				// count leaves the try block and ends in the invalid-arguments error below.
				if(LuaDLL.Lua.lua_gettop(L) == 1)
				{
					
					GlobalQualitySetting gen_ret = new GlobalQualitySetting();
					translator.Push(L, gen_ret);
                    
					return 1;
				}
				
			}
			catch(System.Exception gen_e) {
				// String concatenation calls ToString on the exception, so the Lua error carries
				// its type and stack trace, not only its message.
				return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
			}
            return LuaDLL.Lua.luaL_error(L, "invalid arguments to GlobalQualitySetting constructor!");
            
        }
        
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_AddQuality_xlua_st_(RealStatePtr L)
        {
            // Nothing checks the argument count or the Lua types here; whatever each of the six
            // slots holds goes straight to the integer conversion.
            try {
			    
			    
                    
                    {
                        // Each value is narrowed from a 64-bit integer to int, and out-of-range
                        // values wrap, e.g. 4294967301 (2^32 + 5) becomes 5.
                        int _oobj = (int)LuaAPI.xlua_tointeger(L, 1);
                        int _level = (int)LuaAPI.xlua_tointeger(L, 2);
                        int _porcessorLimit = (int)LuaAPI.xlua_tointeger(L, 3);
                        int _pixelLightCountForwardBase = (int)LuaAPI.xlua_tointeger(L, 4);
                        int _pixelMeshCountForwardBase = (int)LuaAPI.xlua_tointeger(L, 5);
                        int _maxDirLightShadowStrength = (int)LuaAPI.xlua_tointeger(L, 6);
                        
                        GlobalQualitySetting.AddQuality( _oobj, _level, _porcessorLimit, _pixelLightCountForwardBase, _pixelMeshCountForwardBase, _maxDirLightShadowStrength );
                        
                        
                        
                        // Returning 0 tells Lua the call produced no values.
                        return 0;
                    }
                
			} catch(System.Exception gen_e) {
				return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_GetQuality_xlua_st_(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
		        // The argument count and the Lua types choose which of the three GetQuality
		        // overloads is called; a call that matches none falls through to the
		        // invalid-arguments error.
		        int gen_param_count = LuaAPI.lua_gettop(L);
            
                if(gen_param_count == 1&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 1))
                {
                    int _oobj = (int)LuaAPI.xlua_tointeger(L, 1);
                    
                        int gen_ret = GlobalQualitySetting.GetQuality( _oobj );
                        // One integer is pushed, and the return value 1 tells Lua to take it as
                        // the result.
                        LuaAPI.xlua_pushinteger(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                // This branch is tested before the enum branch, so a numeric second argument
                // always picks the int overload; e.g. GetQuality(1, 2) never reaches the
                // QualityLevel branch.
                if(gen_param_count == 2&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 1)&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 2))
                {
                    int _oobj = (int)LuaAPI.xlua_tointeger(L, 1);
                    int _level = (int)LuaAPI.xlua_tointeger(L, 2);
                    
                        int gen_ret = GlobalQualitySetting.GetQuality( _oobj, _level );
                        LuaAPI.xlua_pushinteger(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                // Reached only when slot 2 is not a number and the translator accepts it as a
                // QualityManager.QualityLevel; translator.Get then converts it.
                if(gen_param_count == 2&& LuaTypes.LUA_TNUMBER == LuaAPI.lua_type(L, 1)&& translator.Assignable<QualityManager.QualityLevel>(L, 2))
                {
                    int _oobj = (int)LuaAPI.xlua_tointeger(L, 1);
                    QualityManager.QualityLevel _level;translator.Get(L, 2, out _level);
                    
                        int gen_ret = GlobalQualitySetting.GetQuality( _oobj, _level );
                        LuaAPI.xlua_pushinteger(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return LuaDLL.Lua.luaL_error(L, "invalid arguments to GlobalQualitySetting.GetQuality!");
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_SetQualityValue_xlua_st_(RealStatePtr L)
        {
            try {
			    
			    
                    
                    {
                        // Arguments are read the same way as in AddQuality: six positional slots
                        // with no count or type checks, each narrowed to int.
                        int _oobj = (int)LuaAPI.xlua_tointeger(L, 1);
                        int _level = (int)LuaAPI.xlua_tointeger(L, 2);
                        int _porcessorLimit = (int)LuaAPI.xlua_tointeger(L, 3);
                        int _pixelLightCountForwardBase = (int)LuaAPI.xlua_tointeger(L, 4);
                        int _pixelMeshCountForwardBase = (int)LuaAPI.xlua_tointeger(L, 5);
                        int _maxDirLightShadowStrength = (int)LuaAPI.xlua_tointeger(L, 6);
                        
                        GlobalQualitySetting.SetQualityValue( _oobj, _level, _porcessorLimit, _pixelLightCountForwardBase, _pixelMeshCountForwardBase, _maxDirLightShadowStrength );
                        
                        
                        
                        return 0;
                    }
                
			} catch(System.Exception gen_e) {
				return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		
		
		
		
    }
}
