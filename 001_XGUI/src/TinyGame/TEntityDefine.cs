/*
 * Holds the animator hashes, computed once through Animator.StringToHash so calls can pass ints
 * instead of hashing strings each time, and the string constants that key the player's extra
 * velocities.
 */
using UnityEngine;

namespace TinyGame
{
    /// <summary>
    /// The animator parameter and state hashes the entities set, and the keys of the player's extra velocities.
    /// </summary>
    public static class TEntityDefine
    {
        /// <summary>
        /// These are static readonly, not const, because StringToHash runs when the class is first
        /// used; each string must match the controller's parameter or state name exactly, case
        /// included.
        /// </summary>
        public static readonly int ANIME_HASH_IDLE_HOLD_0 = Animator.StringToHash("Idle_hold_0");
        public static readonly int ANIME_HASH_IDLE_HOLD_1 = Animator.StringToHash("Idle_hold_1");
        public static readonly int ANIME_HASH_ATTACK_TRIGGER = Animator.StringToHash("attack");
        public static readonly int ANIME_HASH_MOVE = Animator.StringToHash("move");
        public static readonly int ANIME_HASH_DASH_STATE = Animator.StringToHash("dash_state");
        public static readonly int ANIME_HASH_JUMP_STATE = Animator.StringToHash("jump_state");
        public static readonly int ANIME_HASH_JUMP_INT_VALUE = Animator.StringToHash("jump_int_value");
        public static readonly int ANIME_HASH_JUMP_COUNT = Animator.StringToHash("jump_count");

        /// <summary>
        /// Plain string constants, compiled into the code that uses them, so they can serve as
        /// switch cases.
        /// </summary>
        public const string KD_DASH_TRIGGER = "dash_trigger";
        public const string KD_ANTIGRAVITY = "antigravity";
        public const string KD_JUMP = "jump";
        public const string KD_TINYGRAVITY = "tinygravity";
    }
}
