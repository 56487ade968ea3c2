using UnityEngine;
using UnityEngine.Networking;

namespace AssetManagement
{
    /// <summary>
    /// One download of an asset path, created and driven by AssetDownloadManager: the manager starts it, calls
    /// DoLoadingUpdate every frame while it is loading and reports it once IsDone.
    /// </summary>
    public abstract class AssetDownloader
    {
        public enum State
        {
            None,
            Processing,
            Pause,
            Abort,
            Done,
            Error,
            ErrorMd5,
        }

        protected string m_WebUrl;
        protected string m_Error;
        protected string m_AssetBundleName;
        protected int m_Timeout;
        protected int m_Priority;
        protected State m_State = State.None;
        protected UnityWebRequest uf;
        protected AsyncOperation m_AsyncOperation;

        // A background download (shown apart in the profiler).
        public bool isBack;
        // The download ran over its time at least once.
        public bool isTimeout;
        // Bytes per second of the current attempt.
        public int secondByte;

        public int bytesReceived { get; set; }

        public bool IsLoading
        {
            get { return m_State == State.Processing; }
        }

        public bool IsAbort
        {
            get { return m_State == State.Abort; }
        }

        public string WebUrl
        {
            get { return m_WebUrl; }
        }

        public string Error
        {
            get { return m_Error; }
        }

        public string AssetBundleName
        {
            get { return m_AssetBundleName; }
            internal set { m_AssetBundleName = value; }
        }

        public int Priority
        {
            get { return m_Priority; }
            internal set { m_Priority = value; }
        }

        public UnityWebRequest UnityWebRequest
        {
            get { return uf; }
        }

        public State state
        {
            get { return m_State; }
        }

        // The size of the file when known, else 0.
        public virtual int totalByteSize
        {
            get { return 0; }
        }

        // Builds uf, the request that Start sends.
        protected abstract void InitResetWebRequest();

        public virtual void Start()
        {
            if (IsLoading)
            {
                if (AssetDownloadManager.LogEnabled)
                {
                    Debug.LogWarningFormat("AssetDownloader::Start  Loading == true {0}", m_WebUrl);
                }
                return;
            }
            m_State = State.Processing;
            m_Error = null;
            InitResetWebRequest();
            if (m_Timeout > 0)
            {
                uf.timeout = m_Timeout;
            }
            m_AsyncOperation = uf.SendWebRequest();
        }

        // Drops the request; a later Start sends a new one.
        public virtual void Pause()
        {
            if (IsLoading)
            {
                m_State = State.Pause;
                ReleaseRequest();
            }
        }

        public virtual void Abort()
        {
            if (IsLoading)
            {
                m_State = State.Abort;
                ReleaseRequest();
            }
        }

        public virtual bool IsDone()
        {
            return m_State == State.Done || m_State == State.Error || m_State == State.ErrorMd5;
        }

        public abstract float GetProgress();

        public abstract void DoLoadingUpdate();

        public virtual void Dispose()
        {
            ReleaseRequest();
        }

        private void ReleaseRequest()
        {
            m_AsyncOperation = null;
            if (uf != null)
            {
                uf.Abort();
                uf.Dispose();
                uf = null;
            }
        }
    }
}
