// Stand-in for UnityEditor (Unity's editor API, not available here): AssetDatabase.LoadAssetAtPath, reading an asset file
// of the project folder as AssetFiles says; the same file gives the same object while it lives.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace UnityEditor
{
    public static class AssetDatabase
    {
        private static readonly Dictionary<string, UnityEngine.Object> s_Loaded = new Dictionary<string, UnityEngine.Object>();

        public static UnityEngine.Object LoadAssetAtPath(string assetPath, Type type)
        {
            string path = Path.GetFullPath(assetPath);
            return File.Exists(path) ? AssetFiles.Cached(s_Loaded, path, type, () => AssetFiles.ToAsset(path, File.ReadAllBytes(path), type, AssetFiles.FromDataFolder)) : null;
        }
    }
}
