/*
 * Gives a player a timed push along this trigger's right direction when the player enters while
 * the game is running. Two extra velocities are added under separate keys, both using the same
 * duration and damp. One is the dash force; the other is opposite to the player's gravity, so the
 * dash is not pulled down. Any jump velocity is removed, a ghost action runs for the same
 * duration, and an EVENT_DASH event with the direction is sent to the manager's player.
 */
using UnityEngine;

namespace TinyGame
{
    public class TDashTrigger : TTriggerEntity
    {
        protected override void Awake()
        {
            base.Awake();
            onTriggerEnter2D = (collider) =>
            {
                if (collider == null || collider.gameObject == null)
                {
                    return;
                }
                //必须是玩家
                var player = collider.GetComponent<TPlayerEntity>();
                if (player == null)
                {
                    return;
                }
                // Checked after the player lookup, so a player entering while the game is stopped
                // gets no dash.
                if (!TinyGameManager.instance.isRunning)
                {
                    return;
                }
                //冲刺
                player.ExtraVelocityMapAdd(TEntityDefine.KD_DASH_TRIGGER, (Vector2)transform.right * force, duration, damp);
                //抵消重力
                player.ExtraVelocityMapAdd(TEntityDefine.KD_ANTIGRAVITY, -player.GetGravitySign() * player.gravity, duration, damp);
                // The dash replaces any jump velocity that is still active, so the two are not
                // added together.
                player.ExtendVelocityMapRemove(TEntityDefine.KD_JUMP);
                player.ExtraActionMapAdd(TPlayerActionType.CreateGhost, duration);
                if (TinyGameManager.instance.player)
                {
                    TinyGameManager.instance.player.DispatchEntityEvent(TEntityPhase.EVENT_DASH, new EntityEventParams() { stringValue = gameObject.name, vec3Value = transform.right, entity = this }.ToLuaTable());

                }
            };
        }
        /// <summary>
        /// force scales transform.right; for example, 3 with right = (1,0) gives an extra velocity
        /// of (3,0).
        /// </summary>
        [Rename("力的大小")]
        public float force = 3f;
        [Rename("力的持续时间")]
        public float duration = 0.8f;
        /// <summary>
        /// 衰减:
        /// <para>[=-1 ] 时 使用counterNormalize作为衰减系数 </para>
        /// <para>[=0 ] 时;不衰减</para>
        /// <para>[>0 ] 时;为线性衰减forceDamped -= forceDamped * damp * deltaTime</para>
        /// </summary>
        [Rename("衰减")]
        [Tooltip("[=-1 ] 时 使用counterNormalize作为衰减系数\n [=0 ] 时;不衰减\n [>0 ] 时;为线性衰减forceDamped -= forceDamped * damp * deltaTime")]
        public float damp = 0.0f;

    }
}
