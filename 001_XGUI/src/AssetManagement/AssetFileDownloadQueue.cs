namespace AssetManagement
{
    /// <summary>
    /// The multi-file download queue run one file at a time.
    /// </summary>
    public class AssetFileDownloadQueue : AssetFileDownloadMultiQueue
    {
        public override int maxDownLoaderCount
        {
            get { return 1; }
        }
    }
}
