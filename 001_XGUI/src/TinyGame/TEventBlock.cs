/*
 * Platform block that, once triggered, applies a list of actions set in the inspector, in order.
 * The actions can change the block root's wrap or generation mode, send Lua events, change camera
 * follow or game state, or send the player hurt, bonus, hostage or effect events and other timed
 * actions. Awake ties the trigger to the block's init or pass-Heap callback, chosen by
 * TriggerType. ready and triggered make it fire at most once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace TinyGame
{
    public class TEventBlock : TPlatformBlock
    {
        [HideInInspector]
        public TriggerType TriggerType;
        [HideInInspector]
        [SerializeField]
        public List<TActionEvent> blockRootEvents = new List<TActionEvent>();
        [HideInInspector]
        public bool ready;
        [HideInInspector]
        public bool triggered;
        /// <summary>
        /// base.Awake runs first, so TPlatformBlock's Tail callback is already set. OnTrigger then
        /// replaces, rather than adds to, onInit or onPassHeap. Any other TriggerType binds nothing
        /// here.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            switch (TriggerType)
            {
                case TriggerType.OnInit:
                    {
                        onInit = () => { OnTrigger(); };
                    }
                    break;
                case TriggerType.OnPassHeap:
                    {
                        onPassHeap = () => { OnTrigger(); };
                    }
                    break;
                default:
                    break;
            }
            ready = true;
            triggered = false;
        }

        /// <summary>
        /// Returns true only on the call that runs the actions; later calls return false. Null
        /// entries are skipped. Wrap or generation mode changes take effect at the root's next
        /// GetNextBlockPrefab call.
        /// </summary>
        public bool OnTrigger()
        {
            if (ready && !triggered)
            {
                triggered = true;
                for (int i = 0; i < blockRootEvents.Count; i++)
                {
                    var action = blockRootEvents[i];
                    if (action == null) continue;
                    if (action.blockRootEventType == BlockEventType.BlockWrapMode)
                    {
                        if (blockRoot)
                        {
                            blockRoot.blockWrapMode = action.blockWrapMode;
                        }
                    }
                    else if (action.blockRootEventType == BlockEventType.ChangeBlockGenerateMode)
                    {
                        blockRoot.blockGenerateMode = action.blockGenerateMode;
                    }
                    else if (action.blockRootEventType == BlockEventType.SendLuaEvent)
                    {
                        TBlockUtility.SendLuaEvent(action.luaEventType, action.luaEventParam);
                    }
                    else if (action.blockRootEventType == BlockEventType.Camera)
                    {
                        TinyGameManager.instance.cameraFollow = action.cameraFollow;
                    }
                    else if (action.blockRootEventType == BlockEventType.ChangeGameState)
                    {
                        // intValue is cast straight to GameState, so it must hold that enum's
                        // numeric value.
                        TinyGameManager.instance.SetState((GameState)action.intValue);
                    }
                    else if (action.blockRootEventType == BlockEventType.AddPlayerAction)
                    {
                        // Every player action kind, the camera ones included, is skipped when the
                        // manager or its player is missing.
                        if (TinyGameManager.instance && TinyGameManager.instance.player)
                        {
                            if (action.playerActionType == TPlayerActionType.GetHurt)
                            {
                                TinyGameUtility.Log("受伤: " + action.floatValue.ToString());
                                // The hurt amount travels as floatValue, while bonus and hostage
                                // counts use intValue. Each event carries this block's GameObject
                                // name.
                                TinyGameManager.instance.player.DispatchEntityEvent(EntityEvent.OnHurt, new EntityEventParams()
                                {
                                    stringValue = gameObject.name,
                                    floatValue = action.floatValue,
                                    block = this,
                                }.ToLuaTable());
                            }
                            else if (action.playerActionType == TPlayerActionType.GetBonus)
                            {
                                TinyGameManager.instance.player.DispatchEntityEvent(EntityEvent.OnGetBonus, new EntityEventParams()
                                {
                                    stringValue = gameObject.name,
                                    intValue = action.intValue,
                                    block = this,
                                }.ToLuaTable());
                            }
                            else if (action.playerActionType == TPlayerActionType.GetHostage)
                            {
                                TinyGameManager.instance.player.DispatchEntityEvent(EntityEvent.OnPlayerGetHostage, new EntityEventParams()
                                {
                                    stringValue = gameObject.name,
                                    intValue = action.intValue,
                                    block = this,
                                }.ToLuaTable());
                            }
                            else if (action.playerActionType == TPlayerActionType.PlayerSimulation)
                            {
                                TinyGameManager.instance.player.simulatedX = action.boolValue;
                            }
                            else if (action.playerActionType == TPlayerActionType.CameraFollow)
                            {
                                // intValue 0 makes the camera follow this block, 1 follows the
                                // manager's cameraSpot, and any other value does nothing.
                                if (action.intValue == 0)
                                {
                                    VirtualCameraSwitcher.SetFollow(transform);
                                }
                                else if (action.intValue == 1)
                                {
                                    VirtualCameraSwitcher.SetFollow(TinyGameManager.instance.cameraSpot);
                                }
                            }
                            else if (action.playerActionType == TPlayerActionType.CameraSwitchInt)
                            {
                                TinyGameManager.instance.SwitchCamera(action.intValue);
                            }
                            else if (action.playerActionType == TPlayerActionType.CameraSwitchString)
                            {
                                TinyGameManager.instance.SwitchCamera(action.stringValue);
                            }
                            else if (action.playerActionType == TPlayerActionType.PlayerControllable)
                            {
                                TinyGameManager.playerControllable = action.boolValue;
                            }
                            else if (action.playerActionType == TPlayerActionType.PlayerEffect)
                            {
                                // The effect sends action.duration as its floatValue.
                                TinyGameManager.instance.player.DispatchEntityEvent(EntityEvent.OnPlayerEffectEvent, new EntityEventParams()
                                {
                                    stringValue = gameObject.name,
                                    floatValue = action.duration,
                                    block = this,
                                }.ToLuaTable());
                            }
                            else if (action.playerActionType == TPlayerActionType.Invoke)
                            {
                                // GetPersistentEventCount counts only listeners set in the
                                // inspector, so a UnityEvent whose listeners were all added from
                                // code is skipped. continue moves on to the next action.
                                if(action.onInvoke==null) continue;
                                if(action.onInvoke.GetPersistentEventCount()<=0) continue;
                                try
                                {
                                    action.onInvoke.Invoke();
                                }
                                catch(Exception e)
                                {
                                    // A throwing listener is logged, and the remaining actions
                                    // still run.
                                    TinyGameUtility.Log(e.ToString());
                                }
                            }
                            else
                            {
                                // Any other player action type is added to the player's extra
                                // action map with its duration, and the returned entry keeps a
                                // reference to this action.
                                var extraAction = TinyGameManager.instance.player.ExtraActionMapAdd(action.playerActionType, action.duration);
                                extraAction.tActionEvent = action;
                            }
                        }
                    }
                }
                return true;
            }
            return false;
        }
    }

}
