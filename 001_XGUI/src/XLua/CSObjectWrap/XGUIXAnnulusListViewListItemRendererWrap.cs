/*
 * Exposes the nested XGUI.XAnnulusListView.ListItemRenderer type to Lua through xLua, with the
 * same callback pattern as the other wrappers. Each callback looks up the state's
 * ObjectTranslator, reads the renderer from slot 1 and any arguments from the following slots, and
 * turns exceptions into Lua errors. Lua can call SetData and Destroy and read six members. Only
 * offset and recyclePos can be assigned.
 */
using System;
using XLua;

namespace XLua.CSObjectWrap
{
    public class XGUIXAnnulusListViewListItemRendererWrap
    {
        public static void __Register(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            Type type = typeof(XGUI.XAnnulusListView.ListItemRenderer);
            // The counts 0, 2, 6 and 2 match the metamethod, method, getter and setter
            // registrations below, so they must change together when a member is added or removed.
            Utils.BeginObjectRegister(type, L, translator, 0, 2, 6, 2, -1);

            Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetData", new LuaDLL.lua_CSFunction(_m_SetData));
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "Destroy", new LuaDLL.lua_CSFunction(_m_Destroy));

            // index, instanceID, gameObject and transform are registered only as getters, so a Lua
            // assignment to any of them finds no setter entry.
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "index", new LuaDLL.lua_CSFunction(_g_get_index));
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "instanceID", new LuaDLL.lua_CSFunction(_g_get_instanceID));
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "gameObject", new LuaDLL.lua_CSFunction(_g_get_gameObject));
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "transform", new LuaDLL.lua_CSFunction(_g_get_transform));
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "offset", new LuaDLL.lua_CSFunction(_g_get_offset));
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "recyclePos", new LuaDLL.lua_CSFunction(_g_get_recyclePos));

            // offset and recyclePos are the only members with setters, so they are the only ones
            // Lua can assign.
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "offset", new LuaDLL.lua_CSFunction(_s_set_offset));
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "recyclePos", new LuaDLL.lua_CSFunction(_s_set_recyclePos));

            Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

            // Registers __CreateInstance as the constructor, with no static getters or setters.
            Utils.BeginClassRegister(type, L, new LuaDLL.lua_CSFunction(__CreateInstance), 1, 0, 0);
            Utils.EndClassRegister(type, L, translator);
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int __CreateInstance(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Only the call with no arguments creates a renderer. The one stack slot is the
                // class value the call was made on.
                if (LuaDLL.Lua.lua_gettop(L) == 1)
                {
                    XGUI.XAnnulusListView.ListItemRenderer result = new XGUI.XAnnulusListView.ListItemRenderer();
                    translator.Push(L, result);
                    return 1;
                }
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            // Reached when any arguments are passed, for example ListItemRenderer(5), because no
            // constructor overloads are mapped.
            return LuaDLL.Lua.luaL_error(L, "invalid arguments to XGUI.XAnnulusListView.ListItemRenderer constructor!");
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_SetData(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // A wrong or missing object in slot 1 throws in the cast or the call, and the
                // catch converts that into a Lua error.
                XGUI.XAnnulusListView.ListItemRenderer target = (XGUI.XAnnulusListView.ListItemRenderer)translator.FastGetCSObj(L, 1);
                // The argument order is fixed: renderer:SetData(4, go) puts 4 in slot 2 as the int
                // index and go in slot 3.
                int index = LuaDLL.Lua.xlua_tointeger(L, 2);
                // GetObject is asked for a GameObject, and the cast throws if slot 3 holds some
                // other kind of object.
                UnityEngine.GameObject go = (UnityEngine.GameObject)translator.GetObject(L, 3, typeof(UnityEngine.GameObject));
                target.SetData(index, go);
                // SetData has no return value, so the callback returns 0 and Lua receives nothing.
                return 0;
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Destroy(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XAnnulusListView.ListItemRenderer target = (XGUI.XAnnulusListView.ListItemRenderer)translator.FastGetCSObj(L, 1);
                // Destroy is forwarded to the renderer without arguments, and the callback reports
                // no results.
                target.Destroy();
                return 0;
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_index(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XAnnulusListView.ListItemRenderer target = (XGUI.XAnnulusListView.ListItemRenderer)translator.FastGetCSObj(L, 1);
                // The int index is pushed as a Lua integer.
                LuaDLL.Lua.xlua_pushinteger(L, target.index);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_instanceID(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XAnnulusListView.ListItemRenderer target = (XGUI.XAnnulusListView.ListItemRenderer)translator.FastGetCSObj(L, 1);
                // instanceID is also an int and is pushed as a Lua integer.
                LuaDLL.Lua.xlua_pushinteger(L, target.instanceID);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_gameObject(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XAnnulusListView.ListItemRenderer target = (XGUI.XAnnulusListView.ListItemRenderer)translator.FastGetCSObj(L, 1);
                // Unity objects go through the generic push, which hands Lua a reference to the
                // same GameObject.
                translator.Push(L, target.gameObject);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_transform(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XAnnulusListView.ListItemRenderer target = (XGUI.XAnnulusListView.ListItemRenderer)translator.FastGetCSObj(L, 1);
                // transform also goes through the generic object push.
                translator.Push(L, target.transform);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_offset(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XAnnulusListView.ListItemRenderer target = (XGUI.XAnnulusListView.ListItemRenderer)translator.FastGetCSObj(L, 1);
                // offset is a Vector2 struct, so it uses the translator's Vector2-specific push.
                translator.PushUnityEngineVector2(L, target.offset);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_recyclePos(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XAnnulusListView.ListItemRenderer target = (XGUI.XAnnulusListView.ListItemRenderer)translator.FastGetCSObj(L, 1);
                // recyclePos is a Vector3 struct, so it uses the Vector3-specific push.
                translator.PushUnityEngineVector3(L, target.recyclePos);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_offset(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XAnnulusListView.ListItemRenderer target = (XGUI.XAnnulusListView.ListItemRenderer)translator.FastGetCSObj(L, 1);
                UnityEngine.Vector2 value;
                // Slot 2 is converted into a Vector2 and then copied into the offset field.
                translator.Get(L, 2, out value);
                target.offset = value;
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }

        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_recyclePos(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XGUI.XAnnulusListView.ListItemRenderer target = (XGUI.XAnnulusListView.ListItemRenderer)translator.FastGetCSObj(L, 1);
                UnityEngine.Vector3 value;
                // Slot 2 is converted into a Vector3 before it is stored into recyclePos.
                translator.Get(L, 2, out value);
                target.recyclePos = value;
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
    }
}
