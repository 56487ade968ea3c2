namespace SelneRo.Scene
{
    /// <summary>
    /// Part type ints of the global XAvatar, whose body part is type 1.
    /// </summary>
    public static class XAvatarPartType
    {
        public const int TYPE_BODY = 1;
    }
}
