/*
 * Keeps a named set of child panels for a view and creates them on demand. AddPanel only records a
 * name, an asset and a parent; nothing loads until EnabledDisablePanel(true) starts a
 * LoadCoroutine for each panel without an instance. Each finished load instantiates the asset
 * under its parent and raises onPanelInit with the panel name and object. Clear destroys the
 * instances and empties the table. OnDestroy hands the table back to a static pool shared by all
 * XViewPanels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using AssetManagement;


namespace XGUI
{
    /// <summary>
    /// 视图面板。
    /// 通过该类可以管理视图界面下的所有子级别面板
    /// </summary>
    public class XViewPanels : MonoBehaviour
    {
        /// <summary>
        /// 面板信息
        /// </summary>
        public class PanelInfo
        {
            private string m_PanelName;
            /// <summary>
            /// 面板名称
            /// </summary>
            public string panelName
            {
                get { return m_PanelName; }
                set { m_PanelName = value; }
            }

            private string m_AssetName;
            /// <summary>
            /// 资源名称
            /// </summary>
            public string assetName
            {
                get { return m_AssetName; }
                set { m_AssetName = value; }
            }

            /// <summary>
            /// Null until OnComplete instantiates the panel; EnabledDisablePanel uses this to
            /// decide which panels still need loading.
            /// </summary>
            private GameObject m_GameObject;
            /// <summary>
            /// 游戏物体
            /// </summary>
            public GameObject gameObject
            {
                get { return m_GameObject; }
                set { m_GameObject = value; }
            }

            private Transform m_ParentTransform;
            /// <summary>
            /// 父节点
            /// </summary>
            public Transform parentTransform
            {
                get { return m_ParentTransform; }
                set { m_ParentTransform = value; }
            }
        }

        [Serializable]
        public class ViewPanelsEvent : UnityEvent<string, GameObject> { }

        public ViewPanelsEvent onPanelInit { get { return m_OnPanelInit; } }
        /// <summary>
        /// 监听初始化完毕回调Action
        /// </summary>
        /// <param name="key">name</param>
        /// <param name="go">面板的物体</param>
        private ViewPanelsEvent m_OnPanelInit = new ViewPanelsEvent();


        /// <summary>
        /// 启动面板
        /// </summary>
        private Dictionary<string, PanelInfo> m_Panels;
        /// <summary>
        /// A table is taken from this pool lazily in AddPanel and given back in OnDestroy.
        /// </summary>
        private static ObjectPool<Dictionary<string, PanelInfo>> s_Pool = new ObjectPool<Dictionary<string, PanelInfo>>();

        /// <summary>
        /// 添加面板
        /// <param name="name">面板名称</param>
        /// <param name="assetName">资源名称</param>
        /// <param name="parent">面板父节点</param>
        /// </summary>
        public bool AddPanel(string name,string assetName, Transform parent)
        {
            if (m_Panels == null)
            {
                m_Panels = s_Pool.Get();
            }

            // A repeated name is logged and rejected, keeping the first entry; a null name makes
            // the dictionary throw.
            if (m_Panels.ContainsKey(name))
            {
                Debug.LogErrorFormat("XViewPanels.AddPanel  重复增加面板 name={0} assetName={1} parent={2}", name, assetName, parent);
                return false;
            }

            PanelInfo pi = new PanelInfo();
            pi.panelName = name;
            pi.assetName = assetName;
            pi.parentTransform = parent;

            m_Panels[name] = pi;
            return true;
        }

        /// <summary>
        /// 是否激活面板
        /// <para> 仅界面初始化的时候才会调用到 </para>
        /// </summary>
        /// <param name="isEnabled">激活或者禁用</param>
        public void EnabledDisablePanel(bool isEnabled)
        {
            // Repeating the current state returns early, so a second enable starts no duplicate
            // loads. Clear leaves this flag as it is, so panels added after Clear while enabled
            // wait for a disable and re-enable.
            if (m_IsEnabled == isEnabled)
            {
                return;
            }
            m_IsEnabled = isEnabled;

            //关闭界面 关闭挂起功能即可
            if (!m_IsEnabled)
            {
                // Disabling stops every running load but keeps panels already created; a later
                // enable restarts only the unfinished ones.
                StopAllCoroutines();
                return;
            }

            if (m_Panels == null)
            {
                return;
            }

            //--打开界面 加载
            foreach (var pair in m_Panels)
            {
                if (pair.Value.gameObject == null)
                {
                    StartCoroutine(LoadCoroutine(pair.Value));
                }
            }
        }
        private bool m_IsEnabled;

        /// <summary>
        /// 加载面板gameObject
        /// </summary>
        private IEnumerator LoadCoroutine(PanelInfo panelInfo)
        {
            AssetInternalLoader loader = AssetUtility.LoadAsset<GameObject>(panelInfo.assetName);

            yield return loader;

            // On an error the panel stays without an instance and no event fires; the next disable
            // and enable tries it again.
            if (!string.IsNullOrEmpty(loader.Error))//错误
            {
                Debug.LogErrorFormat("XViewPanels.LoadCoroutine  error={0}", loader.Error);
                yield break;
            }

            // Rechecks the flag after the wait so no panel is created while the view is disabled.
            if (!m_IsEnabled)
                yield break;

            OnComplete(panelInfo, loader);
        }
        /// <summary>
        /// An override that skips this base call leaves gameObject null and raises no onPanelInit.
        /// </summary>
        protected virtual void OnComplete(PanelInfo panelInfo, AssetInternalLoader loader)
        {
            panelInfo.gameObject = loader.Instantiate<GameObject>(panelInfo.parentTransform);

            //通知订阅过这个面板初始化的地方
            m_OnPanelInit.Invoke(panelInfo.panelName, panelInfo.gameObject);
        }

        /// <summary>
        /// 清理面板数据
        /// </summary>
        public void Clear()
        {
            StopAllCoroutines();

            if (m_Panels != null)
            {
                foreach (var pair in m_Panels)
                {
                    if (pair.Value.gameObject != null)
                    {
                        // Only loaded panels are destroyed here; the entries are dropped by the
                        // Clear below, and the dictionary itself is kept for reuse.
                        AssetUtility.DestroyAsset(pair.Value.gameObject);
                        pair.Value.gameObject = null;
                        pair.Value.parentTransform = null;
                    }
                }
                m_Panels.Clear();
            }
        }


        private void OnDestroy()
        {
            Clear();

            if (m_Panels != null)
            {
                // Cleared just above, so the table goes back to the pool empty.
                s_Pool.Release(m_Panels);
                m_Panels = null;
            }
        }
    }
}
