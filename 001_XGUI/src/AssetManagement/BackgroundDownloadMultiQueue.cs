namespace AssetManagement
{
    /// <summary>
    /// The background download by groups, several files at a time.
    /// </summary>
    public class BackgroundDownloadMultiQueue : BackgroundDownloadQueue
    {
        private static BackgroundDownloadMultiQueue s_Instance;

        public new static BackgroundDownloadMultiQueue Instance
        {
            get { return GetInstance(ref s_Instance, "BackgroundDownloadMultiQueue"); }
        }

        public override int maxDownLoaderCount
        {
            get { return AssetDownloadManager.Instance.MaxLaunchDownLoaderCount; }
        }
    }
}
