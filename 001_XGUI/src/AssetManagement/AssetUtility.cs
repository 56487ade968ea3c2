using System;
using System.Collections;
using UnityEngine;

namespace AssetManagement
{
    public static class AssetUtility
    {
        // When set, an asset with a "_low" variant loads that variant.
        public static bool TryGetLowAssetName = false;

        public static bool Contains(string assetName)
        {
            return !string.IsNullOrEmpty(assetName) && AssetManager.Instance.Contains(assetName);
        }

        public static AssetInternalLoader LoadAsset<T>(string assetName) where T : UnityEngine.Object
        {
            return LoadAsset(assetName, typeof(T));
        }

        // The loader of the asset; null for an empty name.
        public static AssetInternalLoader LoadAsset(string assetName, Type type)
        {
            return string.IsNullOrEmpty(assetName) ? null : AssetManager.Instance.LoadBundleAsset(assetName, type);
        }

        // Loads the asset into the cache; a coroutine yields it.
        public static IEnumerator PreLoadAsset(string assetName, Type type)
        {
            AssetInternalLoader loader = LoadAsset(assetName, type);
            if (loader != null)
            {
                yield return loader;
            }
        }

        // "a/b.prefab" -> "a/b_low.prefab" when low variants are wanted and that asset exists.
        public static string GetLowLevelAssetName(string assetName)
        {
            if (!TryGetLowAssetName || string.IsNullOrEmpty(assetName) || assetName.IndexOf("_low.", StringComparison.Ordinal) != -1)
            {
                return assetName;
            }
            int dot = assetName.LastIndexOf('.');
            string low = dot < 0 ? assetName + "_low" : assetName.Substring(0, dot) + "_low" + assetName.Substring(dot);
            return Contains(low) ? low : assetName;
        }

        // The entry of the bundle in Unity's bundle cache: its name, versioned by its md5.
        public static CachedAssetBundle CreateCachedAssetBundle(string assetName, string md5)
        {
            return new CachedAssetBundle(assetName, Hash128.Parse(md5));
        }

        public static void DestroyAsset(UnityEngine.Object obj, float delay = 0f)
        {
            AssetCache.DestroyAsset(obj, delay);
        }
    }
}
