// Stand-in for UnityEngine (the Unity engine, not available here): Instantiate's copy of a hierarchy, under Unity's serialisation rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        /// <summary>
        /// Nested values are cut off once they are more than seven levels deep here, while Unity's
        /// serialization depth limit is ten; past the cut-off a class value becomes null and a
        /// struct is passed on without a deep copy.
        /// </summary>
        private const int MaxDepth = 7;
        private static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

        public static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject root = CopyObjects(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                }
            }
            return root;
        }

        private static GameObject CopyObjects(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            Transform st = src.transform;
            GameObject go = new GameObject(src.name, false, st.GetType());
            go.m_ActiveSelf = src.activeSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            map[st] = go.transform;
            go.transform.CopyLocal(st);
            if (parent != null)
            {
                go.transform.SetParentSilently(parent, false);
            }
            foreach (Component c in src.m_Components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).m_Enabled = b.m_Enabled;
                }
                go.AttachComponent(copy);
                map[c] = copy;
            }
            for (int i = 0; i < st.childCount; i++)
            {
                CopyObjects(st.GetChild(i).gameObject, go.transform, map);
            }
            return go;
        }

        public static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth + 1));
            }
        }

        private static List<FieldInfo> SerializedFields(Type type)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out List<FieldInfo> list))
                {
                    return list;
                }
                list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                    && t != typeof(Component) && t != typeof(Object) && t != typeof(ScriptableObject); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (IsSerialized(f))
                        {
                            list.Add(f);
                        }
                    }
                }
                s_Fields[type] = list;
                return list;
            }
        }

        public static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            bool engineProperty = f.DeclaringType.Assembly == typeof(Object).Assembly && f.Name.EndsWith("k__BackingField");
            if (!f.IsPublic && !engineProperty && !f.IsDefined(typeof(SerializeField), false))
            {
                return false;
            }
            return IsSerializableType(f.FieldType);
        }

        public static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(t.GetGenericArguments()[0]);
            }
            if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || t.IsGenericTypeDefinition)
            {
                return false;
            }
            // Any type marked Serializable passes, including .NET collections such as Dictionary,
            // which Unity does not serialize.
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static object NewInstance(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(t, true);
            }
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        private static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object obj = value as Object;
                if (!Object.IsAlive(obj))
                {
                    return null;
                }
                return map != null && map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return value;
            }
            if (depth > MaxDepth)
            {
                return type.IsValueType ? value : null;
            }
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                Array source = value as Array;
                Array array = Array.CreateInstance(element, source == null ? 0 : source.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    array.SetValue(CopyValue(source.GetValue(i), element, map, depth + 1), i);
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                if (value is IList source)
                {
                    foreach (object item in source)
                    {
                        list.Add(CopyValue(item, element, map, depth + 1));
                    }
                }
                return list;
            }
            object copy = NewInstance(type);
            if (value != null)
            {
                CopyFields(value, copy, map, depth);
            }
            return copy;
        }
    }
}
