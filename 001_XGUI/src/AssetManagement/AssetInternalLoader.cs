using System;
using System.Collections.Generic;
using UnityEngine;

namespace AssetManagement
{
    /// <summary>
    /// One asset being loaded. A coroutine can yield it; onComplete runs once, on a later frame than the LoadAsset call
    /// (or inside Update, which pumps the load at once). Error is empty when the asset was found.
    /// </summary>
    public class AssetInternalLoader : CustomYieldInstruction
    {
        public Action<AssetInternalLoader> onComplete;

        private UnityEngine.Object m_RawObject;
        private bool m_Done;
        // The loader of the same name that this one waits on, and the ones that wait on this one.
        private AssetInternalLoader m_First;
        private List<AssetInternalLoader> m_Followers;

        internal AssetInternalLoader(string name, Type type)
        {
            assetName = name;
            assetType = type;
            requestTime = Time.unscaledTime;
        }

        internal float requestTime { get; private set; }

        public string assetName { get; private set; }

        public Type assetType { get; private set; }

        public string Error { get; private set; }

        // The bundle load in flight, if any; the profiler shows its progress.
        public AsyncOperation asyncOperation { get; internal set; }

        public override bool keepWaiting
        {
            get { return !m_Done; }
        }

        public bool IsDone()
        {
            return m_Done;
        }

        public float GetProgress()
        {
            if (m_Done)
            {
                return 1f;
            }
            return asyncOperation != null ? asyncOperation.progress : 0f;
        }

        public void Update()
        {
            if (!m_Done)
            {
                AssetManager.Instance.Pump(m_First ?? this);
            }
        }

        internal void Follow(AssetInternalLoader first)
        {
            m_First = first;
            if (first.m_Followers == null)
            {
                first.m_Followers = new List<AssetInternalLoader>();
            }
            first.m_Followers.Add(this);
        }

        public T GetRawObject<T>() where T : UnityEngine.Object
        {
            return m_RawObject as T;
        }

        public T Instantiate<T>() where T : UnityEngine.Object
        {
            return Instantiate<T>(null);
        }

        public T Instantiate<T>(Transform parent) where T : UnityEngine.Object
        {
            return m_RawObject == null ? null : AssetCache.InstantiateObject<T>(assetName, parent);
        }

        internal void Complete(UnityEngine.Object rawObject, string error)
        {
            m_RawObject = rawObject;
            Error = error;
            m_Done = true;
            Action<AssetInternalLoader> handler = onComplete;
            if (handler != null)
            {
                try
                {
                    handler(this);
                }
                catch (Exception e)
                {
                    XLogger.ERROR(e);
                }
            }
            if (m_Followers == null)
            {
                return;
            }
            foreach (AssetInternalLoader follower in m_Followers)
            {
                // Each loader holds its own reference on the asset, as a later load of the cached asset does.
                AssetCache.RawObjectInfo info;
                if (rawObject != null && AssetCache.AllRawObjectNameMap.TryGetValue(assetName, out info))
                {
                    info.m_ReferenceCount++;
                }
                follower.Complete(rawObject, error);
            }
        }
    }
}
