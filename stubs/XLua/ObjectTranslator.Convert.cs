// Stand-in for XLua (xLua's runtime, not available here): ObjectTranslator conversions from Lua values to C# (GetObject, Get, Assignable, GetDelegate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using KeraLua;
using KLua = KeraLua.Lua;
using KLuaType = KeraLua.LuaType;

namespace XLua
{
    public partial class ObjectTranslator
    {
        // Delegates made over Lua functions: the function they call (pushed back as itself), and a
        // weak cache so one Lua function gives one delegate per delegate type.
        private readonly ConditionalWeakTable<Delegate, LuaFunction> m_DelegateFunctions = new ConditionalWeakTable<Delegate, LuaFunction>();
        private readonly Dictionary<DelegateKey, WeakReference<Delegate>> m_DelegateCache = new Dictionary<DelegateKey, WeakReference<Delegate>>();

        private struct DelegateKey : IEquatable<DelegateKey>
        {
            public IntPtr Function;
            public Type Type;

            public bool Equals(DelegateKey other)
            {
                return Function == other.Function && Type == other.Type;
            }

            public override bool Equals(object obj)
            {
                return obj is DelegateKey && Equals((DelegateKey)obj);
            }

            public override int GetHashCode()
            {
                return Function.GetHashCode() * 31 + Type.GetHashCode();
            }
        }

        public object GetObject(IntPtr L, int index, Type type)
        {
            KLua lua = KLua.FromIntPtr(L);
            return ToCSharp(lua, lua.AbsIndex(index), type);
        }

        public void Get<T>(IntPtr L, int index, out T v)
        {
            object o = GetObject(L, index, typeof(T));
            v = o == null ? default(T) : (T)o;
        }

        public bool Assignable<T>(IntPtr L, int index)
        {
            KLua lua = KLua.FromIntPtr(L);
            return Assignable(lua, lua.AbsIndex(index), typeof(T));
        }

        public T GetDelegate<T>(IntPtr L, int index) where T : class
        {
            KLua lua = KLua.FromIntPtr(L);
            index = lua.AbsIndex(index);
            switch (lua.Type(index))
            {
                case KLuaType.Function:
                    return CreateDelegate(lua, index, typeof(T)) as T;
                case KLuaType.UserData:
                    return GetCSObj(lua, index) as T;
                default:
                    return null;
            }
        }

        internal bool HasLiveDelegates()
        {
            foreach (WeakReference<Delegate> reference in m_DelegateCache.Values)
            {
                Delegate target;
                if (reference.TryGetTarget(out target))
                {
                    return true;
                }
            }
            return false;
        }

        internal void PruneDelegateCache()
        {
            List<DelegateKey> dead = null;
            foreach (KeyValuePair<DelegateKey, WeakReference<Delegate>> pair in m_DelegateCache)
            {
                Delegate target;
                if (!pair.Value.TryGetTarget(out target))
                {
                    if (dead == null)
                    {
                        dead = new List<DelegateKey>();
                    }
                    dead.Add(pair.Key);
                }
            }
            if (dead != null)
            {
                foreach (DelegateKey key in dead)
                {
                    m_DelegateCache.Remove(key);
                }
            }
        }

        private Delegate CreateDelegate(KLua lua, int index, Type delegateType)
        {
            DelegateKey key = new DelegateKey { Function = lua.ToPointer(index), Type = delegateType };
            WeakReference<Delegate> cached;
            Delegate d;
            if (m_DelegateCache.TryGetValue(key, out cached) && cached.TryGetTarget(out d))
            {
                return d;
            }
            lua.PushCopy(index);
            LuaFunction function = new LuaFunction(lua.Ref(LuaRegistry.Index), m_Env);
            d = DelegateFactory.Create(delegateType, function);
            m_DelegateFunctions.AddOrUpdate(d, function);
            m_DelegateCache[key] = new WeakReference<Delegate>(d);
            return d;
        }

        private int NewReference(KLua lua, int index)
        {
            lua.PushCopy(index);
            return lua.Ref(LuaRegistry.Index);
        }

        // Any Lua value as the natural C# object: integers become long, floats double.
        internal object ToAny(KLua lua, int idx)
        {
            switch (lua.Type(idx))
            {
                case KLuaType.Boolean:
                    return lua.ToBoolean(idx);
                case KLuaType.Number:
                    if (lua.IsInteger(idx))
                    {
                        return lua.ToInteger(idx);
                    }
                    return lua.ToNumber(idx);
                case KLuaType.String:
                    return lua.ToString(idx, false);
                case KLuaType.Table:
                    return new LuaTable(NewReference(lua, idx), m_Env);
                case KLuaType.Function:
                    return new LuaFunction(NewReference(lua, idx), m_Env);
                case KLuaType.UserData:
                    return GetCSObj(lua, idx);
                case KLuaType.LightUserData:
                    return lua.ToUserData(idx);
                default:
                    return null;
            }
        }

        internal object ToCSharp(KLua lua, int idx, Type type)
        {
            if (type.IsByRef)
            {
                type = type.GetElementType();
            }
            if (type == typeof(object))
            {
                return ToAny(lua, idx);
            }
            KLuaType luaType = lua.Type(idx);
            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                if (luaType == KLuaType.Nil || luaType == KLuaType.None)
                {
                    return null;
                }
                type = underlying;
            }
            if (luaType == KLuaType.Nil || luaType == KLuaType.None)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(string))
            {
                return ToStringValue(lua, idx, luaType);
            }
            if (type == typeof(bool))
            {
                return lua.ToBoolean(idx);
            }
            if (type.IsEnum)
            {
                return ToEnum(lua, idx, luaType, type);
            }
            if (IsNumeric(type))
            {
                return ToNumeric(lua, idx, luaType, type);
            }
            if (type == typeof(byte[]) && luaType == KLuaType.String)
            {
                return lua.ToBuffer(idx, false);
            }
            if (type == typeof(IntPtr) && luaType == KLuaType.LightUserData)
            {
                return lua.ToUserData(idx);
            }
            if (type == typeof(LuaTable) || (type == typeof(LuaBase) && luaType == KLuaType.Table))
            {
                return luaType == KLuaType.Table ? new LuaTable(NewReference(lua, idx), m_Env) : null;
            }
            if (type == typeof(LuaFunction) || (type == typeof(LuaBase) && luaType == KLuaType.Function))
            {
                return luaType == KLuaType.Function ? new LuaFunction(NewReference(lua, idx), m_Env) : null;
            }
            if (typeof(Delegate).IsAssignableFrom(type) && luaType == KLuaType.Function)
            {
                return CreateDelegate(lua, idx, type);
            }
            if (luaType == KLuaType.UserData)
            {
                object o = GetCSObj(lua, idx);
                if (o == null || type.IsInstanceOfType(o))
                {
                    return o;
                }
                throw new InvalidCastException("can not convert " + o.GetType().FullName + " to " + type.FullName);
            }
            if (luaType == KLuaType.Table)
            {
                return FromTable(lua, idx, type);
            }
            if (type.IsValueType)
            {
                throw new InvalidCastException("can not convert a Lua " + luaType.ToString().ToLowerInvariant() + " to " + type.FullName);
            }
            return null;
        }

        private static string ToStringValue(KLua lua, int idx, KLuaType luaType)
        {
            if (luaType == KLuaType.String)
            {
                return lua.ToString(idx, false);
            }
            if (luaType == KLuaType.Number)
            {
                // Convert a copy: lua_tostring turns a number slot into a string in place.
                lua.PushCopy(idx);
                string s = lua.ToString(-1, false);
                lua.Pop(1);
                return s;
            }
            return null;
        }

        private object ToEnum(KLua lua, int idx, KLuaType luaType, Type type)
        {
            switch (luaType)
            {
                case KLuaType.UserData:
                    object o = GetCSObj(lua, idx);
                    if (o != null && type.IsInstanceOfType(o))
                    {
                        return o;
                    }
                    if (o is IConvertible)
                    {
                        return Enum.ToObject(type, Convert.ToInt64(o));
                    }
                    break;
                case KLuaType.Number:
                    if (lua.IsInteger(idx))
                    {
                        return Enum.ToObject(type, lua.ToInteger(idx));
                    }
                    return Enum.ToObject(type, (long)lua.ToNumber(idx));
                case KLuaType.String:
                    return Enum.Parse(type, lua.ToString(idx, false));
            }
            throw new InvalidCastException("can not convert a Lua " + luaType.ToString().ToLowerInvariant() + " to " + type.FullName);
        }

        internal static bool IsNumeric(Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Char:
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return !type.IsEnum;
                default:
                    return false;
            }
        }

        private object ToNumeric(KLua lua, int idx, KLuaType luaType, Type type)
        {
            if (luaType == KLuaType.UserData)
            {
                object o = GetCSObj(lua, idx);
                if (o is IConvertible)
                {
                    return Convert.ChangeType(o is Enum ? Convert.ToInt64(o) : o, type);
                }
            }
            if (luaType == KLuaType.Number && lua.IsInteger(idx))
            {
                return FromInteger(lua.ToInteger(idx), type);
            }
            if (luaType == KLuaType.Number || (luaType == KLuaType.String && lua.IsNumber(idx)))
            {
                return FromDouble(lua.ToNumber(idx), type);
            }
            throw new InvalidCastException("can not convert a Lua " + luaType.ToString().ToLowerInvariant() + " to " + type.FullName);
        }

        private static object FromInteger(long v, Type type)
        {
            unchecked
            {
                switch (Type.GetTypeCode(type))
                {
                    case TypeCode.Char: return (char)v;
                    case TypeCode.SByte: return (sbyte)v;
                    case TypeCode.Byte: return (byte)v;
                    case TypeCode.Int16: return (short)v;
                    case TypeCode.UInt16: return (ushort)v;
                    case TypeCode.Int32: return (int)v;
                    case TypeCode.UInt32: return (uint)v;
                    case TypeCode.Int64: return v;
                    case TypeCode.UInt64: return (ulong)v;
                    case TypeCode.Single: return (float)v;
                    case TypeCode.Double: return (double)v;
                    case TypeCode.Decimal: return (decimal)v;
                }
            }
            throw new InvalidCastException("can not convert a number to " + type.FullName);
        }

        private static object FromDouble(double d, Type type)
        {
            unchecked
            {
                switch (Type.GetTypeCode(type))
                {
                    case TypeCode.Single: return (float)d;
                    case TypeCode.Double: return d;
                    case TypeCode.Decimal: return (decimal)d;
                    case TypeCode.UInt64: return (ulong)d;
                }
                // Integer targets truncate toward zero, as a C# cast does.
                return FromInteger((long)d, type);
            }
        }

        private object FromTable(KLua lua, int idx, Type type)
        {
            Func<int, LuaEnv, LuaBase> creator;
            if (type.IsInterface && m_BridgeCreators.TryGetValue(type, out creator))
            {
                return creator(NewReference(lua, idx), m_Env);
            }
            if (type == typeof(Type))
            {
                lua.PushString("UnderlyingSystemType");
                lua.RawGet(idx);
                object t = GetCSObj(lua, -1);
                lua.Pop(1);
                return t;
            }
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                int length = lua.RawLen(idx);
                Array array = Array.CreateInstance(element, length);
                for (int i = 0; i < length; i++)
                {
                    lua.RawGetInteger(idx, i + 1);
                    array.SetValue(ToCSharp(lua, lua.GetTop(), element), i);
                    lua.Pop(1);
                }
                return array;
            }
            if (type.IsGenericType)
            {
                Type definition = type.GetGenericTypeDefinition();
                Type[] args = type.GetGenericArguments();
                if (definition == typeof(List<>) || ((definition == typeof(IList<>) || definition == typeof(ICollection<>) || definition == typeof(IEnumerable<>)) && type.IsInterface))
                {
                    IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(args));
                    int length = lua.RawLen(idx);
                    for (int i = 1; i <= length; i++)
                    {
                        lua.RawGetInteger(idx, i);
                        list.Add(ToCSharp(lua, lua.GetTop(), args[0]));
                        lua.Pop(1);
                    }
                    return list;
                }
                if (definition == typeof(Dictionary<,>) || definition == typeof(IDictionary<,>))
                {
                    IDictionary dictionary = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(args));
                    lua.PushNil();
                    while (lua.Next(idx))
                    {
                        int top = lua.GetTop();
                        if (Assignable(lua, top - 1, args[0]))
                        {
                            object key = ToCSharp(lua, top - 1, args[0]);
                            if (key != null)
                            {
                                dictionary[key] = ToCSharp(lua, top, args[1]);
                            }
                        }
                        lua.Pop(1);
                    }
                    return dictionary;
                }
            }
            if (type.IsValueType || HasDefaultConstructor(type))
            {
                object o = Activator.CreateInstance(type);
                foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (field.IsInitOnly)
                    {
                        continue;
                    }
                    lua.PushString(field.Name);
                    if (lua.RawGet(idx) != KLuaType.Nil)
                    {
                        field.SetValue(o, ToCSharp(lua, lua.GetTop(), field.FieldType));
                    }
                    lua.Pop(1);
                }
                foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (!property.CanWrite || property.SetMethod == null || !property.SetMethod.IsPublic || property.GetIndexParameters().Length > 0)
                    {
                        continue;
                    }
                    lua.PushString(property.Name);
                    if (lua.RawGet(idx) != KLuaType.Nil)
                    {
                        property.SetValue(o, ToCSharp(lua, lua.GetTop(), property.PropertyType));
                    }
                    lua.Pop(1);
                }
                return o;
            }
            return null;
        }

        private static bool HasDefaultConstructor(Type type)
        {
            return !type.IsAbstract && !type.IsInterface && type.GetConstructor(Type.EmptyTypes) != null;
        }

        // xLua's acceptance rules for a slot as a parameter of type.
        internal bool Assignable(KLua lua, int idx, Type type)
        {
            if (type.IsByRef)
            {
                type = type.GetElementType();
            }
            KLuaType luaType = lua.Type(idx);
            if (type == typeof(object))
            {
                return luaType != KLuaType.None;
            }
            bool isNil = luaType == KLuaType.Nil || luaType == KLuaType.None;
            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                return isNil || Assignable(lua, idx, underlying);
            }
            if (luaType == KLuaType.UserData)
            {
                object o = GetCSObj(lua, idx);
                return o != null && type.IsInstanceOfType(o);
            }
            if (type == typeof(string))
            {
                return isNil || luaType == KLuaType.String;
            }
            if (type == typeof(bool))
            {
                return luaType == KLuaType.Boolean;
            }
            if (type.IsEnum)
            {
                return false;
            }
            if (IsNumeric(type))
            {
                return luaType == KLuaType.Number;
            }
            if (type == typeof(byte[]))
            {
                return isNil || luaType == KLuaType.String || luaType == KLuaType.Table;
            }
            if (type == typeof(IntPtr))
            {
                return luaType == KLuaType.LightUserData;
            }
            if (type == typeof(LuaTable))
            {
                return isNil || luaType == KLuaType.Table;
            }
            if (type == typeof(LuaFunction))
            {
                return isNil || luaType == KLuaType.Function;
            }
            if (type == typeof(LuaBase))
            {
                return isNil || luaType == KLuaType.Table || luaType == KLuaType.Function;
            }
            if (typeof(Delegate).IsAssignableFrom(type))
            {
                return isNil || luaType == KLuaType.Function;
            }
            if (type == typeof(Type))
            {
                return isNil || (luaType == KLuaType.Table && IsClassTable(lua, idx));
            }
            if (type.IsInterface && m_BridgeCreators.ContainsKey(type))
            {
                return isNil || luaType == KLuaType.Table;
            }
            if (type.IsArray || HasDefaultConstructor(type) || IsTableConvertibleGeneric(type))
            {
                return isNil || luaType == KLuaType.Table;
            }
            if (type.IsValueType)
            {
                return luaType == KLuaType.Table;
            }
            return isNil;
        }

        private static bool IsTableConvertibleGeneric(Type type)
        {
            if (!type.IsGenericType || !type.IsInterface)
            {
                return false;
            }
            Type definition = type.GetGenericTypeDefinition();
            return definition == typeof(IList<>) || definition == typeof(ICollection<>) || definition == typeof(IEnumerable<>) || definition == typeof(IDictionary<,>);
        }

        private static bool IsClassTable(KLua lua, int idx)
        {
            lua.PushString("UnderlyingSystemType");
            bool found = lua.RawGet(idx) == KLuaType.UserData;
            lua.Pop(1);
            return found;
        }

        // How well a slot fits a parameter type when choosing an overload: 0 means it does not fit.
        internal int Score(KLua lua, int idx, Type type)
        {
            if (type.IsByRef)
            {
                type = type.GetElementType();
            }
            KLuaType luaType = lua.Type(idx);
            if (type == typeof(object))
            {
                return 1;
            }
            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                if (luaType == KLuaType.Nil)
                {
                    return 2;
                }
                type = underlying;
            }
            switch (luaType)
            {
                case KLuaType.Nil:
                case KLuaType.None:
                    return type.IsValueType ? 0 : 2;
                case KLuaType.Boolean:
                    return type == typeof(bool) ? 4 : 0;
                case KLuaType.Number:
                    if (type.IsEnum)
                    {
                        return 1;
                    }
                    if (!IsNumeric(type))
                    {
                        return 0;
                    }
                    if (lua.IsInteger(idx))
                    {
                        if (type == typeof(int) || type == typeof(long))
                        {
                            return 4;
                        }
                        return 3;
                    }
                    if (type == typeof(double) || type == typeof(float))
                    {
                        return 4;
                    }
                    if (type == typeof(decimal))
                    {
                        return 3;
                    }
                    double d = lua.ToNumber(idx);
                    return Math.Floor(d) == d ? 2 : 1;
                case KLuaType.String:
                    if (type == typeof(string))
                    {
                        return 4;
                    }
                    if (type == typeof(byte[]))
                    {
                        return 3;
                    }
                    return type.IsEnum ? 1 : 0;
                case KLuaType.Table:
                    if (type == typeof(LuaTable) || type == typeof(LuaBase))
                    {
                        return 4;
                    }
                    return Assignable(lua, idx, type) ? 2 : 0;
                case KLuaType.Function:
                    if (type == typeof(LuaFunction) || type == typeof(LuaBase) || typeof(Delegate).IsAssignableFrom(type))
                    {
                        return 4;
                    }
                    return 0;
                case KLuaType.UserData:
                    object o = GetCSObj(lua, idx);
                    if (o == null)
                    {
                        return 0;
                    }
                    if (o.GetType() == type)
                    {
                        return 4;
                    }
                    if (type.IsInstanceOfType(o))
                    {
                        return 3;
                    }
                    return (IsNumeric(type) || type.IsEnum) && o is IConvertible ? 1 : 0;
                case KLuaType.LightUserData:
                    return type == typeof(IntPtr) ? 4 : 0;
                default:
                    return 0;
            }
        }
    }
}
