/*
 * A timed action event that relays its update, begin and complete steps to an IActionControl
 * target, which decides what the action does and when it ends. The constructor passes the duration
 * to the base class and then calls Init, which can also be called later to reuse the object with a
 * new type and duration.
 */
using System;
using UnityEngine;

namespace TinyGame{

    /// <summary>
    /// 角色事件，一般应用于角色动作，有播放时间限制。可以通过继承自IActionControl的对象来控制事件的更新或结束。
    /// </summary>
    public class ExtraAction : ExtraControl{

		/// <summary>
		/// 事件类型。
		/// </summary>
		public int actionType;

		/// <summary>
		/// 事件控制目标对象。
		/// </summary>
		public IActionControl target;

		public TActionEvent tActionEvent;

        /// <summary>
        /// 创建角色事件并初始化。
        /// </summary>
        /// <param name="actionType">事件类型。</param>
        /// <param name="duration">事件持续时间。</param>
        public ExtraAction(int actionType, float duration ):base(duration){
			Init(actionType, duration);
		}

        /// <summary>
        /// 创建角色事件并初始化。
        /// </summary>
        /// <param name="actionType">事件类型。</param>
        /// <param name="duration">事件持续时间。</param>
        public void Init(int actionType, float duration){
            Init(duration);
            this.actionType = actionType;
		}

        /// <summary>
        /// 事件更新。
        /// </summary>
        public override void OnUpdate(){
			if(target == null){
				return;
			}
			target.OnActionControlUpdate(this);
		}

        public override void OnBegin(){
			// Begin fires once: the flag is cleared before the target is notified, so any later
			// call returns early.
			if(!m_onBeginTrigger){
				return;
			}
			m_onBeginTrigger = false;
			if(target == null){
				return;
			}
			target.OnActionControlBegin(this);
		}

		public override void OnComplete(){
			if(!m_onCompleteTrigger){
				return;
			}
			m_onCompleteTrigger = false;
			if(onComplete != null){
				// An exception from the callback is logged rather than thrown, so the target below
				// is still notified.
				try{
					onComplete();
				}catch(Exception e){
					Debug.LogError(e.ToString());
				}
			}
			if(target == null){
				return;
			}
			target.OnActionControlComplete(this);
		}

	}

}
