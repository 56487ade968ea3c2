/*
 * Runs a background download queue that also tracks progress per tag. AddFiles drops paths it
 * already knows. Before any download starts it hands the remaining files to SetFiles; while one
 * runs it adds them to totalFilesMap, counts them into their group and passes them to
 * RecalcInitAdd. InitDownloadGroup rebuilds allGroups from currentFiles. OperateCurFSMap keeps
 * currentFS on the newest started file, and CompleteHandler adds a file's size to its group only
 * when the file finished without error.
 */
using System.Collections.Generic;
using UnityEngine;
using XAssetsFiles;

namespace AssetManagement
{
    /// <summary>
    /// The background download, one file at a time: files can be added while it runs, and it counts the files and
    /// bytes downloaded per group (the files' tag).
    /// </summary>
    public class BackgroundDownloadQueue : AssetFileDownloadQueue
    {
        /// <summary>
        /// Totals and progress for one tag; the byte counts are long, so groups larger than int's
        /// 2^31-1 bytes still fit.
        /// </summary>
        public class DownloadGroup
        {
            public sbyte donwloadtag;
            public int donwloadedFileCount;
            public int totalFileCount;
            public long donwloadedBtyes;
            public long totalBytes;
        }

        private static BackgroundDownloadQueue s_Instance;

        public static BackgroundDownloadQueue Instance
        {
            get { return GetInstance(ref s_Instance, "BackgroundDownloadQueue"); }
        }

        /// <summary>
        /// The ref parameter lets each subclass keep its own static field, so
        /// BackgroundDownloadMultiQueue gets a GameObject and component separate from this class's.
        /// </summary>
        protected static T GetInstance<T>(ref T instance, string name) where T : BackgroundDownloadQueue
        {
            if (instance == null)
            {
                GameObject go = new GameObject(name);
                DontDestroyOnLoad(go);
                instance = go.AddComponent<T>();
            }
            return instance;
        }

        // The groups in the order their first file was added; null until files are added.
        public List<DownloadGroup> allGroups { get; private set; }

        // The file started last, while it downloads.
        public FileStruct currentFS { get; private set; }

        /// <summary>
        /// Adds files, those of paths already added excepted; while a download runs they join it.
        /// </summary>
        public void AddFiles(List<FileStruct> files)
        {
            List<FileStruct> added = new List<FileStruct>();
            HashSet<string> paths = new HashSet<string>();
            foreach (FileStruct fs in files)
            {
                // The set also drops repeats within this one call, so a list naming the same path
                // twice adds it once.
                if (!totalFilesMap.ContainsKey(fs.path) && paths.Add(fs.path))
                {
                    added.Add(fs);
                }
            }
            if (currentFiles == null)
            {
                SetFiles(added);
                return;
            }
            foreach (FileStruct fs in added)
            {
                totalFilesMap.Add(fs.path, fs);
                // AddToGroup uses allGroups directly, so this branch relies on InitDownloadGroup
                // having built it.
                AddToGroup(fs);
            }
            RecalcInitAdd(added);
        }

        public DownloadGroup GetGroup(sbyte tag)
        {
            return allGroups == null ? null : allGroups.Find(g => g.donwloadtag == tag);
        }

        protected override void InitDownloadGroup()
        {
            base.InitDownloadGroup();
            allGroups = new List<DownloadGroup>();
            foreach (FileStruct fs in currentFiles)
            {
                AddToGroup(fs);
            }
        }

        private void AddToGroup(FileStruct fs)
        {
            DownloadGroup group = GetGroup(fs.tag);
            if (group == null)
            {
                group = new DownloadGroup();
                group.donwloadtag = fs.tag;
                allGroups.Add(group);
            }
            group.totalFileCount++;
            group.totalBytes += fs.size;
        }

        public override void OperateCurFSMap(FileStruct fs, bool add)
        {
            base.OperateCurFSMap(fs, add);
            if (add)
            {
                // currentFS follows the last file started, and removal clears it only when the
                // removed file is the current one. With two files in flight, finishing the older
                // one leaves currentFS on the newer.
                currentFS = fs;
            }
            else if (currentFS == fs)
            {
                currentFS = null;
            }
        }

        protected override void CompleteHandler(FileStruct fs, AssetDownloader assetDownloader)
        {
            // A failed download leaves the counts unchanged. Example: a successful 4096-byte file
            // with tag 1 adds one file and 4096 bytes to group 1.
            if (string.IsNullOrEmpty(assetDownloader.Error))
            {
                DownloadGroup group = GetGroup(fs.tag);
                if (group != null)
                {
                    group.donwloadedFileCount++;
                    group.donwloadedBtyes += fs.size;
                }
            }
            base.CompleteHandler(fs, assetDownloader);
        }
    }
}
