namespace TinyGame
{
    /// <summary>
    /// The player action types of a TActionEvent and of the timed ExtraActions on the player. The first group is
    /// handled at once by the trigger that runs the action; the others are queued on the player for a duration.
    /// </summary>
    public static class TPlayerActionType
    {
        public const int GetHurt = 0;
        public const int GetBonus = 1;
        public const int GetHostage = 2;
        public const int PlayerSimulation = 3;
        public const int CameraFollow = 4;
        public const int CameraSwitchInt = 5;
        public const int CameraSwitchString = 6;
        public const int PlayerControllable = 7;
        public const int PlayerEffect = 8;
        public const int Invoke = 9;
        public const int PlayAnimeInt = 10;
        public const int PlayAnimeString = 11;
        public const int SetAnimatorTrigger = 12;
        public const int SetAnimatorInteger = 13;
        public const int Dash = 14;
        public const int SetTriggerMovePattern = 15;
        public const int Destroy = 16;

        public const int CreateGhost = 100;
        public const int KeepOnFloor = 101;
        public const int KeepOnFloorPoint = 102;
        public const int TweeningPosY = 103;
        public const int AddForce = 104;
        public const int TranslateEntity = 105;
    }
}
