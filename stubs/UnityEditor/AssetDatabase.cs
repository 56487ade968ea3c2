// Stand-in for UnityEditor (Unity's editor API, not available here): AssetDatabase.LoadAssetAtPath, reading an asset file
// of the project folder as AssetFiles says.
using System;
using System.IO;
using UnityEngine;

namespace UnityEditor
{
    public static class AssetDatabase
    {
        public static UnityEngine.Object LoadAssetAtPath(string assetPath, Type type)
        {
            return File.Exists(assetPath) ? AssetFiles.ToAsset(assetPath, File.ReadAllBytes(assetPath), type) : null;
        }
    }
}
