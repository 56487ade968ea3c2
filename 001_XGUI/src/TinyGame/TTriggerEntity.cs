/*
 * Base behaviour for trigger entities that fire once, can be pulled toward the player, and
 * otherwise move each physics step. Awake makes the box collider a trigger and sets ready, which
 * TryTrigger requires. FixedUpdate handles attraction first; while attracting, CanMove blocks
 * every movement pattern, so attraction and pattern movement never run in the same step. The
 * movement patterns keep the entity under the manager's entityRoot through CheckParent, while
 * DOAttract moves it under gameRoot instead.
 */
using UnityEngine;

namespace TinyGame
{
    public class TTriggerEntity : TEntity
    {
        [Rename("是否可以被吸引")]
        public bool attractable;
        public Vector2 velocity = Vector2.zero;
        public Vector2 relativeDistanceFromPlayer = Vector2.one;
        public float followPlayerDampingX = 1f;
        [HideInInspector]
        public float attractBonusSmoothness = 2f; // 吸引速度系数
        [HideInInspector]
        public bool attracting; // 表示吸引中
        [HideInInspector]
        public bool ready; // 初始化完毕
        [HideInInspector]
        public bool triggered; // 表示被触发
        [HideInInspector]
        public bool triggeredAnime; // 表示动画被触发
        [Header("[移动相关]")]
        public TriggerMovePattern triggerMovePattern;
        /// <summary>
        /// Defaults to 0, which with Mathf.Lerp leaves y unchanged in FollowPlayer mode.
        /// </summary>
        public float followPlayerDampingY;

        public System.Action<Collider2D> onTrigger;

        protected override void Awake()
        {
            base.Awake();
            if (boxCollider2d)
            {
                // A trigger collider reports overlaps instead of blocking, which the trigger
                // callbacks depend on.
                boxCollider2d.isTrigger = true;
            }
            ready = true;
            triggered = false;
            triggeredAnime = false;
        }


        /// <summary>
        /// Returns true exactly once after Awake; every later call returns false until the flags
        /// are reset.
        /// </summary>
        public virtual bool TryTrigger()
        {
            if (ready)
            {
                if (!triggered)
                {
                    triggered = true;
                    return true;
                }
            }
            return false;
        }

        public void DOAttract(float attractBonusSmoothness = 2f)
        {
            if (!IsVaild())
            {
                return;
            }

            // A repeated call while attracting keeps the first speed factor and parent.
            if (attracting)
            {
                return;
            }
            attracting = true;
            this.attractBonusSmoothness = attractBonusSmoothness;
            // Reparents with world position kept, so the entity does not jump; CheckParent is not
            // reached while attracting, so this parent is kept.
            gameObject.transform.SetParent(TinyGameManager.instance.gameRoot.transform, true);
        }

        public void Move_SetMovePattern(TriggerMovePattern value)
        {
            triggerMovePattern = value;
        }
        public void Move_SetVelocity(Vector2 value)
        {
            velocity = value;
        }

        public void Move_SetVelocityX(float value)
        {
            velocity.x = value;
        }
        public void Move_SetVelocityY(float value)
        {
            velocity.y = value;
        }


        public Vector3 GetCurrentPosition()
        {
            return transform.position;
        }

        /// <summary>
        /// Returns false only when the entity is invalid; otherwise it ensures the parent is
        /// entityRoot, reparenting with world position kept, and returns true.
        /// </summary>
        public bool CheckParent()
        {
            if (!IsVaild())
            {
                return false;
            }
            if (transform.parent == TinyGameManager.instance.entityRoot)
            {
                return true;
            }

            transform.SetParent(TinyGameManager.instance.entityRoot, true);
            return true;
        }

        public bool CanMove()
        {
            if (attracting)
            {
                return false;
            }
            return true;
        }

        protected override void FixedUpdate()
        {
            base.FixedUpdate();

            // 吸引
            if (attracting)
            {
                // Right of the player it closes the gap by fixedDeltaTime times the factor per
                // step, e.g. 0.02 × 2 = 4%; at or left of the player the fixed factor 12 gives 24%
                // per step.
                if (transform.position.x > TinyGameManager.instance.GetPlayerPos().x)
                {
                    transform.position = Vector3.Lerp(transform.position, TinyGameManager.instance.GetPlayerPos(),
                        Time.fixedDeltaTime * attractBonusSmoothness);
                }
                else
                {
                    transform.position = Vector3.Lerp(transform.position, TinyGameManager.instance.GetPlayerPos(), Time.fixedDeltaTime * 12f);
                }

            }

            // 移动相关
            if (CanMove())
            {
                if (triggerMovePattern != TriggerMovePattern.None)
                {
                    if (triggerMovePattern == TriggerMovePattern.FollowPlayer)
                    {

                        // An invalid entity stops the whole step here.
                        if (!CheckParent())
                        {
                            return; 
                        }
                        Vector3 _current = GetCurrentPosition();

                        // Mathf.Lerp clamps the damping to 0..1, so the default 1 snaps x to the
                        // player's x plus the offset each step, and 0 leaves it in place; axes not
                        // simulated keep their current value.
                        float x = simulatedX ? Mathf.Lerp(_current.x,
                                            TinyGameManager.instance.GetPlayerPos().x +
                                            relativeDistanceFromPlayer.x, followPlayerDampingX) : _current.x;
                        float y = simulatedY ? Mathf.Lerp(_current.y,
                                               TinyGameManager.instance.GetPlayerPos().y +
                                               relativeDistanceFromPlayer.y, followPlayerDampingY)
                                           : _current.y;
                        transform.position = new Vector3(x, y, _current.z);
                        // Returning here skips the velocity branch, so only one pattern applies
                        // per step.
                        return;
                    }
                    else if (triggerMovePattern == TriggerMovePattern.AccrodingToVelocity)
                    {
                        if (!CheckParent())
                        {
                            return; 
                        }
                        if (OutOfSight())
                        {
                            // Destroy takes effect after the current step, so the position update
                            // below still runs this time.
                            Destroy(gameObject);
                        }
                        Vector3 _current = GetCurrentPosition();
                        // Plain Euler integration: velocity (3, 0) with a 0.02 timestep adds 0.06
                        // to x per step.
                        float x = simulatedX ? _current.x + velocity.x * Time.fixedDeltaTime : _current.x;
                        float y = simulatedY ? _current.y + velocity.y * Time.fixedDeltaTime : _current.y;
                        transform.position = new Vector3(x, y, _current.z);
                    }
                }
            }
        }
    }
}
