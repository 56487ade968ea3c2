namespace TinyGame
{
    /// <summary>
    /// The side of the camera view an entity has left: behind it on the left, or below it.
    /// </summary>
    public enum OutOfSightType
    {
        Left = 0,
        Bottom = 1
    }
}
