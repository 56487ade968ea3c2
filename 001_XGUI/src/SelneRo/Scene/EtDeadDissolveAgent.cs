/*
 * Swaps a skinned mesh renderer onto a dissolve material and animates its threshold so the mesh
 * dissolves away, and can later put the original material back. Setting renderer records the
 * current shared material as the one to restore, so renderer must be assigned before PlayDissovle.
 * On first use the dissolve material loads asynchronously: DoReflective starts the load and
 * returns, then LoadDone applies the material and sets breflective. Only after that does Update,
 * which the owner calls every frame, advance the effect. Later plays reuse the cached material and
 * apply it at once.
 */
using UnityEngine;
using AssetManagement;

namespace SelneRo.Scene
{
    public class EtDeadDissolveAgent
    {
        /// <summary>
        /// Edge colour used when PlayDissovle gets no colour; a play that passes a colour replaces
        /// it for all later plays.
        /// </summary>
        Color pColor = Color.red;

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
        bool breflective = false;

        float autoTime;
        public void Update(float deltaTime, float time)
        {
            if (m_renderer == null)
                return;

            if (breflective)
            {
                if (autoTime < 1)
                {
                    // Rises at 0.5 per second, so the threshold goes from 0 to 1 in about two
                    // seconds; at 60 frames per second each frame adds about 0.0083.
                    autoTime += deltaTime * 0.5f;
                    renderer.sharedMaterial.SetFloat("_DissolveThreshold", autoTime);
                }
            }
        }
        public void PlayDissovle(Color color = new Color())
        {
            if (breflective)
                return;
            // new Color() is transparent black (0,0,0,0), the same as the default argument, so
            // passing it keeps the current edge colour.
            if (color != new Color())
            {
                pColor = color;
            }
            DoReflective();
        }


        AssetInternalLoader loader;
        void GetColorMaterial()
        {
            if (color_Material == null)
            {
                loader = AssetUtility.LoadAsset<Material>("Custom_DissolveEffect.mat");
                loader.onComplete += LoadDone;
            }
        }
        void LoadDone(AssetInternalLoader load)
        {
            if (string.IsNullOrEmpty(load.Error))
            {
                color_Material = load.GetRawObject<Material>();
                renderer.sharedMaterial = color_Material;
                renderer.sharedMaterial.SetTexture("_MainTex", old_Material.GetTexture("_MainTex"));
                renderer.sharedMaterial.SetColor("_DissolveEdgeColor", pColor);
                breflective = true;
            }
        }
        void DoReflective()
        {
            if (renderer == null)
                return;
            GetColorMaterial();
            // On the first play the load has only just started, so here the material is still null
            // and LoadDone applies it later instead.
            if (color_Material == null)
                return;
            renderer.sharedMaterial = color_Material;
            renderer.sharedMaterial.SetTexture("_MainTex", old_Material.GetTexture("_MainTex"));
            renderer.sharedMaterial.SetColor("_DissolveEdgeColor", pColor);
            breflective = true;
        }
        /// <summary>
        /// Unsubscribing from the loader stops a load that finishes after cancelling from putting
        /// the dissolve material back on. Setting autoTime to 0 makes the next play dissolve from
        /// the start.
        /// </summary>
        public void CanelReflective()
        {
            breflective = false;
            if (loader != null)
            {
                loader.onComplete -= LoadDone;
                loader = null;
            }
            if (old_Material != null && renderer != null)
            {
                renderer.sharedMaterial = old_Material;
            }
            autoTime = 0;
        }
        public void Reset()
        {
            CanelReflective();
            autoTime = 0;
        }
        public void Clean()
        {
            Reset();
            if (loader != null)
            {
                loader.onComplete -= LoadDone;
                loader = null;
            }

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
