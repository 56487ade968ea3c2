// Stand-in for TextMeshPro (the TMPro package, not available here): TMP_SpriteAsset and ShaderUtilities' keyword names.
using UnityEngine;

namespace TMPro
{
    // The sprites a text shows inline.
    public class TMP_SpriteAsset : ScriptableObject
    {
    }

    public static class ShaderUtilities
    {
        public static string Keyword_Outline = "OUTLINE_ON";
        public static string Keyword_Underlay = "UNDERLAY_ON";
    }
}
