/*
 * Extension method setting one playback speed on every state of an Animation.
 */
using UnityEngine;

//All Game Utility
public static class MapftingUtil
{
    //************************************
    #region Animation
    public static void SetAnimationSpeed(this Animation anim, float speed)
    {
        foreach (AnimationState state in anim)
        {
            state.speed = speed;
        }
    }
    #endregion
    //************************************
}
