// Stand-in for UnityEngine (the Unity engine, not available here): LODGroup and its LOD levels, whose values are kept.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LOD
    {
        public float screenRelativeTransitionHeight;
        public Renderer[] renderers;

        public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
        {
            this.screenRelativeTransitionHeight = screenRelativeTransitionHeight;
            this.renderers = renderers;
        }
    }

    public class LODGroup : Component
    {
        [SerializeField]
        private LOD[] m_LODs = new LOD[0];

        public bool enabled { get; set; } = true;

        public void SetLODs(LOD[] lods)
        {
            m_LODs = lods == null ? new LOD[0] : (LOD[])lods.Clone();
        }

        // Bounds matter only to a real LOD selection, which does not run here.
        public void RecalculateBounds()
        {
        }
    }
}
