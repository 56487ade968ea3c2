namespace PelviZa
{
    /// <summary>
    /// Part type ids of an entity's avatar, as XAvatar numbers them (XAvatar.bodyType, XAvatar.mountType).
    /// </summary>
    public static class XAvatarPartType
    {
        public const int BODY = 0;
        public const int MOUNT = 3;
    }
}
