using UnityEngine;
using XAssetsFiles;

namespace AssetManagement
{
    /// <summary>
    /// 多文件下载管理器
    /// </summary>
    public partial class AssetFileDownloadMultiQueue : MonoBehaviour
    {
        //下载进度
        public System.Action onProgress { get; set; }

        //下载完成
        public System.Action onComplete { get; set; }

        //开始下载
        public System.Action<AssetDownloader> onBeginStep { get; set; }

        //下载结束
        public System.Action<AssetDownloader> onEndStep { get; set; }
    }
}
