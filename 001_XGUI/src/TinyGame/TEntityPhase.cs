namespace TinyGame
{
    /// <summary>
    /// The moments of an entity that scripted triggers react to, and the ids of the events an entity dispatches to
    /// Lua. EntityEvent, TEntityEvent and EntityEventEnum name ids of the same list.
    /// </summary>
    public enum TEntityPhase
    {
        OnFixedUpdateBegin = 0,
        OnCollisionEnter2D = 1,
        OnCollisionExit2D = 2,
        OnTriggerEnter2D = 3,
        OnUpdateDistanceFromPlayer = 4,
        OnCallbackFromLua = 5,
        OnAnimationClipEvent = 6,
        OnAnyBlockGetHurt = 7,
        OnAnyBlockGetBonus = 8,
        OnAnyBlockGetHostage = 9,
        OnPlayEntityEvent = 10,
        EVENT_COLLIDE = 11,
        EVENT_DASH = 12
    }
}
