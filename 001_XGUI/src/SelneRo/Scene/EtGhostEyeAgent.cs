/*
 * Switches a skinned mesh renderer to a material built from the GhostEye shader, carrying over the
 * original main texture, and Reset puts the recorded original back. The renderer must be assigned
 * first, because its setter captures the material to restore and PlayGhostEye uses it directly.
 * The ghost material is created once and kept across Reset for reuse.
 */
using UnityEngine;
using AssetManagement;

namespace SelneRo.Scene
{
    public class EtGhostEyeAgent
    {
        SkinnedMeshRenderer m_renderer;
        public SkinnedMeshRenderer renderer
        {
            get
            {
                return m_renderer;
            }
            set
            {
                if (m_renderer == value)
                    return;
                m_renderer = value;
                if (m_renderer != null)
                {
                    old_Material = m_renderer.sharedMaterial;
                }
            }
        }
        Material old_Material;
        Material color_Material;
        bool isGhostEye = false;

        public void PlayGhostEye()
        {
            if (isGhostEye)
                return;
            GetColorMaterial(old_Material);
            renderer.sharedMaterial = color_Material;

            isGhostEye = true;
        }


        /// <summary>
        /// Runs the build only once per agent; if the shader cannot be found, color_Material stays
        /// null.
        /// </summary>
        void GetColorMaterial(Material srcMateria)
        {
            if (color_Material == null)
            {
                Shader tempsSader = XShader.GetShader("X_Shader/D_Effect/GhostEye");
                if (tempsSader != null)
                {
                    color_Material = new Material(tempsSader);
                    color_Material.SetTexture("_MainTex", old_Material.GetTexture("_MainTex"));
                }
            }
        }
        public void Reset()
        {
            if (old_Material != null && renderer != null)
            {
                renderer.sharedMaterial = old_Material;
            }
            // Clearing the flag lets PlayGhostEye apply the kept ghost material again.
            isGhostEye = false;
        }
        public void Clean()
        {
            if (color_Material != null)
            {
                if (AssetCache.ContainsRawObject(color_Material))
                {
                    AssetUtility.DestroyAsset(color_Material);
                    color_Material = null;
                }
            }

            m_renderer = null;
            old_Material = null;
            renderer = null;
        }
    }
}
