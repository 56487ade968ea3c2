namespace TinyGame
{
    /// <summary>
    /// The runner's state, kept by TinyGameManager. Blocks stream in Running and Story; the player is simulated in
    /// Running and End and frozen in the others.
    /// </summary>
    public enum GameState
    {
        Initialize = 0,
        Running = 1,
        Pause = 2,
        Story = 3,
        End = 4
    }
}
