#if UNITY_EDITOR
using UnityEditor;
#endif

using UnityEngine;

public class SensitiveLibrary : ScriptableObject
{
    public string[] list;

    public static SensitiveLibrary sl;
    public const string assetpath = "Assets/Scripts/SerializedObjects/SensitiveLibrary.asset";

    public static SensitiveLibrary GetSensitivelibrary()
    {
        if (sl == null)
        {
#if UNITY_EDITOR
            sl = AssetDatabase.LoadAssetAtPath(assetpath, typeof(SensitiveLibrary)) as SensitiveLibrary;
#endif
        }
        return sl;
    }
}
