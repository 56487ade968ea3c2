namespace PelviZa
{
    /// <summary>
    /// Avatar constants shared by the avatar components.
    /// </summary>
    public static class XAvatarDefine
    {
        // Part type ids, as XAvatar numbers them.
        public static class BodyPartType
        {
            public const int BODY = 0;
        }
    }
}
