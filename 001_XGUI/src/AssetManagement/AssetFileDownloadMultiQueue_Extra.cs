/*
 * Orders the queue so that files with a higher priority value come first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using XAssetsFiles;
using UnityEngine;

namespace AssetManagement
{
    /// <summary>
    /// 多文件下载管理器
    /// </summary>
    public partial class AssetFileDownloadMultiQueue : MonoBehaviour
    {
        //按优先级排序 优先级高的先下载
        class FileComparer : IComparer<XAssetsFiles.FileStruct>
        {
            public int Compare(XAssetsFiles.FileStruct x, XAssetsFiles.FileStruct y)
            {
                return y.priority.CompareTo(x.priority);
            }
        }
    }
}
