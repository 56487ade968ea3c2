namespace TinyGame
{
    /// <summary>
    /// What a TGManagerClip changes on the manager when it starts playing.
    /// </summary>
    public enum TGManagerTrackChangeType
    {
        GameState = 0,
        SwitchCamera = 1,
        CheckPlayerOutOfSight = 2
    }
}
