using System;
using System.Collections.Generic;
using System.Linq;
using TinyGame;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;
using UnityEngine.Events;

namespace TinyGame
{
    /// <summary>
    /// 通用触发器
    /// </summary>
    public class TEventCommonTriggerEntity : TTriggerEntity
    {
        /// <summary>
        /// 触发后销毁
        /// </summary>
        [Rename("触发后销毁")]
        public bool                   destroyAfterTrigger  = true;
        /// <summary>
        /// Hidden from the default inspector; each entry pairs one phase with the actions it runs.
        /// Only the first entry per phase is ever used, because every lookup goes through
        /// List.Find.
        /// </summary>
        [HideInInspector][SerializeField]
        public List<EntityPhaseEvent> entityPhaseEvents    = new List<EntityPhaseEvent>();

        /// <summary>
        /// Handlers are wired only for phases that have at least one entry, so phases with nothing
        /// configured leave the base callbacks untouched. Entries added after Awake get no handler.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // AnyPhaseEvent reads the list without a null check, so entityPhaseEvents must be
            // non-null by the time Awake runs.
            if (AnyPhaseEvent(TEntityPhase.OnFixedUpdateBegin)) {
                onFixedUpdateBegin = () => {
                    if (entityPhaseEvents == null)
                        return;
                    var evInfo = entityPhaseEvents.Find(item => item.entityPhase == TEntityPhase.OnFixedUpdateBegin);
                    if (evInfo == null)
                        return;
                    ExecuteBlockRootEvents(evInfo.blockRootEvents);
                };
            }
            if (AnyPhaseEvent(TEntityPhase.OnCollisionEnter2D)) {
                onCollisionEnter2D = (collider) => {
                    // Only objects tagged "Player" fire collision and trigger phases; any other
                    // collider is ignored.
                    if (collider.gameObject.tag != "Player")
                        return;
                    TryExecutePhaseEvent(TEntityPhase.OnCollisionEnter2D);
                };
            }
            if (AnyPhaseEvent(TEntityPhase.OnCollisionExit2D)) {
                onCollisionExit2D = (collider) => {
                    if (collider.gameObject.tag != "Player")
                        return;
                    TryExecutePhaseEvent(TEntityPhase.OnCollisionExit2D);
                };
            }
            // Unlike the collision phases, trigger enter can destroy the object. It still destroys
            // it when no entry matches, because the result of TryExecutePhaseEvent is not checked.
            if (AnyPhaseEvent(TEntityPhase.OnTriggerEnter2D)) {
                onTriggerEnter2D = (collider) => {
                    if (collider.gameObject.tag != "Player")
                        return;
                    TryExecutePhaseEvent(TEntityPhase.OnTriggerEnter2D);
                    // Destroy is deferred to the end of the frame, so every action in the list has
                    // already run before the object goes.
                    if (destroyAfterTrigger) {
                        Destroy(gameObject);
                    }
                };
            }
            // Fires once, the first time the player is within floatValue. For example, with
            // floatValue 3, a distance of 3.0 fires but 3.01 does not. After that the triggered
            // flag blocks it for good.
            if (AnyPhaseEvent(TEntityPhase.OnUpdateDistanceFromPlayer)) {
                onUpdateDistanceFromPlayer = (distance) => {
                    if (entityPhaseEvents == null)
                        return;
                    var evInfo = entityPhaseEvents.Find(item => item.entityPhase == TEntityPhase.OnUpdateDistanceFromPlayer);
                    if (evInfo == null)
                        return;
                    if (distance > evInfo.floatValue)
                        return;
                    // The flag is checked after the distance test and set before the actions run,
                    // so an action that calls back into this phase cannot run it a second time.
                    if (triggered)
                        return;
                    triggered = true;
                    ExecuteBlockRootEvents(evInfo.blockRootEvents);
                };
            }
            if (AnyPhaseEvent(TEntityPhase.OnCallbackFromLua)) {
                onCallbackFromLua = () => {
                    if (entityPhaseEvents == null)
                        return;
                    var evInfo = entityPhaseEvents.Find(item => item.entityPhase == TEntityPhase.OnCallbackFromLua);
                    if (evInfo == null)
                        return;
                    ExecuteBlockRootEvents(evInfo.blockRootEvents);
                };
            }
            if (AnyPhaseEvent(TEntityPhase.OnAnimationClipEvent)) {
                onAnimationClipEvent = () => {
                    if (entityPhaseEvents == null)
                        return;
                    var evInfo = entityPhaseEvents.Find(item => item.entityPhase == TEntityPhase.OnAnimationClipEvent);
                    if (evInfo == null)
                        return;
                    ExecuteBlockRootEvents(evInfo.blockRootEvents);
                };
            }
        }
        /// <summary>
        /// Returns true when any entry has the given phase. It throws if the list is null.
        /// </summary>
        public bool AnyPhaseEvent(TEntityPhase entityPhase)
        {
            return entityPhaseEvents.Any(item => item.entityPhase == entityPhase);
        }
        /// <summary>
        /// Runs the actions of the first entry for the phase. It returns false when the list is
        /// null or no entry matches, so callers can tell whether anything ran.
        /// </summary>
        public bool TryExecutePhaseEvent(TEntityPhase entityPhase)
        {
            if (entityPhaseEvents == null)
                return false;
            var evInfo = entityPhaseEvents.Find(item => item.entityPhase == entityPhase);
            if (evInfo == null)
                return false;
            ExecuteBlockRootEvents(evInfo.blockRootEvents);
            return true;
        }
        /// <summary>
        /// Runs each action in list order and skips null entries. Later actions see the effects of
        /// earlier ones. Types without a branch here do nothing.
        /// </summary>
        public void ExecuteBlockRootEvents(List<TActionEvent> blockRootEvents)
        {
            for (int j = 0; j < blockRootEvents.Count; j++)
            {
                var blockRootEvent = blockRootEvents[j];
                if (blockRootEvent == null)
                    continue;
                if (blockRootEvent.blockRootEventType == BlockEventType.ChangeBlockWrapMode)
                {
                    // Mode changes apply only when this entity has a block root; otherwise they
                    // are silently skipped.
                    if (blockRoot)
                        blockRoot.blockWrapMode = blockRootEvent.blockWrapMode;
                }
                else if (blockRootEvent.blockRootEventType == BlockEventType.ChangeBlockGenerateMode)
                {
                    if (blockRoot)
                        blockRoot.blockGenerateMode = blockRootEvent.blockGenerateMode;
                }
                else if (blockRootEvent.blockRootEventType == BlockEventType.SendLuaEvent)
                {
                    // This overload passes this entity along with the event, which
                    // TEventTriggerEntity does not do.
                    TBlockUtility.SendLuaEvent(blockRootEvent.luaEventType, blockRootEvent.luaEventParam, this, "TINYGAME_CS_CALL_LUA");
                }
                else if (blockRootEvent.blockRootEventType == BlockEventType.Camera)
                {
                    TinyGameManager.instance.cameraFollow = blockRootEvent.cameraFollow;
                }
                else if (blockRootEvent.blockRootEventType == BlockEventType.ChangeGameState)
                {
                    TinyGameManager.instance.SetState((GameState)blockRootEvent.intValue);
                }
                else if (blockRootEvent.blockRootEventType == BlockEventType.AddPlayerAction)
                {
                    // Every player action, including animation, camera and destroy, needs both the
                    // manager and the player to exist. Without them the whole action is skipped.
                    if (TinyGameManager.instance && TinyGameManager.instance.player)
                    {
                        if (blockRootEvent.playerActionType == TPlayerActionType.GetHurt)
                        {
                            TinyGameUtility.Log("受伤: "+ blockRootEvent.floatValue);
                            var param = new EntityEventParams() { stringValue = gameObject.name, intValue = blockRootEvent.intValue, floatValue = blockRootEvent.floatValue, entity = this };
                            TinyGameManager.instance.player.DispatchEntityEvent((int)TEntityPhase.OnAnyBlockGetHurt, param.ToLuaTable());
                        }
                        else if (blockRootEvent.playerActionType == TPlayerActionType.GetBonus)
                        {
                            var param = new EntityEventParams() { stringValue = gameObject.name, intValue = blockRootEvent.intValue, floatValue = blockRootEvent.floatValue, entity = this };
                            TinyGameManager.instance.player.DispatchEntityEvent((int)TEntityPhase.OnAnyBlockGetBonus, param.ToLuaTable());
                        }
                        else if (blockRootEvent.playerActionType == TPlayerActionType.GetHostage)
                        {
                            var param = new EntityEventParams() { stringValue = gameObject.name, intValue = blockRootEvent.intValue, floatValue = blockRootEvent.floatValue, entity = this };
                            TinyGameManager.instance.player.DispatchEntityEvent((int)TEntityPhase.OnAnyBlockGetHostage, param.ToLuaTable());
                        }
                        else if (blockRootEvent.playerActionType == TPlayerActionType.PlayAnimeInt)
                        {
                            // When randomIdleAnimaNormalizedTime is set, playback starts at a
                            // random point in 0..1 of the clip; otherwise it starts at 0. Layer -1
                            // is passed to Animator_Play.
                            if (!randomIdleAnimaNormalizedTime)
                                Animator_Play(blockRootEvent.intValue, -1, 0);
                            else
                                Animator_Play(blockRootEvent.intValue, -1, UnityEngine.Random.value);
                        }
                        else if (blockRootEvent.playerActionType == TPlayerActionType.PlayAnimeString)
                        {
                            if (!randomIdleAnimaNormalizedTime)
                                Animator_Play(blockRootEvent.stringValue, -1, 0);
                            else
                                Animator_Play(blockRootEvent.stringValue, -1, UnityEngine.Random.value);
                        }
                        else if (blockRootEvent.playerActionType == TPlayerActionType.PlayerSimulation)
                        {
                            TinyGameManager.instance.player.simulatedX = blockRootEvent.boolValue;
                        }
                        else if(blockRootEvent.playerActionType == TPlayerActionType.CameraFollow)
                        {
                            // intValue 0 makes the camera follow this object and 1 makes it follow
                            // the manager's camera spot. Any other value does nothing.
                            if(blockRootEvent.intValue == 0)
                                VirtualCameraSwitcher.SetFollow(transform);
                            else if(blockRootEvent.intValue == 1)
                                VirtualCameraSwitcher.SetFollow(TinyGameManager.instance.cameraSpot);
                        }
                        else if(blockRootEvent.playerActionType == TPlayerActionType.CameraSwitchInt)
                        {
                            TinyGameManager.instance.SwitchCamera(blockRootEvent.intValue);
                        }
                        else if(blockRootEvent.playerActionType == TPlayerActionType.CameraSwitchString)
                        {
                            TinyGameManager.instance.SwitchCamera(blockRootEvent.stringValue);
                        }
                        else if(blockRootEvent.playerActionType == TPlayerActionType.PlayerControllable)
                        {
                            TinyGameManager.playerControllable = blockRootEvent.boolValue;
                        }
                        else if(blockRootEvent.playerActionType == TPlayerActionType.SetAnimatorTrigger)
                        {
                            Animator_SetTrigger(blockRootEvent.stringValue);
                        }
                        else if(blockRootEvent.playerActionType == TPlayerActionType.SetAnimatorInteger)
                        {
                            Animator_SetInt(blockRootEvent.stringValue, blockRootEvent.intValue);
                        }
                        else if(blockRootEvent.playerActionType == TPlayerActionType.PlayerEffect)
                        {
                            // For this event, floatValue carries the duration rather than the
                            // action's own floatValue.
                            var param = new EntityEventParams() { stringValue = blockRootEvent.stringValue, floatValue = blockRootEvent.duration, entity = this };
                            TinyGameManager.instance.player.DispatchEntityEvent((int)TEntityPhase.OnPlayEntityEvent, param.ToLuaTable());
                        }
                        else if (blockRootEvent.playerActionType == TPlayerActionType.Dash)
                        {
                            var player = TinyGameManager.instance.player;
                            // The order matters here. The vertical tween is cleared and the jump
                            // velocity is removed so neither one fights the dash.
                            player.ClearTweenerPosY();
                            // The dash pushes along the object's local right axis, scaled by
                            // forceFactor, over duration with damp.
                            player.ExtraVelocityMapAdd(TEntityDefine.KD_DASH_TRIGGER, transform.right * blockRootEvent.forceFactor, blockRootEvent.duration, blockRootEvent.damp, true);
                            // A second entry of -gravitySign * gravity cancels gravity for the
                            // same duration and damp, so the dash stays level.
                            player.ExtraVelocityMapAdd(TEntityDefine.KD_ANTIGRAVITY, -player.GetGravitySign()*player.gravity, blockRootEvent.duration, blockRootEvent.damp, true);
                            player.ExtendVelocityMapRemove(TEntityDefine.KD_JUMP);
                            // Recomputes the velocity at once with a zero step, so the new entries
                            // take effect this frame.
                            player.UpdateVelocity(0.0f);
                        }
                        else if (blockRootEvent.playerActionType == TPlayerActionType.Invoke)
                        {
                            // Invokes only when persistent listeners exist; listeners added at
                            // runtime alone do not trigger it. Exceptions are logged so the
                            // remaining actions still run.
                            if(blockRootEvent.onInvoke != null && blockRootEvent.onInvoke.GetPersistentEventCount() > 0) {
                                try {
                                    blockRootEvent.onInvoke.Invoke();
                                } catch (Exception e) {
                                    TinyGameUtility.Log(e.ToString());
                                }
                            }
                        }
                        else if (blockRootEvent.playerActionType == TPlayerActionType.SetTriggerMovePattern)
                        {
                            Move_SetMovePattern((TriggerMovePattern)blockRootEvent.intValue);
                        }
                        else if (blockRootEvent.playerActionType == TPlayerActionType.Destroy)
                        {
                            // A floatValue of 0 or less falls back to two frames' worth of delta
                            // time, so the object is not destroyed in the same call.
                            Destroy(gameObject, blockRootEvent.floatValue <= 0 ? Time.deltaTime * 2 : blockRootEvent.floatValue);
                        }
                        else
                        {
                            // Any other action type is queued on the player for duration, and the
                            // source event is kept on the map item for later use.
                            var mapItem = TinyGameManager.instance.player.ExtraActionMapAdd(blockRootEvent.playerActionType, blockRootEvent.duration);
                            mapItem.tActionEvent = blockRootEvent;
                        }
                    }
                }
            }
        }
    }
}
