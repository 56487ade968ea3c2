using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace AssetManagement
{
    /// <summary>
    /// Loads the game's assets by name. In bundle mode (Launcher.assetBundleMode) an asset comes from the asset bundle that
    /// the manifest names for it; otherwise it is the file of that name in the data folder, read as the editor reads it.
    /// Loads in flight are finished by Update, one frame after they were asked for.
    /// The manifest, "assetbundles.txt" in the download folder or else the built-in assets, has one row per bundle:
    /// "bundle name|size in bytes|dependency,dependency|asset,asset".
    /// </summary>
    public class AssetManager : MonoBehaviour
    {
        public const string ManifestName = "assetbundles.txt";

        // Where the files of an asset path are downloaded from and saved to.
        public class LoaderOptions
        {
            // urlIndex -1 is the asset server; 0, 1 ... are the configured test servers.
            public string GetAssetDownloadUrl(string path, int urlIndex)
            {
                string[] urls = XConfig.defaultConfig.testDownloadUrls;
                string root = urlIndex < 0 || urlIndex >= urls.Length ? AssetDefine.RemoteDownloadUrl : urls[urlIndex];
                return root + path;
            }

            public string GetAssetDownloadSavePath(string path)
            {
                return AssetDefine.ExternalSDCardsPath + path;
            }
        }

        private class BundleInfo
        {
            public int size;
            public string[] dependencies;
        }

        private static AssetManager s_Instance;
        private Dictionary<string, string> m_AssetBundleNames;
        private Dictionary<string, BundleInfo> m_Bundles;

        public static int unloadBundleCountGC;

        public readonly LoaderOptions AssetLoaderOptions = new LoaderOptions();
        public readonly DictionaryExt<string, AssetInternalLoader> assetLoader = new DictionaryExt<string, AssetInternalLoader>();
        public int unloadResCount;
        public int unloadBundleCount;
        public bool isStartUnloadUnusedCoroutine;
        public bool isUnloadUnusedAssetsing;

        public static AssetManager Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    GameObject go = new GameObject("AssetManager");
                    DontDestroyOnLoad(go);
                    s_Instance = go.AddComponent<AssetManager>();
                }
                return s_Instance;
            }
        }

        private void ReadManifest()
        {
            m_AssetBundleNames = new Dictionary<string, string>();
            m_Bundles = new Dictionary<string, BundleInfo>();
            string path = AssetDefine.ExternalSDCardsPath + ManifestName;
            if (!File.Exists(path))
            {
                path = AssetDefine.BuildinAssetPath + ManifestName;
            }
            if (!File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                string[] fields = line.Split('|');
                if (fields.Length < 4)
                {
                    continue;
                }
                BundleInfo info = new BundleInfo();
                int.TryParse(fields[1], out info.size);
                info.dependencies = fields[2].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                m_Bundles[fields[0]] = info;
                foreach (string asset in fields[3].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    m_AssetBundleNames[asset] = fields[0];
                }
            }
        }

        // The bundle holding the asset; null when it is not in a bundle (or not in bundle mode).
        public string GetAssetBundleName(string assetName)
        {
            if (!Launcher.assetBundleMode || string.IsNullOrEmpty(assetName))
            {
                return null;
            }
            if (m_AssetBundleNames == null)
            {
                ReadManifest();
            }
            string bundleName;
            return m_AssetBundleNames.TryGetValue(assetName, out bundleName) ? bundleName : null;
        }

        public int GetAssetBundleSize(string bundleName)
        {
            if (m_Bundles == null)
            {
                ReadManifest();
            }
            BundleInfo info;
            return m_Bundles.TryGetValue(bundleName, out info) ? info.size : 0;
        }

        internal string[] GetDependencies(string bundleName)
        {
            if (m_Bundles == null)
            {
                ReadManifest();
            }
            BundleInfo info;
            return m_Bundles.TryGetValue(bundleName, out info) ? info.dependencies : new string[0];
        }

        // The file of an asset outside the bundles; null when there is none.
        public string GetAssetPathAlName(string assetName)
        {
            if (string.IsNullOrEmpty(assetName))
            {
                return null;
            }
            string path = Path.Combine(AssetDefine.dataPath, assetName);
            return File.Exists(path) ? path : null;
        }

        public bool Contains(string assetName)
        {
            return GetAssetBundleName(assetName) != null || GetAssetPathAlName(assetName) != null;
        }

        // A new loader of the asset; while another of the same name is in flight, it completes with that one's object.
        public AssetInternalLoader LoadBundleAsset(string assetName, Type type)
        {
            AssetInternalLoader loader = new AssetInternalLoader(assetName, type);
            AssetInternalLoader first;
            if (assetLoader.TryGetValue(assetName, out first))
            {
                loader.Follow(first);
            }
            else
            {
                assetLoader.Add(assetName, loader);
            }
            return loader;
        }

        // Carries out the loads asked for, oldest first, held back by the test delay and limited to the loads per frame.
        void Update()
        {
            int count = 0;
            for (int i = 0; i < assetLoader.Count && (GameLoaderOptions.MAX_ABLOADER_NUM < 0 || count < GameLoaderOptions.MAX_ABLOADER_NUM);)
            {
                AssetInternalLoader loader = assetLoader.GetValue(i);
                if (Time.unscaledTime - loader.requestTime < AssetBundleLoader.delayTest)
                {
                    i++;
                    continue;
                }
                // Pump takes the loader out of the list, so i now names the next one.
                Pump(loader);
                count++;
            }
        }

        internal void Pump(AssetInternalLoader loader)
        {
            if (loader.IsDone())
            {
                return;
            }
            string name = loader.assetName;
            string error = "asset not found: " + name;
            AssetCache.RawObjectInfo info;
            if (AssetCache.AllRawObjectNameMap.TryGetValue(name, out info))
            {
                info.m_ReferenceCount++;
            }
            else
            {
                // A load that throws ends with its error, so the loads behind it go on.
                try
                {
                    string bundleName = GetAssetBundleName(name);
                    XAssetBundle bundle = bundleName == null ? null : AssetBundleManager.Instance.Load(bundleName);
                    UnityEngine.Object raw = bundleName != null ? bundle.LoadAsset(name, loader.assetType) : LoadFile(name, loader.assetType);
                    info = raw == null ? null : AssetCache.AddRawObject(name, raw, bundle);
                }
                catch (Exception e)
                {
                    error = "asset not loaded: " + name + ": " + e.Message;
                }
            }
            assetLoader.Remove(name);
            loader.Complete(info == null ? null : info.m_Object, info == null ? error : null);
        }

        // Outside bundle mode the asset is the file in the data folder, read the editor's way.
        private static UnityEngine.Object LoadFile(string assetName, Type type)
        {
            return UnityEditor.AssetDatabase.LoadAssetAtPath(Path.Combine(AssetDefine.dataPath, assetName), type);
        }
    }
}
