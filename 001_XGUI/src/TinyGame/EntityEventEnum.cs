namespace TinyGame
{
    /// <summary>
    /// The event a trap sends when it hurts the player: a hurt, as an event block's GetHurt.
    /// </summary>
    public enum EntityEventEnum
    {
        OnHit = TEntityPhase.OnAnyBlockGetHurt
    }
}
