/*
 * Builds and drives downloads of asset bundles by path, using the shared download manager and the
 * asset manager's loader options. The first class only fills in a pooled thread-based file
 * downloader: two URLs, the save path, hash, version and size. The second fetches the bundle
 * through Unity's asset bundle cache instead of writing a file. After Start sends the request, the
 * owner polls DoLoadingUpdate each tick. That poll tracks progress and speed, restarts the request
 * after a 120 second stall, and sets the final state. Pause, Abort and Dispose tear the request
 * down, and IsDone reports whether a terminal state has been reached.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace AssetManagement
{
    public class AssetBundleDownloader : AssetFileThreadDownloader
    {
        /// <summary>
        /// Gets an instance from the download manager keyed by path, timeout and priority, then
        /// overwrites its fields, so every field that matters is set on each call.
        /// </summary>
        public static AssetBundleDownloader GetAssetBundle(string assetPath, string downloadPath, string md5 = null, string version = null, int timeout = 0, int priority = 0)
        {
            AssetBundleDownloader loader = AssetDownloadManager.Instance.GetDownloadInstance<AssetBundleDownloader>(assetPath, timeout, priority);
            // The two URLs come from the same lookup with different index arguments, -1 and 0.
            loader.m_WebUrl = AssetManager.Instance.AssetLoaderOptions.GetAssetDownloadUrl(assetPath, -1);
            loader.m_WebUrl2 = AssetManager.Instance.AssetLoaderOptions.GetAssetDownloadUrl(assetPath, 0);
            loader.m_Md5 = md5;
            loader.m_Timeout = timeout;
            loader.m_Priority = priority;
            // A null or empty downloadPath falls back to the options' save path for this asset.
            loader.m_DownloadPath = string.IsNullOrEmpty(downloadPath) ? AssetManager.Instance.AssetLoaderOptions.GetAssetDownloadSavePath(assetPath) : downloadPath;
            loader.m_Version = version;
            loader.m_AssetBundleName = assetPath;
            return loader;
        }

        public override int totalByteSize
        {
            // The size is looked up from the asset manager by bundle name on every read rather
            // than stored.
            get { return AssetManager.Instance.GetAssetBundleSize(m_AssetBundleName); }
        }
    }

    public class AssetCacheloaderMini : AssetDownloader
    {
        protected string m_Md5;
        protected string m_Version;
        /// <summary>
        /// Cache key handed to Unity's web request, made from the asset path and md5.
        /// </summary>
        protected CachedAssetBundle m_CachedAssetBundle;
        protected UnityWebRequest m_UnityWebRequest;
        protected UnityWebRequestAsyncOperation m_UnityWebRequestAsyncOperation;
        public UnityWebRequestAsyncOperation UnityWebRequestAsyncOperation => m_UnityWebRequestAsyncOperation;
        public float progress { get; private set; }
        private bool m_IsTickPause;
        private int m_totalByteSize;
        public override int totalByteSize
        {
            get { return m_totalByteSize; }
        }

        /// <summary>
        /// Set from realtimeSinceStartup whenever a request is sent; both the timeout and the speed
        /// figure measure from it.
        /// </summary>
        public float startDownloadTime;

        /// <summary>
        /// Counts restarts after a stall; ReDownload raises it and DoLoadingUpdate stops restarting
        /// once it reaches 3.
        /// </summary>
        private int retryTimes = 0;

        public static AssetCacheloaderMini Get(string assetPath, string downloadPath = null, string md5 = null, string version = null, int timeout = 0, int priority = 0, bool isback = false)
        {
            AssetCacheloaderMini loader = AssetDownloadManager.Instance.GetDownloadInstance<AssetCacheloaderMini>(assetPath, timeout, priority);
            loader.m_WebUrl = AssetManager.Instance.AssetLoaderOptions.GetAssetDownloadUrl(assetPath, -1);
            loader.m_Md5 = md5;
            loader.m_Timeout = timeout;
            loader.m_Priority = priority;
            loader.m_AssetBundleName = assetPath;
            loader.m_CachedAssetBundle = AssetUtility.CreateCachedAssetBundle(assetPath, md5);
            loader.isBack = isback;
            return loader;
        }

        /// <summary>
        /// Reads the size again and builds a fresh request; the caller must send it.
        /// </summary>
        protected override void InitResetWebRequest()
        {
            m_totalByteSize = AssetManager.Instance.GetAssetBundleSize(m_AssetBundleName);
            m_UnityWebRequest = UnityWebRequestAssetBundle.GetAssetBundle(m_WebUrl, m_CachedAssetBundle);
        }

        public override void Start()
        {
            // A second Start while a request is running is ignored, so only one request is ever in
            // flight.
            if (IsLoading)
            {
                if (AssetDownloadManager.LogEnabled)
                {
                    Debug.LogWarningFormat("AssetDownloader::Start  Loading == true {0}", m_WebUrl);
                }
                return;
            }

            m_State = State.Processing;

            InitResetWebRequest();
            m_UnityWebRequestAsyncOperation = m_UnityWebRequest.SendWebRequest();
            startDownloadTime = Time.realtimeSinceStartup;
        }

        void DownloadFileCompleted()
        {
            m_State = State.Done;
        }

        /// <summary>
        /// Pause and Abort are not terminal here; only Done, Error and ErrorMd5 count.
        /// </summary>
        public override bool IsDone()
        {
            return m_State == State.Done || m_State == State.Error || m_State == State.ErrorMd5;
        }

        public override void Pause()
        {
            if (IsLoading)
            {
                m_IsTickPause = true;
                m_State = State.Pause;
                try
                {
                    if (m_UnityWebRequest != null)
                    {
                        // Abort before Dispose; nulling both fields makes DoLoadingUpdate return
                        // at once until Start builds a new request.
                        m_UnityWebRequest.Abort();
                        m_UnityWebRequest.Dispose();
                        m_UnityWebRequest = null;
                        m_UnityWebRequestAsyncOperation = null;
                    }
                }
                catch (System.Exception ex)
                {
                    XLogger.ERROR_Format(nameof(AssetCacheloaderMini) + "::" + nameof(Pause) + " " + ex.ToString());
                }
            }
            else if (AssetDownloadManager.LogEnabled)
            {
                Debug.LogWarningFormat(nameof(AssetCacheloaderMini) + "::" + nameof(Abort) + "  Loading == false {0}", m_WebUrl);
            }
        }

        public override void Abort()
        {
            if (IsLoading)
            {
                m_State = State.Abort;
                try
                {
                    if (m_UnityWebRequest != null)
                    {
                        m_UnityWebRequest.Abort();
                        m_UnityWebRequest.Dispose();
                        m_UnityWebRequest = null;
                        m_UnityWebRequestAsyncOperation = null;
                    }
                }
                catch (System.Exception ex)
                {
                    XLogger.ERROR_Format(nameof(AssetCacheloaderMini) + "::" + nameof(Abort) + " " + ex.ToString());
                }
            }
            else if (AssetDownloadManager.LogEnabled)
            {
                Debug.LogWarningFormat(nameof(AssetCacheloaderMini) + "::" + nameof(Abort) + "  Loading == false {0}", m_WebUrl);
            }
        }

        public override void DoLoadingUpdate()
        {
            // Null after Pause, Abort or Dispose, so polling a stopped loader does nothing.
            if (m_UnityWebRequest == null) return;

            // Each ReDownload resets startDownloadTime, so every attempt gets its own 120 seconds;
            // with retryTimes running 0, 1, 2 there are at most three restarts.
            if (Time.realtimeSinceStartup - startDownloadTime > 120)
            {
                isTimeout = true;
                Debug.LogError("下载时间过长！！！！" + m_AssetBundleName);
                if (retryTimes < 3)
                {
                    ReDownload();
                }
                else
                {
                    Debug.LogError(" 重新下载次数 超过三次 资源依旧没下载完成" + m_AssetBundleName);
                }
            }
            if (m_UnityWebRequest.isNetworkError)
            {
                m_Error = m_UnityWebRequest.error;
                Debug.LogError(" AssetCacheloaderMini Error " + m_AssetBundleName + "/" + m_Error);
                m_State = AssetDownloader.State.Error;
            }

            if (!string.IsNullOrEmpty(m_UnityWebRequest.error))
            {
                m_Error = m_UnityWebRequest.error;
                Debug.LogError(" AssetCacheloaderMini Error 2 " + m_AssetBundleName + "/" + m_Error);
                m_State = AssetDownloader.State.Error;
            }

            // Progress and bytes are read from the async operation of the current request.
            progress = m_UnityWebRequestAsyncOperation.progress;
            bytesReceived = (int)m_UnityWebRequestAsyncOperation.webRequest.downloadedBytes;
            // Average speed since the last send, for example 600000 bytes after 3 seconds gives
            // 200000 bytes per second.
            secondByte = (int)(bytesReceived / (Time.realtimeSinceStartup - startDownloadTime));
            if (m_UnityWebRequestAsyncOperation != null && m_UnityWebRequestAsyncOperation.isDone)
            {
                // Done is set last in the tick, so it replaces an Error set above once the
                // operation finishes, and m_Error still holds the request's error text for callers
                // to check.
                m_State = AssetDownloader.State.Done;
                m_Error = m_UnityWebRequest.error;
            }
        }

        /// <summary>
        /// Restarts with the same URL and cache entry, replacing the stalled request.
        /// </summary>
        public void ReDownload()
        {
            m_UnityWebRequest.Abort();
            m_UnityWebRequest.Dispose();
            m_UnityWebRequest = null;
            m_UnityWebRequestAsyncOperation = null;

            Debug.Log("尝试超时重下！！！！" + m_AssetBundleName);
            m_UnityWebRequest = UnityWebRequestAssetBundle.GetAssetBundle(m_WebUrl, m_CachedAssetBundle);
            m_UnityWebRequestAsyncOperation = m_UnityWebRequest.SendWebRequest();
            startDownloadTime = Time.realtimeSinceStartup;
            retryTimes++;
        }
        public override float GetProgress()
        {
            return progress;
        }

        public override void Dispose()
        {
            // A live request is aborted before disposal, and then the base class cleans up.
            if (m_UnityWebRequest != null)
            {
                m_UnityWebRequest.Abort();
                m_UnityWebRequest.Dispose();
            }
            m_UnityWebRequest = null;
            m_UnityWebRequestAsyncOperation = null;
            base.Dispose();
        }
    }
}
