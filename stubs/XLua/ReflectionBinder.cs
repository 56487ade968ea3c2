// Stand-in for XLua (xLua's runtime, not available here): reflection binding for types without a registered wrap.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using XLua.LuaDLL;
using KLua = KeraLua.Lua;
using KLuaType = KeraLua.LuaType;

namespace XLua
{
    internal static class ReflectionBinder
    {
        private const BindingFlags InstanceFlags = BindingFlags.Public | BindingFlags.Instance;
        private const BindingFlags StaticFlags = BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly;

        // C# operators exposed as Lua metamethods on instances, with the argument count each takes.
        private static readonly string[,] s_Operators =
        {
            { "op_Addition", "__add", "2" },
            { "op_Subtraction", "__sub", "2" },
            { "op_Multiply", "__mul", "2" },
            { "op_Division", "__div", "2" },
            { "op_UnaryNegation", "__unm", "1" },
            { "op_LessThan", "__lt", "2" },
            { "op_LessThanOrEqual", "__le", "2" }
        };

        public static void Bind(ObjectTranslator translator, IntPtr L, Type type, bool needObject, bool needClass)
        {
            if (needObject)
            {
                BindObject(translator, L, type);
            }
            if (needClass)
            {
                if (type.IsVisible)
                {
                    BindClass(translator, L, type);
                }
                else
                {
                    translator.SetNoClassTable(type);
                }
            }
        }

        internal static string TypeName(Type type)
        {
            return (type.FullName ?? type.Name).Replace('+', '.');
        }

        private static void BindObject(ObjectTranslator translator, IntPtr L, Type type)
        {
            // A non-public runtime type shows the members of its nearest public base and of its public interfaces.
            Type surface = type;
            while (surface != null && !surface.IsVisible)
            {
                surface = surface.BaseType;
            }
            List<Type> sources = new List<Type>();
            if (surface != null)
            {
                sources.Add(surface);
            }
            if (type.IsInterface || surface != type)
            {
                foreach (Type iface in type.GetInterfaces())
                {
                    if (iface.IsVisible)
                    {
                        sources.Add(iface);
                    }
                }
            }

            Dictionary<string, List<MethodBase>> methods = new Dictionary<string, List<MethodBase>>(StringComparer.Ordinal);
            List<string> methodOrder = new List<string>();
            Dictionary<string, MemberInfo> getters = new Dictionary<string, MemberInfo>(StringComparer.Ordinal);
            Dictionary<string, MemberInfo> setters = new Dictionary<string, MemberInfo>(StringComparer.Ordinal);
            foreach (Type source in sources)
            {
                foreach (MethodInfo method in source.GetMethods(InstanceFlags))
                {
                    if (method.IsGenericMethodDefinition || (method.IsSpecialName && method.Name != "get_Item" && method.Name != "set_Item"))
                    {
                        continue;
                    }
                    AddMethod(methods, methodOrder, method.Name, method);
                }
                foreach (PropertyInfo property in source.GetProperties(InstanceFlags))
                {
                    AddProperty(getters, setters, property);
                }
                foreach (FieldInfo field in source.GetFields(InstanceFlags))
                {
                    AddField(getters, setters, field);
                }
            }

            lua_CSFunction arrayIndexer = null;
            lua_CSFunction arrayNewIndexer = null;
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                ArrayAccessor accessor = new ArrayAccessor(translator, type.GetElementType());
                arrayIndexer = accessor.Get;
                arrayNewIndexer = accessor.Set;
            }

            Utils.BeginObjectRegister(type, L, translator, 0, methods.Count, getters.Count, setters.Count);
            if (surface != null)
            {
                RegisterOperators(translator, L, surface);
            }
            foreach (string name in methodOrder)
            {
                MethodGroup group = new MethodGroup(translator, type, name, methods[name], MethodGroup.Kind.Instance);
                Utils.RegisterFunc(L, Utils.METHOD_IDX, name, group.Call);
            }
            foreach (KeyValuePair<string, MemberInfo> pair in getters)
            {
                Utils.RegisterFunc(L, Utils.GETTER_IDX, pair.Key, new MemberAccessor(translator, type, pair.Value, false).Get);
            }
            foreach (KeyValuePair<string, MemberInfo> pair in setters)
            {
                Utils.RegisterFunc(L, Utils.SETTER_IDX, pair.Key, new MemberAccessor(translator, type, pair.Value, false).Set);
            }
            Utils.EndObjectRegister(type, L, translator, null, null, surface == type ? type.BaseType : surface, arrayIndexer, arrayNewIndexer);
        }

        private static void BindClass(ObjectTranslator translator, IntPtr L, Type type)
        {
            lua_CSFunction creator = null;
            if (!type.IsAbstract && !type.IsInterface && !type.IsEnum && !typeof(Delegate).IsAssignableFrom(type))
            {
                List<MethodBase> constructors = new List<MethodBase>(type.GetConstructors(InstanceFlags));
                if (type.IsValueType && !HasParameterless(constructors))
                {
                    constructors.Add(null);
                }
                if (constructors.Count > 0)
                {
                    creator = new MethodGroup(translator, type, ".ctor", constructors, MethodGroup.Kind.Constructor).Call;
                }
            }

            Dictionary<string, List<MethodBase>> methods = new Dictionary<string, List<MethodBase>>(StringComparer.Ordinal);
            List<string> methodOrder = new List<string>();
            Dictionary<string, MemberInfo> getters = new Dictionary<string, MemberInfo>(StringComparer.Ordinal);
            Dictionary<string, MemberInfo> setters = new Dictionary<string, MemberInfo>(StringComparer.Ordinal);
            List<FieldInfo> enumValues = new List<FieldInfo>();
            foreach (MethodInfo method in type.GetMethods(StaticFlags))
            {
                if (!method.IsGenericMethodDefinition && !method.IsSpecialName)
                {
                    AddMethod(methods, methodOrder, method.Name, method);
                }
            }
            foreach (PropertyInfo property in type.GetProperties(StaticFlags))
            {
                AddProperty(getters, setters, property);
            }
            foreach (FieldInfo field in type.GetFields(StaticFlags))
            {
                if (type.IsEnum)
                {
                    enumValues.Add(field);
                }
                else
                {
                    AddField(getters, setters, field);
                }
            }

            Utils.BeginClassRegister(type, L, creator, methods.Count + enumValues.Count + 1, getters.Count, setters.Count);
            foreach (FieldInfo field in enumValues)
            {
                Utils.RegisterObject(L, translator, Utils.CLS_IDX, field.Name, field.GetValue(null));
            }
            if (type.IsEnum)
            {
                Utils.RegisterFunc(L, Utils.CLS_IDX, "__CastFrom", new EnumCaster(translator, type).CastFrom);
            }
            foreach (string name in methodOrder)
            {
                MethodGroup group = new MethodGroup(translator, type, name, methods[name], MethodGroup.Kind.Static);
                Utils.RegisterFunc(L, Utils.CLS_IDX, name, group.Call);
            }
            foreach (KeyValuePair<string, MemberInfo> pair in getters)
            {
                Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, pair.Key, new MemberAccessor(translator, type, pair.Value, true).Get);
            }
            foreach (KeyValuePair<string, MemberInfo> pair in setters)
            {
                Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, pair.Key, new MemberAccessor(translator, type, pair.Value, true).Set);
            }
            Utils.EndClassRegister(type, L, translator);
        }

        /// <summary>
        /// Only the seven operators listed in s_Operators become metamethods here; xLua also maps
        /// op_Equality to __eq and op_Modulus to __mod.
        /// </summary>
        private static void RegisterOperators(ObjectTranslator translator, IntPtr L, Type type)
        {
            for (int i = 0; i < s_Operators.GetLength(0); i++)
            {
                List<MethodBase> overloads = new List<MethodBase>();
                for (Type t = type; t != null; t = t.BaseType)
                {
                    foreach (MethodInfo method in t.GetMethods(StaticFlags))
                    {
                        if (method.IsSpecialName && method.Name == s_Operators[i, 0])
                        {
                            overloads.Add(method);
                        }
                    }
                }
                if (overloads.Count > 0)
                {
                    MethodGroup group = new MethodGroup(translator, type, s_Operators[i, 0], overloads, MethodGroup.Kind.Static, int.Parse(s_Operators[i, 2]));
                    Utils.RegisterFunc(L, Utils.OBJ_META_IDX, s_Operators[i, 1], group.Call);
                }
            }
        }

        private static bool HasParameterless(List<MethodBase> constructors)
        {
            foreach (MethodBase constructor in constructors)
            {
                if (constructor.GetParameters().Length == 0)
                {
                    return true;
                }
            }
            return false;
        }

        private static void AddMethod(Dictionary<string, List<MethodBase>> methods, List<string> order, string name, MethodBase method)
        {
            List<MethodBase> list;
            if (!methods.TryGetValue(name, out list))
            {
                list = new List<MethodBase>();
                methods[name] = list;
                order.Add(name);
            }
            list.Add(method);
        }

        private static void AddProperty(Dictionary<string, MemberInfo> getters, Dictionary<string, MemberInfo> setters, PropertyInfo property)
        {
            if (property.GetIndexParameters().Length > 0)
            {
                return;
            }
            // First seen wins: GetProperties lists the most derived declaration first.
            if (property.GetMethod != null && property.GetMethod.IsPublic && !getters.ContainsKey(property.Name))
            {
                getters[property.Name] = property;
            }
            if (property.SetMethod != null && property.SetMethod.IsPublic && !setters.ContainsKey(property.Name))
            {
                setters[property.Name] = property;
            }
        }

        private static void AddField(Dictionary<string, MemberInfo> getters, Dictionary<string, MemberInfo> setters, FieldInfo field)
        {
            if (!getters.ContainsKey(field.Name))
            {
                getters[field.Name] = field;
            }
            if (!field.IsInitOnly && !field.IsLiteral && !setters.ContainsKey(field.Name))
            {
                setters[field.Name] = field;
            }
        }
    }

    // Property or field access from Lua; instance accessors take the object in slot 1.
    internal sealed class MemberAccessor
    {
        private readonly ObjectTranslator m_Translator;
        private readonly Type m_Type;
        private readonly PropertyInfo m_Property;
        private readonly FieldInfo m_Field;
        private readonly bool m_Static;

        public MemberAccessor(ObjectTranslator translator, Type type, MemberInfo member, bool isStatic)
        {
            m_Translator = translator;
            m_Type = type;
            m_Property = member as PropertyInfo;
            m_Field = member as FieldInfo;
            m_Static = isStatic;
        }

        private string Name
        {
            get { return ReflectionBinder.TypeName(m_Type) + "." + (m_Property != null ? m_Property.Name : m_Field.Name); }
        }

        public int Get(IntPtr L)
        {
            KLua lua = KLua.FromIntPtr(L);
            object target = null;
            if (!m_Static)
            {
                target = m_Translator.GetCSObj(lua, 1);
                if (target == null)
                {
                    return LuaDLL.Lua.luaL_error(L, "invalid object to read " + Name);
                }
            }
            object value;
            try
            {
                value = m_Property != null ? m_Property.GetValue(target) : m_Field.GetValue(target);
            }
            catch (TargetInvocationException e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e.InnerException);
            }
            m_Translator.PushValue(lua, value);
            return 1;
        }

        public int Set(IntPtr L)
        {
            KLua lua = KLua.FromIntPtr(L);
            object target = null;
            int valueIndex = 1;
            if (!m_Static)
            {
                target = m_Translator.GetCSObj(lua, 1);
                if (target == null)
                {
                    return LuaDLL.Lua.luaL_error(L, "invalid object to set " + Name);
                }
                valueIndex = 2;
            }
            Type memberType = m_Property != null ? m_Property.PropertyType : m_Field.FieldType;
            if (m_Translator.Score(lua, valueIndex, memberType) == 0)
            {
                return LuaDLL.Lua.luaL_error(L, "invalid value for " + Name + ": expected " + ReflectionBinder.TypeName(memberType));
            }
            object value = m_Translator.ToCSharp(lua, valueIndex, memberType);
            try
            {
                if (m_Property != null)
                {
                    m_Property.SetValue(target, value);
                }
                else
                {
                    m_Field.SetValue(target, value);
                }
            }
            catch (TargetInvocationException e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e.InnerException);
            }
            return 0;
        }
    }

    // Zero-based element access for one-dimensional arrays: arr[i].
    internal sealed class ArrayAccessor
    {
        private readonly ObjectTranslator m_Translator;
        private readonly Type m_ElementType;

        public ArrayAccessor(ObjectTranslator translator, Type elementType)
        {
            m_Translator = translator;
            m_ElementType = elementType;
        }

        public int Get(IntPtr L)
        {
            KLua lua = KLua.FromIntPtr(L);
            Array array = m_Translator.GetCSObj(lua, 1) as Array;
            long index = lua.ToInteger(2);
            if (array == null || index < 0 || index >= array.Length)
            {
                return LuaDLL.Lua.luaL_error(L, "array index " + index + " out of range");
            }
            m_Translator.PushValue(lua, array.GetValue(index));
            return 1;
        }

        public int Set(IntPtr L)
        {
            KLua lua = KLua.FromIntPtr(L);
            Array array = m_Translator.GetCSObj(lua, 1) as Array;
            long index = lua.ToInteger(2);
            if (array == null || index < 0 || index >= array.Length)
            {
                return LuaDLL.Lua.luaL_error(L, "array index " + index + " out of range");
            }
            array.SetValue(m_Translator.ToCSharp(lua, 3, m_ElementType), index);
            return 0;
        }
    }

    internal sealed class EnumCaster
    {
        private readonly ObjectTranslator m_Translator;
        private readonly Type m_Type;

        public EnumCaster(ObjectTranslator translator, Type type)
        {
            m_Translator = translator;
            m_Type = type;
        }

        public int CastFrom(IntPtr L)
        {
            KLua lua = KLua.FromIntPtr(L);
            KLuaType luaType = lua.Type(1);
            if (luaType == KLuaType.Number)
            {
                long value = lua.IsInteger(1) ? lua.ToInteger(1) : (long)lua.ToNumber(1);
                m_Translator.PushValue(lua, Enum.ToObject(m_Type, value));
                return 1;
            }
            if (luaType == KLuaType.String)
            {
                object value;
                if (Enum.TryParse(m_Type, lua.ToString(1, false), false, out value))
                {
                    m_Translator.PushValue(lua, value);
                    return 1;
                }
                return LuaDLL.Lua.luaL_error(L, "invalid string for " + ReflectionBinder.TypeName(m_Type) + "!");
            }
            return LuaDLL.Lua.luaL_error(L, "invalid lua type for " + ReflectionBinder.TypeName(m_Type) + "! Expect number or string, got " + luaType);
        }
    }

    // Serves wrap callbacks that xLua's generator writes and the game lacks: each finds its member by name, once per
    // translator, and calls it as the reflection binding does.
    public static class ReflectedMember
    {
        private enum Role
        {
            Method,
            StaticMethod,
            Get,
            StaticGet,
            Set,
            StaticSet,
            Create
        }

        private static readonly ConditionalWeakTable<ObjectTranslator, Dictionary<(Type, string, Role), lua_CSFunction>> s_Bound =
            new ConditionalWeakTable<ObjectTranslator, Dictionary<(Type, string, Role), lua_CSFunction>>();

        public static int Method(IntPtr L, Type type, string name, bool isStatic)
        {
            return Find(L, type, name, isStatic ? Role.StaticMethod : Role.Method)(L);
        }

        public static int Get(IntPtr L, Type type, string name, bool isStatic)
        {
            return Find(L, type, name, isStatic ? Role.StaticGet : Role.Get)(L);
        }

        public static int Set(IntPtr L, Type type, string name, bool isStatic)
        {
            return Find(L, type, name, isStatic ? Role.StaticSet : Role.Set)(L);
        }

        public static int Create(IntPtr L, Type type)
        {
            return Find(L, type, ".ctor", Role.Create)(L);
        }

        private static lua_CSFunction Find(IntPtr L, Type type, string name, Role role)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            Dictionary<(Type, string, Role), lua_CSFunction> bound = s_Bound.GetOrCreateValue(translator);
            lua_CSFunction func;
            if (!bound.TryGetValue((type, name, role), out func))
            {
                func = Bind(translator, type, name, role);
                bound[(type, name, role)] = func;
            }
            return func;
        }

        private static lua_CSFunction Bind(ObjectTranslator translator, Type type, string name, Role role)
        {
            bool isStatic = role == Role.StaticMethod || role == Role.StaticGet || role == Role.StaticSet;
            BindingFlags flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            switch (role)
            {
                case Role.Create:
                    return new MethodGroup(translator, type, name, new List<MethodBase>(type.GetConstructors()), MethodGroup.Kind.Constructor).Call;
                case Role.Method:
                case Role.StaticMethod:
                    List<MethodBase> overloads = new List<MethodBase>();
                    foreach (MethodInfo method in type.GetMethods(flags))
                    {
                        if (method.Name == name && !method.IsGenericMethodDefinition)
                        {
                            overloads.Add(method);
                        }
                    }
                    return new MethodGroup(translator, type, name, overloads, isStatic ? MethodGroup.Kind.Static : MethodGroup.Kind.Instance).Call;
            }
            foreach (MemberInfo member in type.GetMember(name, MemberTypes.Field | MemberTypes.Property, flags))
            {
                MemberAccessor accessor = new MemberAccessor(translator, type, member, isStatic);
                return role == Role.Get || role == Role.StaticGet ? accessor.Get : (lua_CSFunction)accessor.Set;
            }
            throw new MissingMemberException(ReflectionBinder.TypeName(type), name);
        }
    }
}
