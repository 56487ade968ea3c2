namespace XGUI
{
    /// <summary>
    /// Kind of a rich-text element.
    /// </summary>
    public enum RichType
    {
        TEXT,
        IMAGE,
        ANIM,
        NEWLINE,
    }
}
