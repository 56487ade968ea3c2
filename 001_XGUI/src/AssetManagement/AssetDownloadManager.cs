using System;
using System.Collections.Generic;
using UnityEngine;

namespace AssetManagement
{
    /// <summary>
    /// Keeps one downloader per asset path. Every frame it updates the loading ones, reports progress, reports and drops
    /// the finished ones, sets the aborted ones aside for RecoverAbort, and starts waiting ones, higher priority first,
    /// while fewer than MaxDownLoaderCount are loading.
    /// </summary>
    public class AssetDownloadManager : MonoBehaviour
    {
        public static bool LogEnabled = false;
        // The buffer size of a download handler.
        public static int DefBufferSize = 64 * 1024;

        private static AssetDownloadManager s_Instance;

        private readonly List<string> m_DownloadingKeys = new List<string>();
        private readonly List<string> m_AlreadyDownload = new List<string>();

        // Every downloader that is waiting or loading, by path.
        public Dictionary<string, AssetDownloader> Downloading = new Dictionary<string, AssetDownloader>();
        // Aborted downloaders, by path, until RecoverAbort takes them back.
        public Dictionary<string, AssetDownloader> Aborting = new Dictionary<string, AssetDownloader>();
        // The error of every failed path.
        public Dictionary<string, string> AllError = new Dictionary<string, string>();

        // Downloads loading at the same time.
        public int MaxDownLoaderCount = 5;
        // Downloads a download queue runs at the same time.
        public int MaxLaunchDownLoaderCount = 5;
        // Bytes per second of the loading downloads together.
        public int secondByte;
        // Bytes of the finished downloads.
        public long totalByteSize;
        // Downloaders created.
        public int downloadTotalCount;

        public event Action<AssetDownloader> onProgress;
        public event Action<AssetDownloader> onComplete;

        public static AssetDownloadManager Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    GameObject go = new GameObject("AssetDownloadManager");
                    DontDestroyOnLoad(go);
                    s_Instance = go.AddComponent<AssetDownloadManager>();
                }
                return s_Instance;
            }
        }

        // The paths in Downloading, higher priority first.
        public ICollection<string> DownloadingKeys
        {
            get { return m_DownloadingKeys; }
        }

        // The paths downloaded without error.
        public IEnumerable<string> alreadyDownlaod
        {
            get { return m_AlreadyDownload; }
        }

        // The downloader of the path: the one already waiting or loading, else a new one.
        public T GetDownloadInstance<T>(string path, int timeout, int priority) where T : AssetDownloader, new()
        {
            AssetDownloader existing;
            if (Downloading.TryGetValue(path, out existing) && existing is T)
            {
                return (T)existing;
            }
            if (existing != null)
            {
                Remove(path);
                existing.Dispose();
            }
            T loader = new T();
            loader.AssetBundleName = path;
            // Add sorts by priority, so the loader has it before.
            loader.Priority = priority;
            Add(path, loader);
            downloadTotalCount++;
            return loader;
        }

        // Takes an aborted downloader of the path back into Downloading and starts it again, as Update would set it aside
        // again while it is marked aborted; null when there is none.
        public AssetDownloader RecoverAbort(string path)
        {
            AssetDownloader loader;
            if (!Aborting.TryGetValue(path, out loader))
            {
                return null;
            }
            Aborting.Remove(path);
            Add(path, loader);
            loader.Start();
            return loader;
        }

        private void Add(string path, AssetDownloader loader)
        {
            Downloading[path] = loader;
            m_DownloadingKeys.Add(path);
            m_DownloadingKeys.Sort(new AssetDownloaderComparer());
        }

        private void Remove(string path)
        {
            Downloading.Remove(path);
            m_DownloadingKeys.Remove(path);
        }

        void Update()
        {
            int loading = 0;
            int speed = 0;
            foreach (string path in m_DownloadingKeys.ToArray())
            {
                AssetDownloader loader;
                if (!Downloading.TryGetValue(path, out loader))
                {
                    continue;
                }
                if (loader.IsLoading)
                {
                    loader.DoLoadingUpdate();
                    Report(onProgress, loader);
                }
                if (loader.IsAbort)
                {
                    Remove(path);
                    Aborting[path] = loader;
                }
                else if (loader.IsDone())
                {
                    Remove(path);
                    if (string.IsNullOrEmpty(loader.Error))
                    {
                        AllError.Remove(path);
                        m_AlreadyDownload.Add(path);
                        totalByteSize += loader.bytesReceived;
                    }
                    else
                    {
                        AllError[path] = loader.Error;
                        if (LogEnabled)
                        {
                            Debug.LogWarningFormat("AssetDownloadManager: {0} failed: {1}", loader.WebUrl, loader.Error);
                        }
                    }
                    Report(onComplete, loader);
                    loader.Dispose();
                }
                else if (loader.IsLoading)
                {
                    loading++;
                    speed += loader.secondByte;
                }
            }
            secondByte = speed;

            foreach (string path in m_DownloadingKeys.ToArray())
            {
                if (loading >= MaxDownLoaderCount)
                {
                    break;
                }
                AssetDownloader loader = Downloading[path];
                if (loader.state == AssetDownloader.State.None || loader.state == AssetDownloader.State.Pause || loader.state == AssetDownloader.State.Abort)
                {
                    loader.Start();
                    loading++;
                }
            }
        }

        private static void Report(Action<AssetDownloader> handler, AssetDownloader loader)
        {
            if (handler == null)
            {
                return;
            }
            try
            {
                handler(loader);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
