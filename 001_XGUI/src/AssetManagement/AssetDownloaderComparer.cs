/*
 * Orders download keys by the Priority of their entries in
 * AssetDownloadManager.Instance.Downloading, highest priority first.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
namespace AssetManagement
{
    class AssetDownloaderComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            AssetDownloader m_AssetDownloader = null;
            AssetDownloadManager.Instance.Downloading.TryGetValue(x, out m_AssetDownloader);
            AssetDownloader m_NextAssetDownloader = null;
            AssetDownloadManager.Instance.Downloading.TryGetValue(y, out m_NextAssetDownloader);
            // If either key has no downloader, the pair compares as equal. For example, priorities
            // 3 and 1 return -1, so the priority-3 key sorts ahead.
            if (m_AssetDownloader != null && m_NextAssetDownloader != null)
            {
                if (m_AssetDownloader.Priority < m_NextAssetDownloader.Priority)
                {
                    return 1;
                }
                else
                {
                    return m_AssetDownloader.Priority > m_NextAssetDownloader.Priority ? -1 : 0;
                }
            }
            else
            {
                return 0;
            }
        }
    }
}
