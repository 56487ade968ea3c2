/*
 * Registers DOTweenXExtension with an xLua state so Lua can refer to the type. It exposes no
 * instance methods, fields or properties and no static members: the object table and then the
 * class table are opened and closed empty. The constructor slot points to a function that only
 * raises a Lua error.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;
using System;

namespace XLua.CSObjectWrap
{
    using Utils = XLua.Utils;
    public class DOTweenXExtensionWrap
    {
        public static void __Register(RealStatePtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            System.Type type = typeof(DOTweenXExtension);
            Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0);
            
			Utils.EndObjectRegister(type, L, translator, null, null,
			    null, null, null);

		    Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
			
			
            
			
			
			Utils.EndClassRegister(type, L, translator);
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            
            return LuaAPI.luaL_error(L, "DOTweenXExtension does not have a constructor!");
        }
        
		
        
		
        
		
		
		
		
    }
}
