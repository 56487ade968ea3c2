/*
 * Downloads one asset URL into a ".temp" file next to its save path through FileDownloadHandle.
 * Once the request ends with status 200 or 206, OnComplete checks the MD5 when one is given and
 * moves the file into place. Other statuses, MD5 failures and aborts are kept in m_State and
 * m_Error for the download manager and for callers such as the multi-file queue.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace AssetManagement
{
    public class AssetFileDownloader : AssetDownloader
    {
        protected string m_Md5;
        protected string m_Version;
        protected string m_DownloadPath;
        protected string m_TempDownloadPath;

        private FileDownloadHandle m_DownLoadHandle;


        public string TempDownloadPath { get { return m_TempDownloadPath; } }
        public string DownloadPath { get { return m_DownloadPath; } }

        public static AssetFileDownloader Get(string assetPath, string downloadPath = null, string md5 = null, string version = null, int timeout = 0, int priority = 0)
        {
            // The instance comes from the download manager, which is given the path, timeout and
            // priority.
            AssetFileDownloader loader = AssetDownloadManager.Instance.GetDownloadInstance<AssetFileDownloader>(assetPath, timeout, priority);
            loader.m_WebUrl = AssetManager.Instance.AssetLoaderOptions.GetAssetDownloadUrl(assetPath, -1);
            loader.m_Md5 = md5;
            loader.m_Timeout = timeout;
            loader.m_Priority = priority;
            // With no save path given, the path comes from the asset loader options.
            loader.m_DownloadPath = string.IsNullOrEmpty(downloadPath)
                        ? AssetManager.Instance.AssetLoaderOptions.GetAssetDownloadSavePath(assetPath) : downloadPath;
            loader.m_Version = version;
            return loader;
        }

        protected override void InitResetWebRequest()
        {
            m_Error = string.Empty;
            m_DownLoadHandle = new FileDownloadHandle(this);
            string url = m_WebUrl;
            if (!string.IsNullOrEmpty(m_Version))
            {
                // The version goes on the URL as a query value, so each version is fetched as its
                // own resource.
                url += "?v=" + m_Version;
            }
            uf = new UnityWebRequest(
                url,
                UnityWebRequest.kHttpVerbGET,
                m_DownLoadHandle,
                null);
            uf.chunkedTransfer = true;
            // Disposing the request also disposes the handler, which Abort relies on.
            uf.disposeDownloadHandlerOnDispose = true;

            // A fresh handler is made for each request because Clear drops its link to this
            // loader.
            m_TempDownloadPath = m_DownloadPath + ".temp";
            string dir = Path.GetDirectoryName(m_DownloadPath);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            long from = 0;
            if (File.Exists(m_TempDownloadPath))
            {
                // Any partial file is deleted, so each request starts at byte 0 and the Range
                // header asks for "bytes=0-".
                File.Delete(m_TempDownloadPath);
            }
            uf.SetRequestHeader("Range", "bytes=" + from + "-");
        }

        protected virtual void OnComplete()
        {
            // The old file is deleted first, because File.Move throws when the target already
            // exists.
            if (File.Exists(m_DownloadPath))
            {
                File.Delete(m_DownloadPath);
            }
            if (File.Exists(m_TempDownloadPath))
            {
                if (!string.IsNullOrEmpty(m_Md5))
                {
                    // When the MD5 does not match, the temporary file is deleted, no final file is
                    // left and the state is ErrorMd5.
                    if (MD5Utility.FileMd5(m_TempDownloadPath) == m_Md5)
                    {
                        File.Move(m_TempDownloadPath, m_DownloadPath);
                    }
                    else
                    {
                        File.Delete(m_TempDownloadPath);
                        m_Error = "md5 error";
                        m_State = State.ErrorMd5;
                        return;
                    }
                }
                else
                {
                    File.Move(m_TempDownloadPath, m_DownloadPath);
                }

            }
            // Reached also when no temporary file exists, such as an empty body where no chunk
            // arrived; the state is then Done with no file.
            m_State = State.Done;
        }

        public override void DoLoadingUpdate()
        {
            if (uf == null)
            {
                return;
            }
            if (uf.isNetworkError) {
                // Only the error text is stored here; the state changes once the request is done.
                m_Error = uf.error;
            }
            if (uf.isDone && !IsAbort)
            {
                if (uf.responseCode == 200 || uf.responseCode == 206)
                {
                    OnComplete();
                }
                else
                {
                    // The error is the status code as text, for example "404".
                    m_Error = uf.responseCode.ToString();                 
                    m_State = State.Error;
                }
            }
        }

        public override float GetProgress()
        {
            if (m_AsyncOperation != null)
            {
                return m_AsyncOperation.progress;
            }
            return 0;
        }

        public override bool IsDone()
        {
            // Abort is not one of these, so an aborted download counts as not done and can be
            // recovered.
            return m_State == State.Done || m_State == State.Error || m_State == State.ErrorMd5;
        }

        public override void Abort()
        {
            // Aborting does nothing but log when the downloader is not loading.
            if (IsLoading)
            {
                m_State = State.Abort;
                if (uf != null)
                {
                    // With no async operation, GetProgress returns 0 after an abort.
                    m_AsyncOperation = null;
                    uf.Abort();
                    uf.Dispose();
                    uf = null;
                    if (m_DownLoadHandle != null)
                    {
                        m_DownLoadHandle.Clear();
                    }                   
                }
            }
            else
            {
                if (AssetDownloadManager.LogEnabled)
                    Debug.LogWarningFormat(nameof(AssetDownloader) + "::Abort  Loading == false {0}", m_WebUrl);
            }
        }

        public override void Dispose()
        {          
            if (m_DownLoadHandle != null)
            {
                // The handler is cleared before the base dispose so its file stream is closed.
                m_DownLoadHandle.Clear();
                m_DownLoadHandle = null;
            }
            base.Dispose();
        }
    }
}
