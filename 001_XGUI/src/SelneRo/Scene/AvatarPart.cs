namespace SelneRo.Scene
{
    /// <summary>
    /// Part types of the global XAvatar by name; XAvatar recolours the hair of part 2.
    /// </summary>
    public enum AvatarPart
    {
        Body = 1,
        Hair = 2,
    }
}
