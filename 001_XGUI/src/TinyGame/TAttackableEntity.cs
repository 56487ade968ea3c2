/*
 * An entity that reacts when a player's collider enters its trigger while the game is running. It
 * plays its hit animation, makes the player attack and reports an ATTACKED event that carries its
 * key and value.
 */
using UnityEngine;

namespace TinyGame{

	public class TAttackableEntity : TTriggerEntity {		
		protected override void Start () {
			base.Start();
		}

		protected override void Awake () {
			base.Awake();

			if(mainAnimator){
				// The idle animation starts at time 0, or at a random normalized time so that
				// several such entities do not animate in step.
				if(!randomIdleAnimaNormalizedTime){
					Animator_Play(TEntityDefine.ANIME_HASH_IDLE_HOLD_0,-1,0f);
				}else{
					Animator_Play(TEntityDefine.ANIME_HASH_IDLE_HOLD_0,-1,UnityEngine.Random.value);
				}
			}

			onTriggerEnter2D = HandleTriggerEnter2D;
		}

		public string key = string.Empty;

		public float value = 1f;

		private void HandleTriggerEnter2D(Collider2D collider){
			if(!IsColliderVaild(collider))
				return;

			TPlayerEntity player = collider.GetComponent<TPlayerEntity>();

			if(player == null)
				return;

			if(!TinyGameManager.instance.isRunning)
				return;

			if(TryTrigger()){
				string s = key;
				// An empty key falls back to the GameObject name.
				if(string.IsNullOrEmpty(s)){
					s = this.gameObject.name;
				}

				Animator_Play(TEntityDefine.ANIME_HASH_IDLE_HOLD_1,-1,0f);
				player.Animator_SetTrigger(TEntityDefine.ANIME_HASH_ATTACK_TRIGGER);
				
				Debug.Log(string.Format ("[TinyGame][TAttackableEntity.onTriggerEnter2D] key:{0} value:{1}", s, value));

				TinyGameManager.instance.player.DispatchEntityEvent((int)TEntityEvent.ATTACKED,
                    new EntityEventParams{stringValue = s, floatValue = value, entity = this}.ToLuaTable());
			}
		}
		
	}
	
}
