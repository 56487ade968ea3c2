// Stand-in for UnityEngine (the Unity engine, not available here): AssetBundle, plain. A bundle file is the 7 bytes
// "UnityFS" followed by a zip of named assets, read as AssetFiles says; an entry gives the same object while it lives.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private const string Signature = "UnityFS";
        private readonly Dictionary<string, byte[]> m_Entries = new Dictionary<string, byte[]>();
        private readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();

        private AssetBundle()
        {
        }

        public static AssetBundle LoadFromFile(string path)
        {
            return File.Exists(path) ? LoadFromMemory(File.ReadAllBytes(path)) : null;
        }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            if (binary == null || binary.Length < Signature.Length || Encoding.ASCII.GetString(binary, 0, Signature.Length) != Signature)
            {
                Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'.");
                return null;
            }
            AssetBundle bundle = new AssetBundle();
            try
            {
                using (ZipArchive zip = new ZipArchive(new MemoryStream(binary, Signature.Length, binary.Length - Signature.Length), ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        using (Stream stream = entry.Open())
                        {
                            MemoryStream data = new MemoryStream();
                            stream.CopyTo(data);
                            bundle.m_Entries[entry.FullName] = data.ToArray();
                        }
                    }
                }
            }
            catch (InvalidDataException)
            {
                Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'.");
                return null;
            }
            return bundle;
        }

        /// <summary>
        /// The bundle is read before the request is returned in this stub, so it is ready at once,
        /// while Unity loads it in the background over later frames.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            return new AssetBundleCreateRequest(LoadFromFile(path));
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            return new AssetBundleCreateRequest(LoadFromMemory(binary));
        }

        public string[] GetAllAssetNames()
        {
            List<string> names = new List<string>();
            foreach (string name in m_Entries.Keys)
            {
                names.Add(name.ToLowerInvariant());
            }
            return names.ToArray();
        }

        public bool Contains(string name)
        {
            return Find(name) != null;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name, typeof(T)) as T;
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, typeof(Object));
        }

        public Object LoadAsset(string name, Type type)
        {
            string key = Find(name);
            if (key == null)
            {
                return null;
            }
            return AssetFiles.Cached(m_Loaded, key, type, () => AssetFiles.ToAsset(key, m_Entries[key], type, LoadAsset));
        }

        /// <summary>
        /// The asset is loaded before the request is returned in this stub, unlike Unity, which
        /// loads it in the background.
        /// </summary>
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
        {
            return new AssetBundleRequest(LoadAsset<T>(name));
        }

        /// <summary>
        /// unloadAllLoadedObjects is ignored in this stub, and assets already loaded stay alive and
        /// cached, while Unity destroys them when it is true.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            m_Entries.Clear();
            m_Destroyed = true;
        }

        // An entry by its path, or by its file name with or without the extension, ignoring case.
        private string Find(string name)
        {
            foreach (string key in m_Entries.Keys)
            {
                string file = Path.GetFileName(key);
                if (string.Equals(key, name, StringComparison.OrdinalIgnoreCase) || string.Equals(file, name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase))
                {
                    return key;
                }
            }
            return null;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundleCreateRequest(AssetBundle bundle)
        {
            assetBundle = bundle;
        }

        public AssetBundle assetBundle { get; private set; }
    }

    public class AssetBundleRequest : ResourceRequest
    {
        internal AssetBundleRequest(Object asset) : base(asset)
        {
        }
    }
}
