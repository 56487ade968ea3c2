namespace SelneRo.Scene
{
    /// <summary>
    /// The same entity type ints as EntityType, as the bound and avatar agents name them.
    /// </summary>
    public enum EntityTypeEnum
    {
        None = 0,
        MainPlayer = 1,
    }
}
