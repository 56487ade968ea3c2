// Stand-in for UnityEngine (the Unity engine, not available here): ScriptableObject, a data asset.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            // Unlike Unity, no Awake or OnEnable is called on the new instance.
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }

        internal override Object CloneAsset()
        {
            ScriptableObject copy = CreateInstance(GetType());
            ObjectCloner.CopyFields(this, copy, null, 0);
            copy.name = name + "(Clone)";
            return copy;
        }
    }
}
