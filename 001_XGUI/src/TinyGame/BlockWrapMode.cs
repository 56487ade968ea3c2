namespace TinyGame
{
    /// <summary>
    /// What a TBlockRoot does once its default prefabs run out: stop (Normal), start again (Loop) or repeat the last
    /// one (LoopOne).
    /// </summary>
    public enum BlockWrapMode
    {
        Normal = 0,
        Loop = 1,
        LoopOne = 2
    }
}
