// Stand-in for XLua (xLua's runtime, not available here): Utils, the registration calls the wraps make.
using System;
using XLua.LuaDLL;
using KLua = KeraLua.Lua;

namespace XLua
{
    public static class Utils
    {
        // Stack layout during an object registration: metatable, methods, getters, setters.
        public const int OBJ_META_IDX = -4;
        public const int METHOD_IDX = -3;
        public const int GETTER_IDX = -2;
        public const int SETTER_IDX = -1;

        // Stack layout during a class registration: class table, its metatable, static getters, static setters.
        // The getter/setter slots equal the object ones on purpose: some wraps use the object names here.
        public const int CLS_IDX = -4;
        public const int CLS_META_IDX = -3;
        public const int CLS_GETTER_IDX = -2;
        public const int CLS_SETTER_IDX = -1;

        /// <summary>
        /// meta_count and type_id go unused in this stub. Given a null type, xLua's version instead
        /// takes the metatable stored in the registry under type_id.
        /// </summary>
        public static void BeginObjectRegister(Type type, IntPtr L, ObjectTranslator translator, int meta_count, int method_count, int getter_count, int setter_count, int type_id = -1)
        {
            KLua lua = KLua.FromIntPtr(L);
            lua.CheckStack(10);
            translator.CreateTypeMetatable(lua, type);
            lua.CreateTable(0, Math.Max(method_count, 0));
            lua.CreateTable(0, Math.Max(getter_count, 0));
            lua.CreateTable(0, Math.Max(setter_count, 0));
        }

        public static void EndObjectRegister(Type type, IntPtr L, ObjectTranslator translator, lua_CSFunction csIndexer, lua_CSFunction csNewIndexer, Type base_type, lua_CSFunction arrayIndexer, lua_CSFunction arrayNewIndexer)
        {
            KLua lua = KLua.FromIntPtr(L);
            int mt = lua.GetTop() - 3;
            translator.FinishObjectMetatable(lua, type, mt, base_type ?? type.BaseType, csIndexer, csNewIndexer, arrayIndexer, arrayNewIndexer);
            translator.SetTypeMetatable(lua, type, mt);
            lua.SetTop(mt - 1);
        }

        public static void BeginClassRegister(Type type, IntPtr L, lua_CSFunction creator, int class_field_count, int static_getter_count, int static_setter_count)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            KLua lua = KLua.FromIntPtr(L);
            lua.CheckStack(10);
            lua.CreateTable(0, Math.Max(class_field_count, 0) + 1);
            int cls = lua.GetTop();
            lua.PushString("UnderlyingSystemType");
            translator.PushValue(lua, type);
            lua.RawSet(cls);
            lua.CreateTable(0, 3);
            if (creator != null)
            {
                lua.PushString("__call");
                translator.PushFunction(lua, creator);
                lua.RawSet(cls + 1);
            }
            lua.CreateTable(0, Math.Max(static_getter_count, 0));
            lua.CreateTable(0, Math.Max(static_setter_count, 0));
        }

        public static void EndClassRegister(Type type, IntPtr L, ObjectTranslator translator)
        {
            KLua lua = KLua.FromIntPtr(L);
            int cls = lua.GetTop() - 3;
            translator.FinishClassMetatable(lua, type, cls);
            translator.SetClassTable(lua, type, cls);
            lua.SetTop(cls - 1);
        }

        public static void RegisterFunc(IntPtr L, int idx, string name, lua_CSFunction func)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            KLua lua = KLua.FromIntPtr(L);
            idx = lua.AbsIndex(idx);
            lua.PushString(name);
            translator.PushFunction(lua, func);
            lua.RawSet(idx);
        }

        public static void RegisterObject(IntPtr L, ObjectTranslator translator, int idx, string name, object obj)
        {
            KLua lua = KLua.FromIntPtr(L);
            idx = lua.AbsIndex(idx);
            lua.PushString(name);
            translator.PushValue(lua, obj);
            lua.RawSet(idx);
        }
    }
}
