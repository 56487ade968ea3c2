namespace XGUI
{
    /// <summary>
    /// An XImage used as a progress bar fill; it adds nothing of its own (only the Lua register names it).
    /// </summary>
    public class XProgressImage : XImage
    {
    }
}
