namespace XAssetsFiles
{
    /// <summary>
    /// One file of a download list: its path under the asset server, md5, size in bytes, priority (higher first) and the
    /// tag of the download group it belongs to.
    /// </summary>
    public class FileStruct
    {
        public string path;
        public string md5;
        public int size;
        public int priority;
        public sbyte tag;
    }
}
