// Stand-in for UnityEngine (the Unity engine, not available here): ExposedReference<T>, PropertyName and IExposedPropertyTable.
// An exposed reference names a scene object that an asset cannot hold itself; the table (a PlayableDirector) maps the
// name to the object, and the reference falls back to its default value when the table does not know the name.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct PropertyName
    {
        [SerializeField]
        internal string m_Name;

        public PropertyName(string name)
        {
            m_Name = name ?? string.Empty;
        }

        public static implicit operator PropertyName(string name)
        {
            return new PropertyName(name);
        }

        public override string ToString()
        {
            return m_Name ?? string.Empty;
        }
    }

    public interface IExposedPropertyTable
    {
        void SetReferenceValue(PropertyName id, Object value);

        Object GetReferenceValue(PropertyName id, out bool idValid);
    }

    [Serializable]
    public struct ExposedReference<T> where T : Object
    {
        public PropertyName exposedName;
        public Object defaultValue;

        public T Resolve(IExposedPropertyTable resolver)
        {
            if (resolver != null)
            {
                Object value = resolver.GetReferenceValue(exposedName, out bool valid);
                if (valid)
                {
                    return value as T;
                }
            }
            return defaultValue as T;
        }
    }
}
