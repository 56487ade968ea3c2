namespace TinyGame
{
    /// <summary>
    /// Which list a TBlockRoot takes its next block from.
    /// </summary>
    public enum BlockGenerateMode
    {
        DefaultPrefabs = 0,
        MultipsPrefabs = 1,
        SingleLoopPrefabs = 2
    }
}
