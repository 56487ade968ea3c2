/// <summary>
/// The role events that Lua reports to the portal SDK (GameSdkProxy.WebReqUploadUserData).
/// </summary>
public enum EMSG_ACTION
{
    ACTION_ENTER_GAME,
    ACTION_CREATE_ROLE,
    ACTION_UPGRADE,
    ACTION_EXIT_GAME,
}
