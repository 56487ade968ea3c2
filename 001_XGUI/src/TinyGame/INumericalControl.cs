namespace TinyGame
{
    /// <summary>
    /// An object whose velocity takes timed ExtraVelocity entries (see ExtraControlExtension).
    /// </summary>
    public interface INumericalControl
    {
    }
}
