namespace AssetManagement
{
    public static class AssetBundleLoader
    {
        // A test delay, in seconds, before an asset load is carried out; the download panel sets it.
        public static float delayTest = 0f;
    }
}
