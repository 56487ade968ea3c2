namespace SelneRo.Scene
{
    /// <summary>
    /// The entity kinds Lua passes to GameEntity.InitByLua; every kind above LOCAL_PLAYER is another
    /// entity (player, monster, NPC) seen from the local player.
    /// </summary>
    public enum EntityType
    {
        NONE = 0,
        LOCAL_PLAYER = 1,
    }
}
