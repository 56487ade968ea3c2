namespace SelneRo.Fight.Db
{
    /// <summary>
    /// Fight debugging hooks exposed to Lua; the C# side has no members of its own.
    /// </summary>
    public class FightDebug
    {
    }
}
