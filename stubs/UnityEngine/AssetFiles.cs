// Stand-in only, no Unity counterpart: how an asset file's bytes become an asset, for AssetBundle and AssetDatabase.
// A ".prefab" is a view in the Resources format, a ScriptableObject is its JsonUtility text, an animator controller
// is the text AnimatorControllerFiles reads, any file reads as a TextAsset, and other asset types load as blank
// placeholders.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    internal static class AssetFiles
    {
        internal static Object ToAsset(string path, byte[] data, Type type)
        {
            Object asset;
            if (path.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase) && type.IsAssignableFrom(typeof(GameObject)))
            {
                asset = Resources.ReadView(Encoding.UTF8.GetString(data).Split('\n'));
            }
            else if (typeof(RuntimeAnimatorController).IsAssignableFrom(type))
            {
                asset = AnimatorControllerFiles.Read(Path.GetFileNameWithoutExtension(path), Encoding.UTF8.GetString(data),
                    type == typeof(AnimatorOverrideController) || path.EndsWith(".overrideController", StringComparison.OrdinalIgnoreCase));
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject))
            {
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(Encoding.UTF8.GetString(data), so);
                asset = so;
            }
            else if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                asset = new TextAsset(data);
            }
            else if (!type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
            {
                asset = (Object)Activator.CreateInstance(type);
            }
            else
            {
                return null;
            }
            asset.name = Path.GetFileNameWithoutExtension(path);
            return asset;
        }
    }
}
