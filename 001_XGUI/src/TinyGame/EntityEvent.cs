namespace TinyGame
{
    /// <summary>
    /// The player events that an event block sends; the same ids as the trigger entities' events for the same action.
    /// </summary>
    public enum EntityEvent
    {
        OnHurt = TEntityPhase.OnAnyBlockGetHurt,
        OnGetBonus = TEntityPhase.OnAnyBlockGetBonus,
        OnPlayerGetHostage = TEntityPhase.OnAnyBlockGetHostage,
        OnPlayerEffectEvent = TEntityPhase.OnPlayEntityEvent
    }
}
