/*
 * Exposes XGUI.XRealSceneList.ListItemRenderer to Lua through xLua so scripts can construct one,
 * call SetData, SetInstance and Destroy, and read six of its members. __Register must run first
 * against a Lua state: it binds each static callback below to a Lua-visible name in the method or
 * getter table, then registers __CreateInstance as the constructor. Every callback finds the
 * ObjectTranslator for the incoming state, reads arguments by stack position, calls the C# member,
 * and turns any thrown exception into a Lua error rather than letting it cross into native code.
 */
namespace XLua.CSObjectWrap
{
    using System;
    using XLua;

    public class XGUIXRealSceneListListItemRendererWrap
    {
        public static void __Register(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            Type type = typeof(XGUI.XRealSceneList.ListItemRenderer);
            // The 3 and 6 match the three methods and six getters registered below, so adding or
            // removing a registration means changing these counts too; no setters are registered,
            // so the six members are read-only from Lua.
            Utils.BeginObjectRegister(type, L, translator, 0, 3, 6, 0, -1);

            Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetData", _m_SetData);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetInstance", _m_SetInstance);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "Destroy", _m_Destroy);

            Utils.RegisterFunc(L, Utils.GETTER_IDX, "index", _g_get_index);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "listIndex", _g_get_listIndex);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "instanceID", _g_get_instanceID);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "gameObject", _g_get_gameObject);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "transform", _g_get_transform);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "templateName", _g_get_templateName);

            // Null arguments here mean no extra custom metamethods or fallback lookups are
            // attached beyond the registered members.
            Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

            // Hooks __CreateInstance as the constructor, so calling the class table from Lua
            // creates a new renderer.
            Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
            Utils.EndClassRegister(type, L, translator);
        }

        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int __CreateInstance(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                if (XLua.LuaDLL.Lua.lua_gettop(L) == 1)
                {
                    XGUI.XRealSceneList.ListItemRenderer result = new XGUI.XRealSceneList.ListItemRenderer();
                    translator.Push(L, result);
                    return 1;
                }
            }
            catch (Exception e)
            {
                // luaL_error raises a Lua error carrying the full exception text, so a failing
                // constructor surfaces in the calling script instead of returning a value.
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return XLua.LuaDLL.Lua.luaL_error(L, "invalid arguments to XGUI.XRealSceneList.ListItemRenderer constructor!");
        }

        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_SetData(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // If slot 1 holds some other C# type, this cast throws and the catch below reports
                // it as a Lua error.
                XGUI.XRealSceneList.ListItemRenderer self = (XGUI.XRealSceneList.ListItemRenderer)translator.FastGetCSObj(L, 1);
                // No argument count or type is checked before reading; whatever values sit at
                // slots 2 to 4 go straight to the conversion calls.
                int index = XLua.LuaDLL.Lua.xlua_tointeger(L, 2);
                int listIndex = XLua.LuaDLL.Lua.xlua_tointeger(L, 3);
                string templateName = XLua.LuaDLL.Lua.lua_tostring(L, 4);
                self.SetData(index, listIndex, templateName);
                return 0;
            }
            catch (Exception e)
            {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
        }

        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_SetInstance(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XRealSceneList.ListItemRenderer self = (XGUI.XRealSceneList.ListItemRenderer)translator.FastGetCSObj(L, 1);
                UnityEngine.GameObject instance = (UnityEngine.GameObject)translator.GetObject(L, 2, typeof(UnityEngine.GameObject));
                self.SetInstance(instance);
                return 0;
            }
            catch (Exception e)
            {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
        }

        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_Destroy(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XRealSceneList.ListItemRenderer self = (XGUI.XRealSceneList.ListItemRenderer)translator.FastGetCSObj(L, 1);
                self.Destroy();
                return 0;
            }
            catch (Exception e)
            {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
        }

        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_index(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XRealSceneList.ListItemRenderer self = (XGUI.XRealSceneList.ListItemRenderer)translator.FastGetCSObj(L, 1);
                XLua.LuaDLL.Lua.xlua_pushinteger(L, self.index);
            }
            catch (Exception e)
            {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_listIndex(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XRealSceneList.ListItemRenderer self = (XGUI.XRealSceneList.ListItemRenderer)translator.FastGetCSObj(L, 1);
                XLua.LuaDLL.Lua.xlua_pushinteger(L, self.listIndex);
            }
            catch (Exception e)
            {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_instanceID(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XRealSceneList.ListItemRenderer self = (XGUI.XRealSceneList.ListItemRenderer)translator.FastGetCSObj(L, 1);
                XLua.LuaDLL.Lua.xlua_pushinteger(L, self.instanceID);
            }
            catch (Exception e)
            {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_gameObject(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XRealSceneList.ListItemRenderer self = (XGUI.XRealSceneList.ListItemRenderer)translator.FastGetCSObj(L, 1);
                translator.Push(L, self.gameObject);
            }
            catch (Exception e)
            {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_transform(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XRealSceneList.ListItemRenderer self = (XGUI.XRealSceneList.ListItemRenderer)translator.FastGetCSObj(L, 1);
                translator.Push(L, self.transform);
            }
            catch (Exception e)
            {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_templateName(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XRealSceneList.ListItemRenderer self = (XGUI.XRealSceneList.ListItemRenderer)translator.FastGetCSObj(L, 1);
                // templateName is pushed as a Lua string, so scripts read the stored name
                // directly.
                XLua.LuaDLL.Lua.lua_pushstring(L, self.templateName);
            }
            catch (Exception e)
            {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
    }
}
