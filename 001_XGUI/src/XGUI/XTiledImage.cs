namespace XGUI
{
    /// <summary>
    /// An XImage drawn as tiles; it adds nothing of its own (only the Lua register names it).
    /// </summary>
    public class XTiledImage : XImage
    {
    }
}
