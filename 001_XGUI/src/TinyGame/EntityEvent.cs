namespace TinyGame
{
    /// <summary>
    /// The player events that an event block sends; the same ids as the trigger entities' events for the same action.
    /// </summary>
    public enum EntityEvent
    {
        OnHurt = (int)TEntityPhase.OnAnyBlockGetHurt,
        OnGetBonus = (int)TEntityPhase.OnAnyBlockGetBonus,
        OnPlayerGetHostage = (int)TEntityPhase.OnAnyBlockGetHostage,
        OnPlayerEffectEvent = (int)TEntityPhase.OnPlayEntityEvent
    }
}
