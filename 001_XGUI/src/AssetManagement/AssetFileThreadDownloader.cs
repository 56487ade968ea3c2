/*
 * Drives a background file download that AssetDownloadManager polls each frame through
 * DoLoadingUpdate. Byte count and speed come from the client. A 200 or 206 response with no error
 * goes to OnComplete; any other end retries once on the fallback URL, then leaves the downloader
 * in Error. Pause, Abort and Dispose cancel a client still running.
 */
using System.IO;
using UnityEngine;

namespace AssetManagement
{
    /// <summary>
    /// Downloads one file in the background through XWebFileClient into "&lt;path&gt;.temp" and moves it onto the download
    /// path after a 200 or 206 response and, when an md5 is given, a matching checksum, through AssetFileDownloader's
    /// OnComplete.
    /// When the first URL gives no file, the second URL is tried once.
    /// </summary>
    public class AssetFileThreadDownloader : AssetFileDownloader
    {
        protected string m_WebUrl2;
        private XWebFileClient m_Client;
        /// <summary>
        /// Start clears this, so every new start begins on the first URL and may fall back again.
        /// </summary>
        private bool m_SecondUrl;
        /// <summary>
        /// This is reset on each attempt, the fallback included, so secondByte measures only the
        /// current attempt.
        /// </summary>
        private float m_StartTime;

        public override int totalByteSize
        {
            // An unknown or zero length gives 0, which GetProgress reads as no progress yet.
            get { return m_Client != null && m_Client.contentLength > 0 ? (int)m_Client.contentLength : 0; }
        }

        protected override void InitResetWebRequest()
        {
            string url = m_SecondUrl ? m_WebUrl2 : m_WebUrl;
            if (!string.IsNullOrEmpty(m_Version))
            {
                url += "?v=" + m_Version;
            }
            m_TempDownloadPath = m_DownloadPath + ".temp";
            string dir = Path.GetDirectoryName(m_DownloadPath);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            // The old temp file is deleted, so a start after Pause downloads from zero bytes
            // instead of resuming.
            if (File.Exists(m_TempDownloadPath))
            {
                File.Delete(m_TempDownloadPath);
            }
            bytesReceived = 0;
            m_StartTime = Time.realtimeSinceStartup;
            m_Client = new XWebFileClient();
            m_Client.DownloadFile(url, m_TempDownloadPath);
        }

        public override void Start()
        {
            if (IsLoading)
            {
                if (AssetDownloadManager.LogEnabled)
                {
                    Debug.LogWarningFormat("AssetFileThreadDownloader::Start  Loading == true {0}", m_WebUrl);
                }
                return;
            }
            m_State = State.Processing;
            m_Error = null;
            m_SecondUrl = false;
            InitResetWebRequest();
        }

        public override void DoLoadingUpdate()
        {
            if (m_Client == null || !IsLoading)
            {
                return;
            }
            bytesReceived = (int)m_Client.bytesReceived;
            float seconds = Time.realtimeSinceStartup - m_StartTime;
            // For example, 512000 bytes after 2 seconds gives 256000.
            secondByte = seconds > 0f ? (int)(bytesReceived / seconds) : 0;
            if (!m_Client.isDone)
            {
                return;
            }

            int status = m_Client.statusCode;
            if ((status == 200 || status == 206) && m_Client.error == null)
            {
                OnComplete();
                return;
            }
            // The flag accumulates, so a timeout on the first URL stays set even if the fallback
            // succeeds.
            isTimeout |= m_Client.isTimeout;
            if (!m_SecondUrl && !string.IsNullOrEmpty(m_WebUrl2) && m_WebUrl2 != m_WebUrl)
            {
                m_SecondUrl = true;
                InitResetWebRequest();
                return;
            }
            // The error is the HTTP status when the server answered, such as "404"; otherwise it
            // is the client's own message.
            m_Error = status != 0 ? status.ToString() : m_Client.error;
            m_State = State.Error;
        }

        public override float GetProgress()
        {
            int total = totalByteSize;
            if (IsDone())
            {
                return 1f;
            }
            // For example, 300 of 1200 bytes gives 0.25.
            return total > 0 ? Mathf.Clamp01(bytesReceived / (float)total) : 0f;
        }

        public override void Pause()
        {
            if (IsLoading)
            {
                m_State = State.Pause;
                CancelClient();
            }
        }

        public override void Abort()
        {
            if (IsLoading)
            {
                m_State = State.Abort;
                CancelClient();
            }
        }

        public override void Dispose()
        {
            CancelClient();
            base.Dispose();
        }

        private void CancelClient()
        {
            // Only a client still running is cancelled; a finished one is left as it is.
            if (m_Client != null && !m_Client.isDone)
            {
                m_Client.Cancel();
            }
        }
    }
}
