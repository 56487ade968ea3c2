/*
 * Tracks each loaded asset under two keys, its name and its object, with one reference count that
 * both entries share, plus every instance cloned from such an asset. AddRawObject and
 * InstantiateObject each add a reference, and DestroyAsset takes one away. It finds the reference
 * either through the instance map, destroying the clone, or through the raw map. When a count
 * reaches zero, both raw entries are dropped, and an asset that came from a bundle also releases
 * that bundle through AssetBundleManager.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AssetManagement
{
    /// <summary>
    /// The loaded assets (raw objects) by name and by object, with a reference count each, and the instances made from
    /// them. An asset is unloaded when its last reference is released.
    /// </summary>
    public static class AssetCache
    {
        public class RawObjectInfo
        {
            public string m_AssetName;
            /// <summary>
            /// Counts the loads and live instances that hold the asset; at zero, Release removes it
            /// from both raw maps.
            /// </summary>
            public int m_ReferenceCount;
            public Object m_Object;
            // The XAssetBundle that the asset came from; null for a local asset.
            public object m_Owner;
        }

        public class InstanceObjectInfo
        {
            public Object m_InstanceObject;
            public RawObjectInfo m_RawObject;
        }

        public static readonly Dictionary<string, RawObjectInfo> AllRawObjectNameMap = new Dictionary<string, RawObjectInfo>();
        public static readonly Dictionary<Object, RawObjectInfo> AllRawObjectMap = new Dictionary<Object, RawObjectInfo>();
        /// <summary>
        /// Keyed by the clone's instance ID, which DestroyAsset looks up to tell a clone from a raw
        /// asset.
        /// </summary>
        public static readonly Dictionary<int, InstanceObjectInfo> AllInstanceObjectMap = new Dictionary<int, InstanceObjectInfo>();

        public static bool ContainsRawObject(string assetName)
        {
            return assetName != null && AllRawObjectNameMap.ContainsKey(assetName);
        }

        public static bool ContainsRawObject(Object obj)
        {
            return obj != null && AllRawObjectMap.ContainsKey(obj);
        }

        public static bool ContainsInstanceObject(GameObject go)
        {
            return go != null && AllInstanceObjectMap.ContainsKey(go.GetInstanceID());
        }

        public static T GetRawObject<T>(string assetName) where T : Object
        {
            RawObjectInfo info;
            return assetName != null && AllRawObjectNameMap.TryGetValue(assetName, out info) ? info.m_Object as T : null;
        }

        // A new instance of the loaded asset, which holds a reference on it until it is destroyed through DestroyAsset.
        public static T InstantiateObject<T>(string assetName, Transform parent = null) where T : Object
        {
            RawObjectInfo info;
            if (assetName == null || !AllRawObjectNameMap.TryGetValue(assetName, out info) || info.m_Object == null)
            {
                return null;
            }
            Object instance = parent != null ? Object.Instantiate(info.m_Object, parent) : Object.Instantiate(info.m_Object);
            // The clone holds a reference of its own, so the raw asset stays registered while any
            // clone lives, even after every loader has released it.
            info.m_ReferenceCount++;
            AllInstanceObjectMap[instance.GetInstanceID()] = new InstanceObjectInfo { m_InstanceObject = instance, m_RawObject = info };
            // For a component type, the clone of a GameObject asset is returned as that component,
            // for example its Transform for InstantiateObject<Transform>.
            if (instance is GameObject go && typeof(Component).IsAssignableFrom(typeof(T)))
            {
                return go.GetComponent(typeof(T)) as T;
            }
            return instance as T;
        }

        internal static RawObjectInfo AddRawObject(string assetName, Object obj, object owner)
        {
            RawObjectInfo info;
            // An existing name keeps its first object and only gains a reference. Adding "hero"
            // twice leaves one entry with a count of 2, and the second obj is not stored.
            if (!AllRawObjectNameMap.TryGetValue(assetName, out info))
            {
                info = new RawObjectInfo { m_AssetName = assetName, m_Object = obj, m_Owner = owner };
                AllRawObjectNameMap.Add(assetName, info);
                AllRawObjectMap[obj] = info;
            }
            info.m_ReferenceCount++;
            return info;
        }

        // Destroys an instance, or releases a reference on a raw object; anything else is destroyed as it is.
        public static void DestroyAsset(Object obj, float t = 0f)
        {
            if (obj == null)
            {
                return;
            }
            InstanceObjectInfo instance;
            RawObjectInfo raw;
            if (AllInstanceObjectMap.TryGetValue(obj.GetInstanceID(), out instance))
            {
                AllInstanceObjectMap.Remove(obj.GetInstanceID());
                Object.Destroy(obj, t);
                Release(instance.m_RawObject);
            }
            else if (AllRawObjectMap.TryGetValue(obj, out raw))
            {
                Release(raw);
            }
            else
            {
                Object.Destroy(obj, t);
            }
        }

        private static void Release(RawObjectInfo info)
        {
            // With a count of 2, the first call leaves 1 and returns. The second reaches 0 and
            // unregisters the asset.
            if (--info.m_ReferenceCount > 0)
            {
                return;
            }
            AllRawObjectNameMap.Remove(info.m_AssetName);
            AllRawObjectMap.Remove(info.m_Object);
            // Gives back the bundle reference taken when the asset was loaded from it. The bundle
            // unloads once no asset or dependent bundle holds it.
            if (info.m_Owner is XAssetBundle bundle)
            {
                AssetBundleManager.Instance.Release(bundle);
            }
        }
    }
}
