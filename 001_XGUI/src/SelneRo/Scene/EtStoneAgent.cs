/*
 * Swaps a skinned mesh renderer's shared material for a named stone material and back. The
 * renderer setter records the material the renderer had when it was assigned. IntoStoneState
 * applies the material named name plus ".mat", taken from the asset cache or loaded
 * asynchronously. OutStoneState or Reset puts the recorded material back, and Clean releases the
 * cached stone material and forgets the renderer.
 */
using AssetManagement;
using UnityEngine;

namespace SelneRo.Scene
{
    public class EtStoneAgent
    {
        private SkinnedMeshRenderer m_renderer;
        private Material old_Material;
        private Material color_Material;

        //是否石化状态
        private bool isStoneState;

        public SkinnedMeshRenderer renderer
        {
            get => m_renderer;
            set
            {
                if (m_renderer == value) return;

                m_renderer = value;

                // The material captured here is what Reset restores, so the renderer must be
                // assigned before any stone material is applied.
                if (m_renderer != null) old_Material = m_renderer.sharedMaterial;
            }
        }

        public void IntoStoneState(string name)
        {
            isStoneState = true;

            GetColorMaterial(name);
        }

        public void OutStoneState()
        {
            isStoneState = false;

            Reset();
        }

        /// <summary>
        /// 获取颜色变化材质球
        /// </summary>
        private void GetColorMaterial(string name)
        {
            // Only the first call loads the material; later calls reuse the loaded material
            // directly.
            if (color_Material == null)
            {
                LoadAsync(name);
            }
            else
            {
                renderer.sharedMaterial = color_Material;
            }
        }

        /// <summary>
        /// 重置回原来的状态
        /// </summary>
        public void Reset()
        {
            if (old_Material != null && renderer != null)
                renderer.sharedMaterial = old_Material;
            isStoneState = false;
        }

        public void Clean()
        {
            //使用资源库可能存在多个实体引用同一资源
            if (color_Material != null)
            {
                // The material is destroyed and dropped only while the asset cache still holds it;
                // otherwise the reference is kept.
                if (AssetCache.ContainsRawObject(color_Material))
                {
                    AssetUtility.DestroyAsset(color_Material, 0f);
                    color_Material = null;
                }
            }

            m_renderer = null;
            old_Material = null;
            renderer = null;
        }

        //Load Asset
        void LoadAsync(string name)
        {
            string asset_name = name + ".mat";
            if (AssetCache.ContainsRawObject(asset_name))
            {
                color_Material = AssetCache.GetRawObject<Material>(asset_name);
                renderer.sharedMaterial = color_Material;
            }
            else
            {
                if (AssetUtility.Contains(asset_name))
                {
                    var loader = AssetUtility.LoadAsset<Material>(asset_name);
                    if (loader == null)
                    {
                        return;
                    }

                    loader.onComplete += (async) =>
                    {
                        // The load may finish after OutStoneState, and this check keeps a late
                        // result from replacing the restored material.
                        if (!isStoneState)
                        {
                            return;
                        }

                        if (string.IsNullOrEmpty(async.Error))
                        {
                            color_Material = loader.GetRawObject<Material>();
                        }

                        renderer.sharedMaterial = color_Material;
                    };
                }
            }
        }
    }
}
