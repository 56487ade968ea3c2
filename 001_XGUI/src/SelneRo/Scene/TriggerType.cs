namespace SelneRo.Scene
{
    /// <summary>
    /// The entity type an EtTriggerAgent starts with, before InitByLua sets the real one.
    /// </summary>
    public enum TriggerType
    {
        TriggerTypeDefult = 0,
    }
}
