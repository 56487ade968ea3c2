using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using TinyGame;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;
using UnityEngine.Events;

namespace TinyGame
{
    /// <summary>
    /// 触发器
    /// </summary>
    public class TEventTriggerEntity : TTriggerEntity
    {
        /// <summary>
        /// 触发后销毁
        /// </summary>
        [Rename("触发后销毁")]
        public bool destroyAfterTrigger = true;
        
        /// <summary>
        /// Unlike the common trigger, this type has a single action list that runs only on player
        /// trigger enter.
        /// </summary>
        [HideInInspector][SerializeField]
        public List<TActionEvent> blockRootEvents = new List<TActionEvent>();

        protected override void Awake()
        {
            base.Awake();
            onTriggerEnter2D = (collider) => {
                if (collider.gameObject.tag != "Player")
                    return;
                // TryTrigger decides whether this enter counts. The actions and the destroy run
                // only when it returns true.
                if (TryTrigger()) {
                    DOTrigger(collider);
                }
            };
        }
        /// <summary>
        /// 执行Trigger
        /// </summary>
        public void DOTrigger(Collider2D collider)
        {
            // Handles only block modes, Lua events and queued player actions. Every other event
            // type is ignored here.
            for (int j = 0; j < blockRootEvents.Count; j++)
            {
                var blockRootEvent = blockRootEvents[j];
                if (blockRootEvent == null)
                    continue;
                if (blockRootEvent.blockRootEventType == BlockEventType.ChangeBlockWrapMode)
                {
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
                    // This overload does not pass the entity, so the Lua side gets no source
                    // object.
                    TBlockUtility.SendLuaEvent(blockRootEvent.luaEventType, blockRootEvent.luaEventParam, "TINYGAME_CS_CALL_LUA");
                }
                else if (blockRootEvent.blockRootEventType == BlockEventType.AddPlayerAction)
                {
                    if (TinyGameManager.instance && TinyGameManager.instance.player)
                    {
                        // Every player action is queued on the player with its duration, whatever
                        // its type.
                        var mapItem = TinyGameManager.instance.player.ExtraActionMapAdd(blockRootEvent.playerActionType, blockRootEvent.duration);
                        mapItem.tActionEvent = blockRootEvent;
                    }
                }
            }
            // Destruction comes after all actions so the whole list runs. Unity defers Destroy to
            // the end of the frame.
            if (destroyAfterTrigger)
            {
                Destroy(gameObject);
            }
        }
    }
}
