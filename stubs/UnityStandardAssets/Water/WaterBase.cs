// Stand-in for Unity Standard Assets (Unity's public Standard Assets package, Water, not available here): WaterBase and WaterQuality.
// Plain: the quality and the shared material are stored; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.Water
{
    public enum WaterQuality
    {
        High = 2,
        Medium = 1,
        Low = 0
    }

    public class WaterBase : MonoBehaviour
    {
        public Material sharedMaterial;
        public WaterQuality waterQuality = WaterQuality.High;
    }
}
