namespace TinyGame
{
    /// <summary>
    /// When a block's scripted content starts: on the block's Init or when the player passes its Heap.
    /// </summary>
    public enum TriggerType
    {
        OnInit = 0,
        OnPassHeap = 1
    }
}
