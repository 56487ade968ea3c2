/*
 * Loads the template at most once at a time. m_Loader holds the pending load and also stops a
 * second call from starting another one. OnTemplateLoaded clears it, stores the loaded object and
 * hands over to OnLoadComplete. OnDestroy unhooks any pending load and releases a template that
 * AssetCache reports as its own.
 */
using AssetManagement;
using UnityEngine;

namespace XGUI
{
    /// <summary>
    /// A view built from a template: the template set on the component, or else the prefab named
    /// by templateAsset, loaded through the asset system. StartLoad runs at Start; OnLoadComplete
    /// follows once the template is there.
    /// </summary>
    public class XLoader : XView
    {
        /// <summary>
        /// Set in the inspector or filled by OnTemplateLoaded; while it is set, StartLoad loads
        /// nothing and calls OnLoadComplete again on every call.
        /// </summary>
        [SerializeField]
        protected GameObject m_Template;

        [SerializeField]
        protected string m_TemplateAsset;

        /// <summary>
        /// Non-null only while a load is pending; cleared when the load completes or the view is
        /// destroyed.
        /// </summary>
        private AssetInternalLoader m_Loader;

        public GameObject template
        {
            get { return m_Template; }
        }

        public string templateAsset
        {
            get { return m_TemplateAsset; }
            set { m_TemplateAsset = value; }
        }

        public override void Start()
        {
            base.Start();
            StartLoad();
        }

        public virtual void StartLoad()
        {
            if (m_Template != null)
            {
                OnLoadComplete();
                return;
            }
            // No asset name, or a load already running: return without calling OnLoadComplete.
            if (string.IsNullOrEmpty(m_TemplateAsset) || m_Loader != null)
            {
                return;
            }
            m_Loader = AssetUtility.LoadAsset<GameObject>(m_TemplateAsset);
            if (m_Loader == null)
            {
                return;
            }
            // A loader that is already done is handled at once, since its onComplete may not fire
            // again.
            if (m_Loader.IsDone())
            {
                OnTemplateLoaded(m_Loader);
            }
            else
            {
                m_Loader.onComplete += OnTemplateLoaded;
            }
        }

        protected virtual void OnLoadComplete()
        {
        }

        public override void OnDestroy()
        {
            if (m_Loader != null)
            {
                // Unhooking keeps a load that finishes after destruction from calling into this
                // object.
                m_Loader.onComplete -= OnTemplateLoaded;
                m_Loader = null;
            }
            if (m_Template != null && AssetCache.ContainsRawObject(m_Template))
            {
                AssetUtility.DestroyAsset(m_Template);
                m_Template = null;
            }
            base.OnDestroy();
        }

        private void OnTemplateLoaded(AssetInternalLoader loader)
        {
            loader.onComplete -= OnTemplateLoaded;
            // Clearing m_Loader before the error check lets a later StartLoad try again after a
            // failed load.
            m_Loader = null;
            if (!string.IsNullOrEmpty(loader.Error))
            {
                XLogger.ERROR("XLoader: " + loader.Error);
                return;
            }
            m_Template = loader.GetRawObject<GameObject>();
            OnLoadComplete();
        }
    }
}
