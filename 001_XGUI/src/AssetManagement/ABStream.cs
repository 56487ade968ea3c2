namespace AssetManagement
{
    // The key of the asset modify record that AssetConvertManager read last.
    public static class ABStream
    {
        public static long modifyKey;
    }
}
