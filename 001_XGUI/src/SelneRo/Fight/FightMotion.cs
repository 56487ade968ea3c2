namespace SelneRo.Fight
{
    /// <summary>
    /// The scripted motions FTMotionsAgent.GetScript builds, by the id Lua passes.
    /// </summary>
    public enum FightMotion
    {
        MOTION_BEATBACK = 1,
        MOTION_BeatFly = 2,
        MOTION_BURYDECAY = 3,
        MOTION_HITFLY = 4,
        MOTION_RotateFloat = 5,
        MOTION_DROP = 6,
    }
}
