/*
 * Gives the runner's entities a shared base. Awake fills any unset component reference from the
 * object or its children and saves the model root's starting pose. Each physics step, while
 * TinyGameManager exists and is not paused, runs the one-time begin hook, reports the distance to
 * the player, and checks the camera view through TBlockUtility's sight tests. Subclasses override
 * the virtual hooks, and outside code subscribes to the Action fields, which are skipped while
 * unset. The floor ray and the platform effector give subclasses a floor query and per-layer
 * collision filtering.
 */
using System;
using UnityEngine;
using XLua;

namespace TinyGame
{
    /// <summary>
    /// The base of the runner's entities (the player, pickups, traps, triggers). It finds its components, forwards the
    /// 2D physics messages to its delegates, and each physics step fires onFixedUpdateBegin once, reports the distance
    /// from the player and checks whether it has left the camera view. Events for Lua go through onEntityEvent.
    /// </summary>
    public class TEntity : MonoBehaviour
    {
        /// <summary>
        /// Set from outside; blockRoot reads through it and gives null while it is unset.
        /// </summary>
        [HideInInspector]
        public TBlock block;
        public bool simulatedX = true;
        public bool simulatedY = true;
        public bool randomIdleAnimaNormalizedTime;
        public Animator mainAnimator;
        public BoxCollider2D boxCollider2d;
        public CapsuleCollider2D capsuleCollider2d;
        public SpriteRenderer spriteRenderer;
        public Transform ModelRoot;
        /// <summary>
        /// ModelRoot's local position as Awake found it; zero when there is no ModelRoot.
        /// </summary>
        [HideInInspector]
        public Vector3 modelRoot_localPosition;
        /// <summary>
        /// Defaults to one, so an entity without ModelRoot still holds a neutral scale.
        /// </summary>
        [HideInInspector]
        public Vector3 modelRoot_localScale = Vector3.one;
        /// <summary>
        /// Refreshed each unpaused physics step as a 2D distance that ignores z, and never on the
        /// player itself; an entity at (3,4) with the player at (0,0) gets 5.
        /// </summary>
        [HideInInspector]
        public float distanceFromPlayer;
        [HideInInspector]
        public Vector3 floorPoint;
        [HideInInspector]
        public int lastFloorObject;
        // How far below (above while the gravity is reversed) the current floor is looked for.
        public float floorRayDistance = 10f;

        /// <summary>
        /// Hooks set from outside; each is null-checked before it is called, so an unset one is
        /// skipped.
        /// </summary>
        public Action<Collider2D> onTriggerEnter2D;
        public Action<Collision2D> onCollisionEnter2D;
        public Action<Collision2D> onCollisionExit2D;
        public Action onFixedUpdateBegin;
        public Action<float> onUpdateDistanceFromPlayer;
        public Action onCallbackFromLua;
        public Action onAnimationClipEvent;
        /// <summary>
        /// Receives the OutOfSightType as an int: 0 for Left, 1 for Bottom.
        /// </summary>
        public Action<int> onOutOfSight;
        /// <summary>
        /// Called by DispatchEntityEvent with an event id and its argument table; anything it
        /// throws is logged, not rethrown.
        /// </summary>
        public Action<int, LuaTable> onEntityEvent;

        /// <summary>
        /// Cleared by the first OnOutOfSight, after which later out-of-sight steps report nothing.
        /// </summary>
        protected bool m_outOfSightTrigger = true;
        /// <summary>
        /// Lets onFixedUpdateBegin fire on the first unpaused physics step only; steps skipped
        /// while paused don't use it up.
        /// </summary>
        private bool m_fixedUpdateBeginTrigger = true;
        /// <summary>
        /// Null until InitPlatformEffector2D runs; until then ChangeColliderMask does nothing.
        /// </summary>
        private PlatformEffector2D m_platformEffector2D;

        public TBlockRoot blockRoot
        {
            get { return block != null ? block.blockRoot : null; }
        }

        protected virtual void Awake()
        {
            // Each lookup runs only when the field was left empty, so an assigned reference wins;
            // the animator and sprite renderer are searched in children too, the colliders only on
            // this object.
            if (mainAnimator == null)
            {
                mainAnimator = GetComponentInChildren<Animator>();
            }
            if (boxCollider2d == null)
            {
                boxCollider2d = GetComponent<BoxCollider2D>();
            }
            if (capsuleCollider2d == null)
            {
                capsuleCollider2d = GetComponent<CapsuleCollider2D>();
            }
            if (spriteRenderer == null)
            {
                spriteRenderer = GetComponentInChildren<SpriteRenderer>();
            }
            // Without ModelRoot the saved pose keeps its defaults: zero position and unit scale.
            if (ModelRoot != null)
            {
                modelRoot_localPosition = ModelRoot.localPosition;
                modelRoot_localScale = ModelRoot.localScale;
            }
        }

        protected virtual void Start()
        {
        }

        protected virtual void Update()
        {
        }

        protected virtual void FixedUpdate()
        {
            // While paused or without a manager nothing below runs, the one-time begin hook
            // included.
            if (!IsVaild())
            {
                return;
            }
            if (m_fixedUpdateBeginTrigger)
            {
                m_fixedUpdateBeginTrigger = false;
                if (onFixedUpdateBegin != null)
                {
                    onFixedUpdateBegin();
                }
            }
            TPlayerEntity player = TinyGameManager.instance.player;
            // The player skips the distance report, since it would measure itself.
            if (player != null && player != this)
            {
                distanceFromPlayer = Vector2.Distance(transform.position, player.transform.position);
                if (onUpdateDistanceFromPlayer != null)
                {
                    onUpdateDistanceFromPlayer(distanceFromPlayer);
                }
            }
            // Checked every step; OnOutOfSight decides whether anything is reported.
            if (OutOfSight(out OutOfSightType outOfSightType))
            {
                OnOutOfSight(outOfSightType);
            }
        }

        public virtual void OnDestroy()
        {
        }

        private void OnTriggerEnter2D(Collider2D collider)
        {
            if (onTriggerEnter2D != null)
            {
                onTriggerEnter2D(collider);
            }
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (onCollisionEnter2D != null)
            {
                onCollisionEnter2D(collision);
            }
        }

        private void OnCollisionExit2D(Collision2D collision)
        {
            if (onCollisionExit2D != null)
            {
                onCollisionExit2D(collision);
            }
        }

        // Named by the animation clips' events.
        public void OnAnimationClipEvent()
        {
            if (onAnimationClipEvent != null)
            {
                onAnimationClipEvent();
            }
        }

        /// <summary>
        /// An entity works while the manager exists and the game is not paused.
        /// </summary>
        public bool IsVaild()
        {
            return TinyGameManager.instance != null && !TinyGameManager.instance.isPause;
        }

        public bool IsColliderVaild(Collider2D collider)
        {
            // False for a missing collider or object, and whenever the entity itself is not
            // IsVaild.
            return collider != null && collider.gameObject != null && IsVaild();
        }

        public bool OutOfSight()
        {
            return OutOfSight(out OutOfSightType _);
        }

        /// <summary>
        /// True once the entity's position has left the camera view on the left or at the bottom; never without a
        /// manager camera.
        /// </summary>
        public bool OutOfSight(out OutOfSightType outOfSightType)
        {
            // Left is only the default out value; callers should read it only when the result is
            // true.
            outOfSightType = OutOfSightType.Left;
            if (TinyGameManager.instance == null || TinyGameManager.instance.Camera == null)
            {
                return false;
            }
            // Left is tested first, so a position both left of and below the view reports Left.
            if (!TBlockUtility.InSightLeft(transform.position))
            {
                return true;
            }
            if (!TBlockUtility.InSightBottom(transform.position))
            {
                outOfSightType = OutOfSightType.Bottom;
                return true;
            }
            return false;
        }

        public virtual void OnOutOfSight(OutOfSightType outOfSightType)
        {
            // The first call fires onOutOfSight with the type cast to int; later calls return at
            // once while the flag stays cleared.
            if (!m_outOfSightTrigger)
            {
                return;
            }
            m_outOfSightTrigger = false;
            if (onOutOfSight != null)
            {
                onOutOfSight((int)outOfSightType);
            }
        }

        public virtual void OnStateChange(GameState state, GameState oldState)
        {
        }

        public virtual void OnDestroyBlock(Transform block)
        {
        }

        public void DispatchEntityEvent(int eventId, LuaTable args)
        {
            if (onEntityEvent == null)
            {
                return;
            }
            // Handler exceptions are caught and logged, so a failing handler doesn't break the
            // physics callback or caller that dispatched the event.
            try
            {
                onEntityEvent(eventId, args);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }

        public void DispatchEntityEvent(TEntityPhase entityPhase, LuaTable args)
        {
            // The enum overloads pass the enum's numeric value, so they reach the same handler as
            // a raw id.
            DispatchEntityEvent((int)entityPhase, args);
        }

        public void DispatchEntityEvent(EntityEvent entityEvent, LuaTable args)
        {
            DispatchEntityEvent((int)entityEvent, args);
        }

        // ---- animator ----

        public void Animator_Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // Each animator wrapper does nothing when mainAnimator is missing or destroyed; the
            // defaults of -1 for the layer and negative infinity for the time are Animator.Play's
            // own.
            if (mainAnimator)
            {
                mainAnimator.Play(stateNameHash, layer, normalizedTime);
            }
        }

        public void Animator_Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (mainAnimator)
            {
                mainAnimator.Play(stateName, layer, normalizedTime);
            }
        }

        public void Animator_SetTrigger(int id)
        {
            if (mainAnimator)
            {
                mainAnimator.SetTrigger(id);
            }
        }

        public void Animator_SetTrigger(string name)
        {
            if (mainAnimator)
            {
                mainAnimator.SetTrigger(name);
            }
        }

        public void Animator_SetInt(int id, int value)
        {
            if (mainAnimator)
            {
                mainAnimator.SetInteger(id, value);
            }
        }

        public void Animator_SetInt(string name, int value)
        {
            if (mainAnimator)
            {
                mainAnimator.SetInteger(name, value);
            }
        }

        public void Animator_SetFloat(int id, float value)
        {
            if (mainAnimator)
            {
                mainAnimator.SetFloat(id, value);
            }
        }

        public void Animator_SetSpeed(float speed)
        {
            if (mainAnimator)
            {
                // Scales all playback on this animator: 0 freezes it, 1 plays at normal speed.
                mainAnimator.speed = speed;
            }
        }

        // ---- physics ----

        /// <summary>
        /// Puts a platform effector on the entity that decides, by its collider mask, which layers the entity's
        /// colliders meet.
        /// </summary>
        public void InitPlatformEffector2D()
        {
            // Reuses an effector already on the object and adds one only when none is there.
            m_platformEffector2D = GetComponent<PlatformEffector2D>();
            if (m_platformEffector2D == null)
            {
                m_platformEffector2D = gameObject.AddComponent<PlatformEffector2D>();
            }
            // With one-way off and the collider mask on, the effector filters contacts by
            // colliderMask alone.
            m_platformEffector2D.useOneWay = false;
            m_platformEffector2D.useColliderMask = true;
            // Only the colliders present now are marked; colliders added later don't go through
            // the effector.
            foreach (Collider2D collider in GetComponents<Collider2D>())
            {
                collider.usedByEffector = true;
            }
        }

        public void ChangeColliderMask(string[] layerNames)
        {
            if (m_platformEffector2D != null)
            {
                // GetMask ORs each named layer's bit, so layers 8 and 9 give 256 + 512 = 768.
                m_platformEffector2D.colliderMask = LayerMask.GetMask(layerNames);
            }
        }

        /// <summary>
        /// The floor under the entity: a ray down the gravity (up while the player hangs under a platform) on the
        /// Floor layer.
        /// </summary>
        public RaycastHit2D GetCurrentFloorHit()
        {
            Vector2 direction = Vector2.down;
            TPlayerEntity player = this as TPlayerEntity;
            if (player != null)
            {
                // For the player the direction is multiplied by GetGravitySign, so a sign of -1
                // turns (0,-1) into (0,1); other entities always cast down.
                direction *= player.GetGravitySign();
            }
            // When nothing on the floor layer lies within floorRayDistance, the returned hit has a
            // null collider.
            return Physics2D.Raycast(transform.position, direction, floorRayDistance, TBlockUtility.FloorLayer);
        }

        public Collider2D GetCurrentFloorCollider()
        {
            // Null when the ray hits nothing.
            return GetCurrentFloorHit().collider;
        }
    }
}
