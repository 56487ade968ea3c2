/*
 * Downloads a list of files in priority order and keeps several downloads running at once, up to
 * the limit set by AssetDownloadManager. SetFiles stores and sorts the list and subscribes to the
 * manager's progress and completion events. StartDownload only sets flags; Update then calls
 * DownLoadNext every tenth frame, which gets back aborted downloads, finishes the queue or starts
 * more. currentFileIdx marks the last file handed out, curFSMap and curDownloaderMap track the
 * ones in flight, and CompleteHandler removes them and adds their size to the received or error
 * totals. A per-interval byte budget limits how much is queued at once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using XAssetsFiles;
using UnityEngine;

namespace AssetManagement
{
    /// <summary>
    /// 多文件下载管理器
    /// </summary>
    public partial class AssetFileDownloadMultiQueue : MonoBehaviour
    {
        // receiver or prepare downloading file list
        public List<FileStruct> currentFiles { get; protected set; } //当前列队资源
        ////////////下载相关

        // good download file list  总需下载文件      
        public Dictionary<string, FileStruct> totalFilesMap = new Dictionary<string, FileStruct>();
        // download file list 当前批次正在下载所有      
        public Dictionary<string, FileStruct> curFSMap = new Dictionary<string, FileStruct>();
        //downLoaderMap当前批次正在下载列队
        public Dictionary<string, AssetBundleDownloader> curDownloaderMap = new Dictionary<string, AssetBundleDownloader>();

        //额外下载完成的文件
        public List<string> exJoinList;

        //网速计算间隔（秒）
        public float checkKBInterval = 10f;
        /// <summary>
        /// Unscaled seconds since the last speed sample; CheckIntervalBytes resets it to 0 once it
        /// passes checkKBInterval.
        /// </summary>
        private float checkKBTime;
        /// <summary>
        /// Byte budget from the last sample: bytes gained per second times
        /// XWebFileClient.TIME_OUT_VALUE. DownLoadAddList uses it once intervalBytes is above 0.
        /// </summary>
        private int calculateReceived;
        /// <summary>
        /// bytesReceived at the last sample. While it is 0, DownLoadAddList uses its fixed 30 MB
        /// budget in place of calculateReceived.
        /// </summary>
        private int intervalBytes;

        //downloaded bytes
        int m_BytesReceived;
        /// <summary>
        /// Bytes of finished files plus the partial bytes of every tracked downloader. The setter
        /// writes only the finished-file part.
        /// </summary>
        public int bytesReceived
        {
            get
            {
                int tmpCount = m_BytesReceived;
                if (curDownloaderMap.Count > 0)
                {
                    foreach (var kvp in curDownloaderMap)
                    {
                        // A file's partial bytes stop counting here when CompleteHandler removes
                        // its downloader, at the same moment its full size goes into
                        // m_BytesReceived.
                        tmpCount += kvp.Value.bytesReceived;
                    }
                }
                return tmpCount;
            }
            set { m_BytesReceived = value; }
        }

        //bytes total
        public int bytesTotal { get; protected set; }

        //error bytes total
        public int bytesReceivedError { get; protected set; }

        // download speed: /sec
        public int downloadSpeed
        {
            get
            {
                if (m_Stopwatch != null)
                {
                    // Average since the last StartDownload, because that call restarts the
                    // stopwatch. For example, 5,000,000 bytes after 10 s gives 500,000.
                    return (int)(this.bytesReceived / m_Stopwatch.Elapsed.TotalSeconds);
                }
                return 0;
            }
        }

        /// <summary>
        /// Null until the first StartDownload, so downloadSpeed returns 0 before then.
        /// </summary>
        public Stopwatch m_Stopwatch;

        //main error
        public string error { get; protected set; }

        //isCompleted
        public bool isDone { get; protected set; }

        //isPauseing
        public bool isPause { get; protected set; }

        /// <summary>
        /// While true, Update keeps calling DownLoadNext; Pause and OnAllComplete clear it.
        /// </summary>
        public bool isRuning { get; protected set; }

        //error files
        public Dictionary<string, string> errors { get; private set; }
        //当前下载的列队下标
        public int currentFileIdx { get; private set; }

        public int totalFileCount
        {
            get
            {
                if (currentFiles != null)
                {
                    return currentFiles.Count;
                }
                return 0;
            }
        }

        public int errorCount
        {
            get
            {
                if (errors != null)
                {
                    return errors.Count;
                }
                return 0;
            }
        }

        //出现下载错误时暂停
        public bool errorPause { get; set; }

        //download progress
        public float progress
        {
            // Failed files count as progress, so the value can reach 1 with errors. If bytesTotal
            // is 0 the float division gives NaN or infinity instead of throwing.
            get { return (this.bytesReceived + this.bytesReceivedError) / (float)this.bytesTotal; }
        }

       
        public virtual int maxDownLoaderCount
        {
            get { return AssetDownloadManager.Instance.MaxLaunchDownLoaderCount; }
        }

        /// <summary>
        /// 设置下载文件
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public virtual AssetFileDownloadMultiQueue SetFiles(List<FileStruct> list)
        {
            // The caller's list is kept by reference, so the sort in RecalcInit reorders the
            // caller's own list.
            currentFiles = list;
            InitDownloadGroup();
            RecalcInit();
            return this;
        }

        protected virtual void InitDownloadGroup()
        {
            // The manager is a shared singleton, so these handlers see events from every
            // downloader, not just this queue's.
            AssetDownloadManager dm = AssetDownloadManager.Instance;       
            {
                // Unsubscribed in OnDestroy; a later SetFiles takes the earlier subscription off first.
                dm.onProgress -= this.OnLoaderProgress;
                dm.onComplete -= this.OnLoaderComplete;
                dm.onProgress += this.OnLoaderProgress;
                dm.onComplete += this.OnLoaderComplete;       
            }

            // totalFilesMap lets OnLoaderComplete accept a file that someone else downloaded as
            // part of this queue.
            foreach (var v in currentFiles)
            {
                // A path added by an earlier SetFiles takes this list's entry.
                totalFilesMap[v.path] = v;
            }
        }
        
        protected virtual void RecalcInit()
        {
            // The setter clears only the finished-file total; the partial bytes of downloaders
            // still in curDownloaderMap keep counting.
            bytesReceived = 0;
            bytesReceivedError = 0;
            currentFileIdx = -1;
            bytesTotal = 0;
            if (errors != null)
            {
                errors.Clear();
            }
            for (int i = 0, max = currentFiles.Count; i < max; i++)
            {
                var fs = currentFiles[i];
                bytesTotal += fs.size;
            }

            // FileComparer sorts by priority, highest first; files with equal priority have no set
            // order.
            currentFiles.Sort(new FileComparer());
            intervalBytes = 0;
        }
        
        /// <summary>
        /// Removes the entries up to currentFileIdx (handed out already), appends and re-sorts. It then puts the
        /// in-flight files at the front and points the index at the last of them so they are not
        /// started again. For example, 3 in flight occupy 0..2 and the index becomes 2.
        /// </summary>
        protected virtual void RecalcInitAdd(List<FileStruct> addList)
        {
            for (int i = 0, max = addList.Count; i < max; i++)
            {
                var fs = addList[i];
                // Unlike RecalcInit, existing totals are not reset; the new sizes are added to
                // them.
                bytesTotal += fs.size;
            }

            if (currentFileIdx != -1)
            {
                currentFiles.RemoveRange(0, currentFileIdx + 1);//已下载的文件可以移除列表
            }

            currentFileIdx = -1;

            currentFiles.InsertRange(currentFiles.Count, addList);//新文件插入到结尾...
            currentFiles.Sort(new FileComparer());

            if (curFSMap.Count > 0)
            {
                foreach (var kvp in curFSMap)
                {
                    // Each Insert(0) pushes the earlier ones back, so the in-flight files end up
                    // in reverse of the dictionary's enumeration order.
                    currentFiles.Insert(0, kvp.Value);//把正在下载的中的添加到最前面
                }
                currentFileIdx = curFSMap.Count - 1;
            }
        }
    
        /// <summary>
        /// 开始下载
        /// </summary>
        /// <param name="tag">需要下载标签  用于下载其它类型时</param>
        /// <returns></returns>
        public virtual void StartDownload(sbyte tag = -1)
        {
            // A running queue ignores a second call. After Pause, isRuning is false, so this call
            // resumes the queue.
            if (isRuning) return;

            isDone = false;
            isPause = false;
            isRuning = true;
            error = string.Empty;
            // Starting or resuming only sets flags. Update sees isRuning and starts downloaders on
            // its next tenth frame.
            m_Stopwatch = Stopwatch.StartNew();
            intervalBytes = 0;
        }

        //停止所有下载 将一文件数量进度还原，并等待下次暂时恢复下载
        public void Pause()
        {
            if (isPause) return;
            // Clearing isRuning stops Update from calling DownLoadNext until StartDownload runs
            // again.
            isRuning = false;
            isPause = true;

            // Steps the index back one within -1..Count, e.g. 0 becomes -1, while the last handed-out file is still
            // tracked: one that failed with errorPause is handed out again on resume, one in flight is passed over as
            // it is recovered. A finished one is not downloaded again.
            if (currentFileIdx >= 0 && curFSMap.ContainsKey(currentFiles[currentFileIdx].path))
            {
                currentFileIdx = Mathf.Clamp(currentFileIdx - 1, -1, currentFiles.Count);
            }
            PauseCurDownload();
        }

        private void PauseCurDownload(string resName ="")
        {
            // An empty name aborts every loading downloader; otherwise only the one whose
            // AssetBundleName matches. Downloaders that are not loading are skipped.
            bool IsPauseAll = string.IsNullOrEmpty(resName);
            if (curDownloaderMap.Count <=0) return;

            // Aborted entries stay in both maps so that DownLoadRecoverAbort can find them by path
            // after a resume.
            foreach (var kvp in curDownloaderMap)
            {
                if (kvp.Value.IsLoading)
                {
                    if (IsPauseAll || kvp.Value.AssetBundleName.Equals(resName))
                    {
                        kvp.Value.Abort();
                    }
                }
            }
        }

        //加入额外加载    
        public void ExtraDownload(FileStruct fs, AssetDownloader assetDownloader)
        {
            // Each path is recorded once. CheckContainsExtra then makes DownLoadAddList pass over
            // the file.
            if (exJoinList == null)
            {
                exJoinList = new List<string>() { fs.path };
            }
            else if (!exJoinList.Contains(fs.path))
            {
                exJoinList.Add(fs.path);
            }
            // The file is counted like a normal completion, with its size going into the received
            // or error total.
            CompleteHandler(fs, assetDownloader);
        }

        public bool CheckContainsExtra(FileStruct asset)
        {
            // A null list means no extras have come in, so the result is false.
            return (exJoinList != null) && exJoinList.Contains(asset.path);
        }

        public string GetCurFileStructPaths()
        {
            string curStr = "";
            foreach (var kvp in curFSMap)
            {
                // Each path is followed by a space and a newline; the result is an empty string
                // when nothing is tracked.
                curStr+= kvp.Value.path+" \n";
            }
            return curStr;
        }

     
        protected virtual void DownLoadNext()
        {
            if (isPause) return;
           
            // Recovery comes first because it adds entries back to curDownloaderMap, which the
            // completion check below reads.
            DownLoadRecoverAbort();

            if (CheckAllCompleteDownload())
            {
                OnAllComplete();
                return;
            }
            DownLoadAddList();
        }

        protected virtual bool CheckAllCompleteDownload()
        {
            // All files are handed out and no downloader is tracked. For example, Count 4, index 3
            // and an empty map give true.
            return (currentFileIdx + 1) >= currentFiles.Count && !(curDownloaderMap.Count > 0);
        }

        //添加下载器
        protected void DownLoadAddList()
        {
            //列队指针  加一去添加，当前增加的数量是根据当前列表长度来决定：    
            int beginIdx = currentFileIdx + 1;
            // When all files are already handed out, nothing starts and any running downloads keep
            // going.
            if (beginIdx >= currentFiles.Count) return;

            var addCount = currentFiles.Count - beginIdx;
            // Free downloader slots, capped at the number of files left. For example, a limit of 5
            // with 2 running and 10 left gives 3.
            var addLimitCount = maxDownLoaderCount - curDownloaderMap.Count;
            if (addLimitCount > addCount)
            {
                addLimitCount = addCount;
            }

            var tmpLen = 1024 * 1024 * 30;

            if (intervalBytes > 0)
            {
                //根据网速控制当前下载容量
                tmpLen = calculateReceived;
                foreach (var kvp in curDownloaderMap)
                {
                    // Takes away the bytes that running downloads still have to fetch, leaving the
                    // room for new files.
                    tmpLen -= (kvp.Value.totalByteSize - kvp.Value.bytesReceived);
                }
            }

            for (int i = 0; i < addCount; i++)
            {
                var idx = currentFileIdx + 1;
                var fs = currentFiles[idx];

                // A file that does not fit stops the loop only while something is running, so an
                // idle queue always starts at least one file, however large.
                if ((tmpLen - fs.size) <= 0 && curDownloaderMap.Count > 0) break;//当前持续下加下载列队容量不足 并且 可用下载列队不为空  加载中的文件信息结束             

                currentFileIdx = idx; //指针移动

                // Extras, and files still tracked (in flight when paused), are passed over but still use up one
                // addLimitCount slot.
                if (!CheckContainsExtra(fs) && !curFSMap.ContainsKey(fs.path))
                {
                    OperateCurFSMap(fs, true); //当前记录下载信息                    
                    // One downloader is created per file, with its md5 passed in and a low
                    // priority of -2.
                    AssetBundleDownloader downLoader = AssetBundleDownloader.GetAssetBundle(fs.path, null, fs.md5, fs.md5, 0, -2);//创建下载器,低优先级
                    curDownloaderMap[fs.path] = downLoader;
                    onBeginStep?.Invoke(downLoader);
                }
              
                // The count goes down for passed-over files as well, so one call can start fewer
                // than addLimitCount downloads.
                if (--addLimitCount <= 0)
                {
                    break;
                }
            }
        }
     
        protected void DownLoadRecoverAbort()
        {
            if (curFSMap.Count > 0)
            {
                foreach (var kvp in curFSMap)
                {
                    // Only downloaders that the manager can bring back are tracked again; a null
                    // result leaves the file in curFSMap only.
                    var downLoader = AssetDownloadManager.Instance.RecoverAbort(kvp.Value.path) as AssetBundleDownloader;
                    if (downLoader != null)
                    {
                        curDownloaderMap[kvp.Key] = downLoader;
                        if (CheckContainsExtra(kvp.Value))
                        {
                            // An extra that finished while paused is counted now, since its
                            // completion event went by before it was tracked again.
                            CompleteHandler(kvp.Value, downLoader);
                        }
                    }
                }
            }
        }

        //记录当前下载信息
        public virtual void OperateCurFSMap(FileStruct fs, bool add)
        {
            if (add)
            {
                // Adding a path twice replaces the earlier entry; removing a missing path does
                // nothing.
                curFSMap[fs.path] = fs;
            }
            else
            {
                curFSMap.Remove(fs.path);
            }
        }
        protected virtual void AddError(string fname, string errStr)
        {
            if (errors == null)
            {
                errors = new Dictionary<string, string>();
            }

            // Only the first error for each path is kept; later ones for the same path are
            // dropped.
            if (!errors.ContainsKey(fname))
            {
                errors.Add(fname, errStr);
            }
        }

        protected virtual void OnLoaderProgress(AssetDownloader assetDownloader)
        {
            // Fires for every progress event the manager raises, whichever downloader sent it.
            if (onProgress != null)
            {
                onProgress();
            }
        }
      
        protected virtual void OnLoaderComplete(AssetDownloader assetDownloader)
        {
            // Events with no asset name cannot be matched to a file, so they are ignored.
            if (string.IsNullOrEmpty(assetDownloader.AssetBundleName))
            {
                return;
            }

            FileStruct fs;
            if (curFSMap.TryGetValue(assetDownloader.AssetBundleName, out fs))
            {
                CompleteHandler(fs, assetDownloader);
            }
            else
            {
                //当完成的资源不在当前批次中，为额外下载的，先判断是否下载成功，然后检查是否在下载列表中，
                //如果在下载列表中，视为完成
                if (string.IsNullOrEmpty(assetDownloader.Error)
                    && totalFilesMap.TryGetValue(assetDownloader.AssetBundleName, out fs))
                {
                    ExtraDownload(fs, assetDownloader);
                }
            }
        }
        protected virtual void CompleteHandler(FileStruct fs, string Error)
        {
        }
        protected virtual void CompleteHandler(FileStruct fs, AssetDownloader assetDownloader)
        {
            if (string.IsNullOrEmpty(assetDownloader.Error))
            {
                // The full file size is added, not the downloader's byte count, so bytesTotal and
                // the received total agree.
                m_BytesReceived += fs.size;
            }
            else
            {
                //有下载错误文件，按设置暂停下载
                error = error + assetDownloader.Error + "\n";
                if (errorPause)
                {
                    Pause();
                }
                else
                {
                    AddError(fs.path, assetDownloader.Error);
                    bytesReceivedError += fs.size;
                }
            }

            // An aborted downloader is not done, so it stays tracked for recovery. Done, failed or
            // MD5-failed ones are removed and no longer count toward bytesReceived.
            if (assetDownloader.IsDone())
            {
                OperateCurFSMap(fs, false);
                curDownloaderMap.Remove(fs.path);
            }

            // onEndStep runs for every completion handled here, whether it succeeded or failed.
            onEndStep?.Invoke(assetDownloader);
        }

        //网速计算
        protected virtual void CheckIntervalBytes()
        {
            if (!isRuning) return;

            // Speed is sampled only while there are files in the queue and the queue is running.
            if (currentFileIdx < currentFiles.Count)
            {
                checkKBTime += Time.unscaledDeltaTime;
                if (checkKBTime > checkKBInterval)
                {
                    checkKBTime = 0;

                    // Bytes gained over the interval, divided by its length and scaled. For
                    // example, 5,000,000 bytes over 10 s gives 500,000 times TIME_OUT_VALUE.
                    calculateReceived = (int)((this.bytesReceived - intervalBytes) / checkKBInterval * XWebFileClient.TIME_OUT_VALUE);
                    intervalBytes = this.bytesReceived;
                }
            }
        }

        protected virtual void Update()
        {
            CheckIntervalBytes();

            // Speed is sampled every frame, but the queue is checked only on every tenth frame.
            if (Time.frameCount % 10 != 0) return;

            if (isRuning)
            {
                int index = AssetDownloadManager.Instance.DownloadingKeys.Count;
                // New work is added only while the manager has fewer active downloads than the
                // limit; with none active it always goes ahead, even with a limit of 0.
                if (index <= 0 || index < maxDownLoaderCount)
                {
                    DownLoadNext();//每10帧检查一次
                }
            }
        }

        protected void OnAllComplete()
        {
            isDone = true;
            isRuning = false;
            isPause = false;

            // Runs once per completed run, after the flags are set, so handlers see isDone true.
            onComplete?.Invoke();
        }

        protected virtual void OnDestroy()
        {
            AssetDownloadManager downloadManager = AssetDownloadManager.Instance;
            {
                // The manager outlives this component, so the handlers must come off it or it
                // would keep calling into a destroyed object.
                downloadManager.onProgress -= OnLoaderProgress;
                downloadManager.onComplete -= OnLoaderComplete;              
            }

            onProgress = null;
            onComplete = null;

            onBeginStep = null;
            onEndStep = null;
        }
    }
}
