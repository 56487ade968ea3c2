// Stand-in for Unity Standard Assets (Unity's public Standard Assets package, Water, not available here): Water, the reflective and
// refractive water, with the project's added disableFog. Plain: its settings are stored; nothing is rendered.
using UnityEngine;

namespace UnityStandardAssets.Water
{
    public class Water : MonoBehaviour
    {
        public enum WaterMode
        {
            Simple = 0,
            Reflective = 1,
            Refractive = 2
        }

        public WaterMode waterMode = WaterMode.Refractive;
        public int textureSize = 256;
        public LayerMask reflectLayers = -1;
        public LayerMask refractLayers = -1;
        public bool disableFog;
    }
}
