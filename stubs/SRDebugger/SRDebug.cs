// Stand-in for SRDebugger (an in-game debug console package, not available here): plain; Init builds no console.
public static class SRDebug
{
    public static void Init()
    {
    }
}
