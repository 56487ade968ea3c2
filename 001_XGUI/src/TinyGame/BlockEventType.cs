namespace TinyGame
{
    /// <summary>
    /// The kind of a TActionEvent. BlockWrapMode is the older name of ChangeBlockWrapMode (TEventBlock uses it), so
    /// both names are one value.
    /// </summary>
    public enum BlockEventType
    {
        ChangeBlockWrapMode = 0,
        BlockWrapMode = ChangeBlockWrapMode,
        ChangeBlockGenerateMode = 1,
        SendLuaEvent = 2,
        Camera = 3,
        ChangeGameState = 4,
        AddPlayerAction = 5
    }
}
