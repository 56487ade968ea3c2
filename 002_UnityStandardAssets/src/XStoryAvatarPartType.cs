/// <summary>
/// Part slots of a story avatar; the values are those of AvatarControlBehaviour.AvatarPartType, since both index the
/// same part dictionaries.
/// </summary>
public enum XStoryAvatarPartType
{
    AP_MOUNT = 3,
    AP_MAINWEAPON = 4,
    AP_LWEAPON = 5,
    AP_WING = 6
}
