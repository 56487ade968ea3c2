/*
 * Streams a UnityWebRequest response into the loader's temporary file in chunks. Progress includes
 * any bytes the file already held when it was opened.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace AssetManagement
{
    //分块下载
    internal class FileDownloadHandle : DownloadHandlerScript
    {
        private int m_ContentLength;
        private int m_ReceiveLength;
        private int m_LocalLength;

        //读写文件
        FileStream m_FileStream;
        AssetFileDownloader m_Loader;

        /// <summary>
        /// The preallocated buffer of DefBufferSize bytes is handed to Unity and reused for every
        /// chunk.
        /// </summary>
        public FileDownloadHandle(AssetFileDownloader loader) : base(new byte[AssetDownloadManager.DefBufferSize])
        {
            m_Loader = loader;
        }

        protected override bool ReceiveData(byte[] data, int dataLength)
        {
            // Returning false tells Unity to stop the transfer.
            if (data == null || data.Length < 1)
            {
                if (AssetDownloadManager.LogEnabled)
                    Debug.Log("FileDownloadHandle :: ReceiveData - received a null/empty buffer url:" + m_Loader.WebUrl);

                return false;
            }
            if (m_Loader.UnityWebRequest.responseCode == 200 || m_Loader.UnityWebRequest.responseCode == 206)
            {
                // The file is opened on the first chunk in append mode; its current length is
                // stored as bytes already held.
                if (m_FileStream == null)
                {
                    m_FileStream = new FileStream(m_Loader.TempDownloadPath, FileMode.Append);
                    m_LocalLength = (int)m_FileStream.Length;
                    m_FileStream.Position = m_FileStream.Length;
                }
                m_FileStream.Write(data, 0, dataLength);
            }
            // Every chunk counts toward progress, including ones with a status other than 200 or
            // 206 that were not written.
            m_ReceiveLength += dataLength;          
            return true;
        }

        protected override void ReceiveContentLength(int contentLength)
        {
            m_ContentLength = contentLength;
        }

        protected override void CompleteContent()
        {          
            Clear();
        }

        protected override float GetProgress()
        {
            // For example, nothing held, a content length of 1000 and 250 received gives 0.25.
            return (m_ReceiveLength + m_LocalLength) / (float)(m_ContentLength + m_LocalLength);
        }

        public void Clear()
        {
            // Called on completion, abort and dispose; it closes the file so the loader can move
            // or delete it.
            m_Loader = null;
            m_ContentLength = 0;
            m_ReceiveLength = 0;
            if (m_FileStream != null)
            {
                m_FileStream.Close();
                m_FileStream.Dispose();
                m_FileStream = null;
            }
        }
    }
}
