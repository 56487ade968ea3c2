/*
 * Turns a trigger object into a one-shot pickup. When a valid collider tagged "Player" enters, it
 * calls the static onBonus callback with this object's name. It then sends an EVENT_COLLIDE event
 * carrying key and value to the game manager's player and destroys itself.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace TinyGame
{
    public class TBonusEntity : TTriggerEntity
    {
        /// <summary>
        /// Static, so one callback slot is shared by every bonus. A handler that throws is logged,
        /// and the collide event and the destroy still happen.
        /// </summary>
        public static Action<string> onBonus;

        protected override void Awake()
        {
            base.Awake();
            onTriggerEnter2D = (collider) =>
            {
                if (!IsColliderVaild(collider))
                {
                    return;
                }
                if (collider.gameObject.tag == "Player")
                {
                    if (onBonus != null)
                    {
                        try
                        {
                            onBonus(gameObject.name);
                        }
                        catch (Exception e)
                        {
                            Debug.LogError(e);
                        }
                    }
                    // key goes into stringValue and value into floatValue, so a Lua listener reads
                    // them as "stringValue" and "floatValue".
                    var args = new EntityEventParams() { stringValue = key, floatValue = value, entity = this };
                    TinyGameManager.instance.player.DispatchEntityEvent(TEntityPhase.EVENT_COLLIDE, args.ToLuaTable());
                    // Runs after both notifications, so listeners receive this entity before it is
                    // removed.
                    Destroy(gameObject);
                }
            };
        }
        public string key = string.Empty;
        public float value = 1f;
    }
}
