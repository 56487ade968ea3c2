/// <summary>
/// The head-look component that entities put on their body part (GMEntity_HeadLook); the story avatars use the same
/// controller under its own name.
/// </summary>
public class XAvatarHeadLook : HeadLookController
{
}
