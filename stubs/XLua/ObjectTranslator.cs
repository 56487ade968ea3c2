// Stand-in for XLua (xLua's runtime, not available here): ObjectTranslator core (C# function dispatch, object handles, metatables, type loading).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using KeraLua;
using XLua.LuaDLL;
using KLua = KeraLua.Lua;
using KLuaType = KeraLua.LuaType;

namespace XLua
{
    public partial class ObjectTranslator
    {
        // Key of the type id stored in every metatable this translator makes; it tells our userdata apart.
        private static readonly IntPtr s_TypeTag = Marshal.AllocHGlobal(8);
        // The only native entry point: a C closure whose upvalue 1 is the id of the C# function to run.
        private static readonly KeraLua.LuaFunction s_Dispatcher = Dispatch;

        private readonly LuaEnv m_Env;
        private readonly List<lua_CSFunction> m_Functions = new List<lua_CSFunction>();
        private readonly List<object> m_Objects = new List<object>();
        private readonly Stack<int> m_FreeSlots = new Stack<int>();
        private readonly Dictionary<object, int> m_ReferenceSlots = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
        private readonly Dictionary<object, int> m_EnumSlots = new Dictionary<object, int>();
        private readonly Dictionary<Type, Action<IntPtr>> m_DelayLoaders = new Dictionary<Type, Action<IntPtr>>();
        private readonly Dictionary<Type, Func<int, LuaEnv, LuaBase>> m_BridgeCreators = new Dictionary<Type, Func<int, LuaEnv, LuaBase>>();
        private readonly Dictionary<Type, int> m_Metatables = new Dictionary<Type, int>();
        private readonly Dictionary<Type, int> m_ClassTables = new Dictionary<Type, int>();
        private readonly HashSet<Type> m_Loading = new HashSet<Type>();
        private readonly Dictionary<string, Type> m_TypeNames = new Dictionary<string, Type>();
        private int m_NextTypeId = 1;

        private readonly Dictionary<lua_CSFunction, int> m_PushedFunctions = new Dictionary<lua_CSFunction, int>();
        private readonly int m_GcId;
        private int m_ToStringRef;
        private int m_EqRef;
        private int m_CacheRef;
        private int m_WrapRef;

        internal int ErrorHandlerRef;
        internal int GetRef;
        internal int HasRef;
        internal int SetRef;
        internal int GetPathRef;
        internal int SetPathRef;
        internal int CallMemberRef;
        private int m_ObjIndexRef;
        private int m_ObjNewIndexRef;
        private int m_ClsIndexRef;
        private int m_ClsNewIndexRef;

        internal ObjectTranslator(LuaEnv env, KLua lua)
        {
            m_Env = env;
            m_GcId = RegisterFunction(OnGc);

            // Weak-valued cache: slot -> userdata, so one C# object keeps one userdata while Lua holds it.
            lua.NewTable();
            lua.NewTable();
            lua.PushString("v");
            lua.SetField(-2, "__mode");
            lua.SetMetaTable(-2);
            m_CacheRef = lua.Ref(LuaRegistry.Index);
        }

        internal void InitRuntime(KLua lua)
        {
            int top = lua.GetTop();
            byte[] source = Encoding.UTF8.GetBytes(RuntimeScript.Source);
            Check(lua, lua.LoadBuffer(source, RuntimeScript.ChunkName));
            lua.PushLightUserData(LuaDLL.Lua.ErrorSentinel);
            lua.NewTable();
            PushRawFunctionId(lua, RegisterFunction(ImportType));
            lua.SetField(-2, "import_type");
            PushRawFunctionId(lua, RegisterFunction(Log));
            lua.SetField(-2, "log");
            PushRawFunctionId(lua, RegisterFunction(m_Env.LoadFromCustomLoaders));
            lua.SetField(-2, "load_custom");
            lua.PushString(RuntimeScript.UtilSource);
            Check(lua, lua.PCall(3, 1, 0));
            m_WrapRef = TakeField(lua, "wrap");
            ErrorHandlerRef = TakeField(lua, "errorhandler");
            GetRef = TakeField(lua, "get");
            HasRef = TakeField(lua, "has");
            SetRef = TakeField(lua, "set");
            GetPathRef = TakeField(lua, "getpath");
            SetPathRef = TakeField(lua, "setpath");
            CallMemberRef = TakeField(lua, "callmember");
            m_ObjIndexRef = TakeField(lua, "objindex");
            m_ObjNewIndexRef = TakeField(lua, "objnewindex");
            m_ClsIndexRef = TakeField(lua, "clsindex");
            m_ClsNewIndexRef = TakeField(lua, "clsnewindex");
            lua.SetTop(top);
            PushFunction(lua, OnToString);
            m_ToStringRef = lua.Ref(LuaRegistry.Index);
            PushFunction(lua, OnEq);
            m_EqRef = lua.Ref(LuaRegistry.Index);
        }

        private static int TakeField(KLua lua, string name)
        {
            lua.GetField(-1, name);
            return lua.Ref(LuaRegistry.Index);
        }

        // ---- C# functions handed to Lua ----

        private static int Dispatch(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                if (translator == null)
                {
                    return 0;
                }
                KLua lua = KLua.FromIntPtr(L);
                int id = (int)lua.ToInteger(KLua.UpValueIndex(1));
                return translator.m_Functions[id](L);
            }
            catch (Exception e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
        }

        internal int RegisterFunction(lua_CSFunction function)
        {
            m_Functions.Add(function);
            return m_Functions.Count - 1;
        }

        internal void PushRawFunctionId(KLua lua, int id)
        {
            lua.PushInteger(id);
            lua.PushCClosure(s_Dispatcher, 1);
        }

        // Pushes f wrapped in the Lua closure that turns a luaL_error result into a real Lua error.
        internal void PushFunction(KLua lua, lua_CSFunction function)
        {
            lua.CheckStack(4);
            lua.RawGetInteger(LuaRegistry.Index, m_WrapRef);
            PushRawFunctionId(lua, RegisterFunction(function));
            CallHelper(lua, 1);
        }

        // A lua_CSFunction pushed as a value: one wrapped closure per delegate, kept in the registry.
        private void PushCSFunctionObject(KLua lua, lua_CSFunction function)
        {
            int reference;
            if (!m_PushedFunctions.TryGetValue(function, out reference))
            {
                PushFunction(lua, function);
                reference = lua.Ref(LuaRegistry.Index);
                m_PushedFunctions[function] = reference;
            }
            lua.RawGetInteger(LuaRegistry.Index, reference);
        }

        private int ImportType(IntPtr L)
        {
            KLua lua = KLua.FromIntPtr(L);
            string name = LuaDLL.Lua.lua_tostring(L, 1);
            Type type = name == null ? null : FindType(name);
            if (type == null)
            {
                lua.PushNil();
            }
            else
            {
                PushClassTable(L, type);
            }
            return 1;
        }

        private int Log(IntPtr L)
        {
            UnityEngine.Debug.Log("LUA: " + LuaDLL.Lua.lua_tostring(L, 1));
            return 0;
        }

        internal Type FindType(string fullName)
        {
            Type type;
            if (m_TypeNames.TryGetValue(fullName, out type))
            {
                return type;
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                try
                {
                    type = assembly.GetType(fullName, false);
                }
                catch (Exception)
                {
                    type = null;
                }
                if (type != null)
                {
                    break;
                }
            }
            m_TypeNames[fullName] = type;
            return type;
        }

        // ---- object handles ----

        private int OnGc(IntPtr L)
        {
            KLua lua = KLua.FromIntPtr(L);
            int slot = GetSlot(lua, 1);
            if (slot >= 0)
            {
                ReleaseSlot(slot);
            }
            return 0;
        }

        private int OnToString(IntPtr L)
        {
            KLua lua = KLua.FromIntPtr(L);
            object o = GetCSObj(lua, 1);
            lua.PushString(o != null ? o.ToString() + ": " + o.GetHashCode() : "<invalid c# object>");
            return 1;
        }

        private int OnEq(IntPtr L)
        {
            KLua lua = KLua.FromIntPtr(L);
            lua.PushBoolean(Equals(GetCSObj(lua, 1), GetCSObj(lua, 2)));
            return 1;
        }

        private int AllocSlot(object o)
        {
            if (m_FreeSlots.Count > 0)
            {
                int slot = m_FreeSlots.Pop();
                m_Objects[slot] = o;
                return slot;
            }
            m_Objects.Add(o);
            return m_Objects.Count - 1;
        }

        private void ReleaseSlot(int slot)
        {
            if (slot >= m_Objects.Count)
            {
                return;
            }
            object o = m_Objects[slot];
            m_Objects[slot] = null;
            m_FreeSlots.Push(slot);
            if (o == null)
            {
                return;
            }
            Dictionary<object, int> map = SlotMapFor(o.GetType());
            int current;
            if (map != null && map.TryGetValue(o, out current) && current == slot)
            {
                map.Remove(o);
            }
        }

        private Dictionary<object, int> SlotMapFor(Type type)
        {
            if (type.IsEnum)
            {
                return m_EnumSlots;
            }
            return type.IsValueType ? null : m_ReferenceSlots;
        }

        // Slot of one of our userdata at idx, or -1.
        private int GetSlot(KLua lua, int idx)
        {
            idx = lua.AbsIndex(idx);
            if (lua.Type(idx) != KLuaType.UserData || !lua.GetMetaTable(idx))
            {
                return -1;
            }
            lua.PushLightUserData(s_TypeTag);
            bool ours = lua.RawGet(-2) == KLuaType.Number;
            lua.Pop(2);
            if (!ours)
            {
                return -1;
            }
            return Marshal.ReadInt32(lua.ToUserData(idx));
        }

        internal object GetCSObj(KLua lua, int idx)
        {
            int slot = GetSlot(lua, idx);
            return slot >= 0 && slot < m_Objects.Count ? m_Objects[slot] : null;
        }

        public object FastGetCSObj(IntPtr L, int index)
        {
            return GetCSObj(KLua.FromIntPtr(L), index);
        }

        /// <summary>
        /// In this stub Push converts null, primitives, strings, decimal, byte arrays, LuaBase and
        /// lua_CSFunction values to their Lua forms through PushValue, exactly as PushAny does. In
        /// xLua, Push turns any non-null object into a userdata, and only PushAny makes those
        /// conversions.
        /// </summary>
        public void Push(IntPtr L, object o)
        {
            PushValue(KLua.FromIntPtr(L), o);
        }

        public void PushAny(IntPtr L, object o)
        {
            PushValue(KLua.FromIntPtr(L), o);
        }

        internal void PushValue(KLua lua, object o)
        {
            if (o == null)
            {
                lua.PushNil();
                return;
            }
            Type type = o.GetType();
            if (type.IsPrimitive)
            {
                switch (Type.GetTypeCode(type))
                {
                    case TypeCode.Boolean:
                        lua.PushBoolean((bool)o);
                        return;
                    case TypeCode.Char:
                    case TypeCode.SByte:
                    case TypeCode.Byte:
                    case TypeCode.Int16:
                    case TypeCode.UInt16:
                    case TypeCode.Int32:
                    case TypeCode.UInt32:
                    case TypeCode.Int64:
                        lua.PushInteger(Convert.ToInt64(o));
                        return;
                    case TypeCode.UInt64:
                        lua.PushInteger(unchecked((long)(ulong)o));
                        return;
                    case TypeCode.Single:
                        lua.PushNumber((float)o);
                        return;
                    case TypeCode.Double:
                        lua.PushNumber((double)o);
                        return;
                }
                if (o is IntPtr)
                {
                    lua.PushLightUserData((IntPtr)o);
                    return;
                }
            }
            string s = o as string;
            if (s != null)
            {
                lua.PushString(s);
                return;
            }
            if (o is decimal)
            {
                lua.PushNumber((double)(decimal)o);
                return;
            }
            byte[] bytes = o as byte[];
            if (bytes != null)
            {
                lua.PushBuffer(bytes);
                return;
            }
            LuaBase luaBase = o as LuaBase;
            if (luaBase != null)
            {
                luaBase.push(lua.Handle);
                return;
            }
            lua_CSFunction function = o as lua_CSFunction;
            if (function != null)
            {
                PushCSFunctionObject(lua, function);
                return;
            }
            if (type.IsEnum)
            {
                PushUserdata(lua, o, m_EnumSlots);
            }
            else if (type.IsValueType)
            {
                PushUserdata(lua, o, null);
            }
            else
            {
                Delegate d = o as Delegate;
                LuaFunction luaFunction;
                if (d != null && m_DelegateFunctions.TryGetValue(d, out luaFunction))
                {
                    luaFunction.push(lua.Handle);
                    return;
                }
                PushUserdata(lua, o, m_ReferenceSlots);
            }
        }

        private void PushUserdata(KLua lua, object o, Dictionary<object, int> slots)
        {
            lua.CheckStack(8);
            int metatable = GetMetatableRef(lua, o.GetType());
            int slot;
            if (slots != null && slots.TryGetValue(o, out slot))
            {
                lua.RawGetInteger(LuaRegistry.Index, m_CacheRef);
                if (lua.RawGetInteger(-1, slot) == KLuaType.UserData)
                {
                    lua.Remove(-2);
                    return;
                }
                // The old userdata is awaiting its finalizer: give the object a fresh slot.
                lua.Pop(2);
            }
            slot = AllocSlot(o);
            if (slots != null)
            {
                slots[o] = slot;
            }
            IntPtr memory = lua.NewUserData(sizeof(int));
            Marshal.WriteInt32(memory, slot);
            lua.RawGetInteger(LuaRegistry.Index, metatable);
            lua.SetMetaTable(-2);
            if (slots != null)
            {
                lua.RawGetInteger(LuaRegistry.Index, m_CacheRef);
                lua.PushCopy(-2);
                lua.RawSetInteger(-2, slot);
                lua.Pop(1);
            }
        }

        // ---- metatables and class tables ----

        private int GetMetatableRef(KLua lua, Type type)
        {
            int reference;
            if (m_Metatables.TryGetValue(type, out reference))
            {
                return reference;
            }
            EnsureLoaded(lua.Handle, type);
            if (m_Metatables.TryGetValue(type, out reference))
            {
                return reference;
            }
            throw new InvalidOperationException("no Lua binding could be made for " + type.FullName);
        }

        internal void PushClassTable(IntPtr L, Type type)
        {
            KLua lua = KLua.FromIntPtr(L);
            EnsureLoaded(L, type);
            int reference;
            if (m_ClassTables.TryGetValue(type, out reference))
            {
                lua.RawGetInteger(LuaRegistry.Index, reference);
            }
            else
            {
                lua.PushNil();
            }
        }

        // Runs the type's wrap loader once, or binds it by reflection, filling whichever half is missing.
        internal void EnsureLoaded(IntPtr L, Type type)
        {
            bool needObject = !m_Metatables.ContainsKey(type);
            bool needClass = !m_ClassTables.ContainsKey(type);
            if ((!needObject && !needClass) || m_Loading.Contains(type))
            {
                return;
            }
            KLua lua = KLua.FromIntPtr(L);
            int top = lua.GetTop();
            m_Loading.Add(type);
            try
            {
                lua.CheckStack(40);
                Action<IntPtr> loader;
                if (m_DelayLoaders.TryGetValue(type, out loader))
                {
                    m_DelayLoaders.Remove(type);
                    loader(L);
                    needObject = !m_Metatables.ContainsKey(type);
                    needClass = !m_ClassTables.ContainsKey(type);
                }
                if (needObject || needClass)
                {
                    ReflectionBinder.Bind(this, L, type, needObject, needClass);
                }
            }
            finally
            {
                lua.SetTop(top);
                m_Loading.Remove(type);
            }
        }

        // Pushes a fresh metatable for instances of type.
        internal void CreateTypeMetatable(KLua lua, Type type)
        {
            lua.CheckStack(6);
            lua.CreateTable(0, 8);
            int mt = lua.GetTop();
            lua.PushLightUserData(s_TypeTag);
            lua.PushInteger(m_NextTypeId++);
            lua.RawSet(mt);
            lua.PushString("__name");
            lua.PushString(type.FullName ?? type.Name);
            lua.RawSet(mt);
            lua.PushString("__gc");
            PushRawFunctionId(lua, m_GcId);
            lua.RawSet(mt);
            lua.PushString("__tostring");
            lua.RawGetInteger(LuaRegistry.Index, m_ToStringRef);
            lua.RawSet(mt);
            if (type.IsValueType)
            {
                lua.PushString("__eq");
                lua.RawGetInteger(LuaRegistry.Index, m_EqRef);
                lua.RawSet(mt);
            }
            if (typeof(Delegate).IsAssignableFrom(type) && type != typeof(Delegate) && type != typeof(MulticastDelegate))
            {
                MethodInfo invoke = type.GetMethod("Invoke");
                if (invoke != null)
                {
                    lua.PushString("__call");
                    PushFunction(lua, new MethodGroup(this, type, "Invoke", new MethodBase[] { invoke }, MethodGroup.Kind.Instance).Call);
                    lua.RawSet(mt);
                }
            }
        }

        internal void SetTypeMetatable(KLua lua, Type type, int index)
        {
            lua.PushCopy(index);
            m_Metatables[type] = lua.Ref(LuaRegistry.Index);
        }

        // Non-public types get no class table (the registry slot -1, LUA_REFNIL, reads as nil).
        internal void SetNoClassTable(Type type)
        {
            m_ClassTables[type] = -1;
        }

        internal void SetClassTable(KLua lua, Type type, int index)
        {
            lua.PushCopy(index);
            m_ClassTables[type] = lua.Ref(LuaRegistry.Index);
        }

        // Builds __index / __newindex for the object metatable at mt from the three member tables.
        internal void FinishObjectMetatable(KLua lua, Type type, int mt, Type baseType, lua_CSFunction csIndexer, lua_CSFunction csNewIndexer, lua_CSFunction arrayIndexer, lua_CSFunction arrayNewIndexer)
        {
            int methods = mt + 1;
            int getters = mt + 2;
            int setters = mt + 3;
            lua.CheckStack(10);

            lua.PushString("__index");
            lua.RawGetInteger(LuaRegistry.Index, m_ObjIndexRef);
            lua.PushCopy(methods);
            lua.PushCopy(getters);
            PushFunction(lua, MakeBaseLoader(baseType, "__index"));
            PushOptionalFunction(lua, arrayIndexer);
            PushOptionalFunction(lua, csIndexer);
            CallHelper(lua, 5);
            lua.RawSet(mt);

            lua.PushString("__newindex");
            lua.RawGetInteger(LuaRegistry.Index, m_ObjNewIndexRef);
            lua.PushCopy(setters);
            PushFunction(lua, MakeBaseLoader(baseType, "__newindex"));
            PushOptionalFunction(lua, arrayNewIndexer);
            PushOptionalFunction(lua, csNewIndexer);
            lua.PushString(type.FullName ?? type.Name);
            CallHelper(lua, 5);
            lua.RawSet(mt);
        }

        // Sets up the class metatable at meta (class table at meta - 1, static getters/setters after it).
        internal void FinishClassMetatable(KLua lua, Type type, int cls)
        {
            int meta = cls + 1;
            int getters = cls + 2;
            int setters = cls + 3;
            lua.CheckStack(10);

            lua.PushString("__index");
            lua.RawGetInteger(LuaRegistry.Index, m_ClsIndexRef);
            lua.PushCopy(getters);
            PushFunction(lua, MakeNestedTypeLookup(type));
            PushFunction(lua, MakeBaseClassLoader(type.BaseType));
            CallHelper(lua, 3);
            lua.RawSet(meta);

            lua.PushString("__newindex");
            lua.RawGetInteger(LuaRegistry.Index, m_ClsNewIndexRef);
            lua.PushCopy(setters);
            PushFunction(lua, MakeBaseClassLoader(type.BaseType));
            lua.PushString(type.FullName ?? type.Name);
            CallHelper(lua, 3);
            lua.RawSet(meta);

            lua.PushCopy(meta);
            lua.SetMetaTable(cls);
        }

        private void PushOptionalFunction(KLua lua, lua_CSFunction function)
        {
            if (function == null)
            {
                lua.PushNil();
            }
            else
            {
                PushFunction(lua, function);
            }
        }

        private static void CallHelper(KLua lua, int args)
        {
            Check(lua, lua.PCall(args, 1, 0));
        }

        // A failed load or call leaves its message on top of the stack: it is taken off and thrown.
        private static void Check(KLua lua, LuaStatus status)
        {
            if (status != LuaStatus.OK)
            {
                string msg = lua.ToString(-1, false);
                lua.Pop(1);
                throw new LuaException(msg);
            }
        }

        private lua_CSFunction MakeBaseLoader(Type baseType, string field)
        {
            return (IntPtr L) =>
            {
                KLua lua = KLua.FromIntPtr(L);
                if (baseType == null)
                {
                    lua.PushNil();
                    return 1;
                }
                lua.RawGetInteger(LuaRegistry.Index, GetMetatableRef(lua, baseType));
                lua.PushString(field);
                lua.RawGet(-2);
                lua.Remove(-2);
                return 1;
            };
        }

        private lua_CSFunction MakeBaseClassLoader(Type baseType)
        {
            return (IntPtr L) =>
            {
                if (baseType == null)
                {
                    KLua.FromIntPtr(L).PushNil();
                }
                else
                {
                    PushClassTable(L, baseType);
                }
                return 1;
            };
        }

        private lua_CSFunction MakeNestedTypeLookup(Type type)
        {
            return (IntPtr L) =>
            {
                string name = LuaDLL.Lua.lua_tostring(L, 1);
                Type nested = name == null ? null : type.GetNestedType(name, BindingFlags.Public);
                if (nested == null)
                {
                    KLua.FromIntPtr(L).PushNil();
                }
                else
                {
                    PushClassTable(L, nested);
                }
                return 1;
            };
        }

        // ---- registration entry points the generated code calls ----

        public void DelayWrapLoader(Type type, Action<IntPtr> loader)
        {
            m_DelayLoaders[type] = loader;
        }

        public void AddInterfaceBridgeCreator(Type type, Func<int, LuaEnv, LuaBase> creator)
        {
            m_BridgeCreators[type] = creator;
        }

        internal void ReleaseAll()
        {
            m_Functions.Clear();
            m_Objects.Clear();
            m_FreeSlots.Clear();
            m_ReferenceSlots.Clear();
            m_EnumSlots.Clear();
            m_Metatables.Clear();
            m_ClassTables.Clear();
            m_DelegateCache.Clear();
            m_PushedFunctions.Clear();
        }
    }
}
