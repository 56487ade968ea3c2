namespace AssetManagement
{
    public static class GameLoaderOptions
    {
        // How many asset loads are carried out in one frame; -1 for no limit.
        public static int MAX_ABLOADER_NUM = -1;
    }
}
