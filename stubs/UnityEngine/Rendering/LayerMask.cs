// Stand-in for UnityEngine (the Unity engine, not available here): LayerMask and the one table of layer names.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        // Unity's built-in layers, then the project's own from 8 up: every name the game code passes.
        private static readonly string[] s_Layers =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "UIModel", "Entity", "GMEntityLayer", "EtTrigger", "Floor", "floor", "Wall", "WaterSurface",
            "JumpPoint", "ShadowsCast", "ShadowsReceive", "FightEffect", "Particle_High", "Particle_Mid", "Particle_Low", "Particle_SHide",
            "UIHide", "GUI3DX", null, null, null, null, null, null
        };

        [SerializeField]
        private int m_Mask;

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        // -1 for a name that is not a layer, as in Unity; names are case-sensitive.
        public static int NameToLayer(string layerName)
        {
            return layerName == null ? -1 : Array.IndexOf(s_Layers, layerName);
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < s_Layers.Length ? s_Layers[layer] ?? string.Empty : string.Empty;
        }

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null)
            {
                throw new ArgumentNullException(nameof(layerNames));
            }
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
