using System;
using AssetManagement;
using UnityEngine;
using UnityEngine.UI;

namespace XGUI
{
    /// <summary>
    /// Image that can hide without leaving the layout (visible) and take its sprite from the asset
    /// system by name (spriteAssetName); onComplete runs each time a loaded sprite is applied. A
    /// sprite loaded by name is released when it is replaced or the image is destroyed.
    /// </summary>
    public class XImage : Image
    {
        [SerializeField]
        private bool m_Visible = true;

        [SerializeField]
        private string m_SpriteAssetName;

        public Action onComplete;

        private AssetInternalLoader m_Loader;
        private Sprite m_LoadedSprite;

        public bool visible
        {
            get { return m_Visible; }
            set
            {
                if (m_Visible == value)
                {
                    return;
                }
                m_Visible = value;
                SetAllDirty();
            }
        }

        /// <summary>
        /// Setting a name starts its load; the sprite is applied when the load completes. An empty
        /// name clears the sprite.
        /// </summary>
        public string spriteAssetName
        {
            get { return m_SpriteAssetName; }
            set
            {
                if (m_SpriteAssetName == value)
                {
                    return;
                }
                m_SpriteAssetName = value;
                CancelLoad();
                if (string.IsNullOrEmpty(value))
                {
                    ApplySprite(null);
                    return;
                }
                m_Loader = AssetUtility.LoadAsset<Sprite>(value);
                if (m_Loader == null)
                {
                    return;
                }
                if (m_Loader.IsDone())
                {
                    OnSpriteLoaded(m_Loader);
                }
                else
                {
                    m_Loader.onComplete += OnSpriteLoaded;
                }
            }
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            if (m_Visible)
            {
                base.OnPopulateMesh(vh);
            }
            else
            {
                vh.Clear();
            }
        }

        protected override void OnDestroy()
        {
            CancelLoad();
            ReleaseLoadedSprite();
            onComplete = null;
            base.OnDestroy();
        }

        private void OnSpriteLoaded(AssetInternalLoader loader)
        {
            loader.onComplete -= OnSpriteLoaded;
            if (loader != m_Loader)
            {
                return;
            }
            m_Loader = null;
            if (!string.IsNullOrEmpty(loader.Error))
            {
                XLogger.WARNING("XImage: " + loader.Error);
                return;
            }
            ApplySprite(loader.GetRawObject<Sprite>());
            if (onComplete != null)
            {
                onComplete();
            }
        }

        private void ApplySprite(Sprite loaded)
        {
            ReleaseLoadedSprite();
            m_LoadedSprite = loaded;
            sprite = loaded;
        }

        private void CancelLoad()
        {
            if (m_Loader != null)
            {
                m_Loader.onComplete -= OnSpriteLoaded;
                m_Loader = null;
            }
        }

        private void ReleaseLoadedSprite()
        {
            if (m_LoadedSprite != null)
            {
                AssetUtility.DestroyAsset(m_LoadedSprite);
                m_LoadedSprite = null;
            }
        }
    }
}
