using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace AssetManagement
{
    /// <summary>
    /// An asset bundle in use, with the number of loaded assets and dependent bundles that hold it.
    /// </summary>
    public class XAssetBundle
    {
        public string BundleName;
        public AssetBundle assetBundle;
        public int ReferenceCount;
        // The references held by the bundle's own loaded assets.
        public int RawReferenceCount;
        public float BeginDestoryTime;
        public float DestoryTime;
        public bool isLoading;

        public float GetProgress()
        {
            return isLoading ? 0f : 1f;
        }

        public Object LoadAsset(string assetName, System.Type type)
        {
            Object asset = assetBundle == null ? null : assetBundle.LoadAsset(assetName, type);
            if (asset != null)
            {
                RawReferenceCount++;
            }
            return asset;
        }
    }

    /// <summary>
    /// Loads asset bundles with their dependencies, from the download folder or else the built-in assets (under the
    /// converted path when the convert table has one), and unloads them when nothing holds them any more.
    /// </summary>
    public class AssetBundleManager : MonoBehaviour
    {
        private static AssetBundleManager s_Instance;

        public readonly Dictionary<string, XAssetBundle> XAssetBundleMap = new Dictionary<string, XAssetBundle>();
        public readonly DictionaryExt<string, XAssetBundle> AssetLoading = new DictionaryExt<string, XAssetBundle>();

        public static AssetBundleManager Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    GameObject go = new GameObject("AssetBundleManager");
                    DontDestroyOnLoad(go);
                    s_Instance = go.AddComponent<AssetBundleManager>();
                }
                return s_Instance;
            }
        }

        public string[] GetDependence(string bundleName)
        {
            return string.IsNullOrEmpty(bundleName) ? new string[0] : AssetManager.Instance.GetDependencies(bundleName);
        }

        // The bundle, loaded with its dependencies, with one more reference on it.
        internal XAssetBundle Load(string bundleName)
        {
            XAssetBundle bundle;
            if (!XAssetBundleMap.TryGetValue(bundleName, out bundle))
            {
                foreach (string dependency in GetDependence(bundleName))
                {
                    Load(dependency);
                }
                string path = AssetDefine.ExternalSDCardsPath + bundleName;
                if (!File.Exists(path))
                {
                    string converted = AssetConvertManager.Instance.GetConvertPath(bundleName);
                    path = AssetDefine.BuildinAssetPath + (string.IsNullOrEmpty(converted) ? bundleName : converted);
                }
                bundle = new XAssetBundle { BundleName = bundleName, assetBundle = AssetBundle.LoadFromFile(path) };
                XAssetBundleMap.Add(bundleName, bundle);
            }
            bundle.ReferenceCount++;
            return bundle;
        }

        // Drops a reference (one of the bundle's loaded assets unless byDependent); an unloaded bundle lets go of its
        // dependencies as deep as Load loaded them.
        internal void Release(XAssetBundle bundle, bool byDependent = false)
        {
            if (!byDependent)
            {
                bundle.RawReferenceCount--;
            }
            if (--bundle.ReferenceCount <= 0)
            {
                UnloadAssetBundleWithoutDependence(bundle.BundleName);
                foreach (string dependency in GetDependence(bundle.BundleName))
                {
                    XAssetBundle held;
                    if (XAssetBundleMap.TryGetValue(dependency, out held))
                    {
                        Release(held, true);
                    }
                }
            }
        }

        // Unloads the bundle itself, leaving the bundles it depends on loaded.
        public void UnloadAssetBundleWithoutDependence(string bundleName)
        {
            XAssetBundle bundle;
            if (string.IsNullOrEmpty(bundleName) || !XAssetBundleMap.TryGetValue(bundleName, out bundle))
            {
                return;
            }
            XAssetBundleMap.Remove(bundleName);
            if (bundle.assetBundle != null)
            {
                bundle.assetBundle.Unload(false);
            }
            bundle.DestoryTime = Time.time;
        }
    }
}
