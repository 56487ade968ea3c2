namespace TinyGame
{
    /// <summary>
    /// How a TTriggerEntity moves by itself each physics step.
    /// </summary>
    public enum TriggerMovePattern
    {
        None = 0,
        FollowPlayer = 1,
        AccrodingToVelocity = 2
    }
}
