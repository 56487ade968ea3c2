/*
 * A trap that hurts the player once on contact and plays a warning animation when the player comes
 * near. Start registers two callbacks on the base entity: the trigger handler that sends an OnHit
 * event to the player, and a per-fixed-step idle animation. Awake registers the distance callback.
 * Both the hit and the warning animation fire at most once, because they rely on the triggered and
 * triggeredAnime flags that TTriggerEntity.Awake resets.
 */
using UnityEngine;

namespace TinyGame
{
    public class TTrapEntity : TTriggerEntity
    {
        [Rename("触发距离")]
        public float triggerDistance = 1.5f;
        public string key = string.Empty;
        public float value = 0.25f;


        protected override void Start()
        {
            base.Start();
            // The damage log runs for any collider that enters; the filtering happens after it.
            onTriggerEnter2D = (_) =>
           {
               TinyGameUtility.Log("受伤: " + value.ToString());
               // Each guard below returns quietly, so a trap touched before the manager or player
               // exists does nothing and stays untriggered.
               if (_.gameObject.tag != "Player")
               {
                   return;
               }
               if (TinyGameManager.instance == null)
               {
                   return;
               }
               if (TinyGameManager.instance.player == null)
               {
                   return;
               }

               if (TinyGameManager.instance.player.onEntityEvent == null)
               {
                   return;
               }

               // TryTrigger flips triggered, so only the first qualifying contact deals damage and
               // later contacts are ignored.
               if (TryTrigger())
               {
                   string _key = key;
                   if (string.IsNullOrEmpty(_key))
                   {
                       // An empty key falls back to the object's name, so the event always carries
                       // a non-empty identifier.
                       _key = gameObject.name;
                   }

                   Debug.Log($"[TinyGame][TAttackableEntity.onTriggerEnter2D] key:{_key} value:{this.value}");
                   try
                   {
                       if (TinyGameManager.instance.player.onEntityEvent != null)
                       {
                           // The hit is sent as a Lua table carrying the key, the damage value and
                           // this entity; exceptions from the handler are logged instead of
                           // propagating into the physics callback.
                           TinyGameManager.instance.player.DispatchEntityEvent((int)EntityEventEnum.OnHit, new EntityEventParams()
                           {
                               stringValue = _key,
                               floatValue = this.value,
                               entity = this,
                           }.ToLuaTable());
                       }
                   }
                   catch (System.Exception _error)
                   {
                       Debug.LogError(_error.ToString());
                   }


               }
           };

            onFixedUpdateBegin = () =>
            {
                // Without random timing every trap plays the idle clip from the start; otherwise a
                // random normalized time from 0 to 1 desynchronises neighbouring traps.
                if (!randomIdleAnimaNormalizedTime)
                {
                    Animator_Play("Idle_hold_0");
                    return;
                }

                Animator_Play("Idle_hold_0", normalizedTime: UnityEngine.Random.Range(0f, 1f));
            };
        }

        protected override void Awake()
        {
            base.Awake();
            // base.Awake runs first so the trigger flags are reset before distance updates can
            // arrive.
            onUpdateDistanceFromPlayer = OnUpdateDistanceFromBlockRootOrigin;
        }

        public void OnUpdateDistanceFromBlockRootOrigin(float distance)
        {
            // Plays once: with the default 1.5, a distance of 1.2 starts Idle_hold_1 and sets
            // triggeredAnime, so a later 0.8 changes nothing.
            if (ready && !triggeredAnime && distance <= triggerDistance)
            {
                triggeredAnime = true;
                Animator_Play("Idle_hold_1");
            }
        }
    }
}
