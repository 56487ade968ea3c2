namespace TinyGame
{
    /// <summary>
    /// The event an attackable entity sends when the player hits it; its id follows TEntityPhase's.
    /// </summary>
    public enum TEntityEvent
    {
        ATTACKED = TEntityPhase.EVENT_DASH + 1
    }
}
