/*
 * A velocity component that lasts for a duration and can decay through a damping factor. Update
 * shrinks forceDamped each frame, and the velocity getter uses damp to choose which value to
 * return.
 */
using UnityEngine;

namespace TinyGame{
    /// <summary>
    /// 外部速度状态类，是一种受时间阻滞影响的数据类，一般用于控制参与角色move方法中的速度分量。
    /// </summary>
    public class ExtraVelocity : ExtraControl{
		public Vector2 force;
		public Vector2 forceDamped;
		private float damp;
		
		/// <summary>
		/// 获取当前帧速度，在state无效时得到为Vector2.zero值。
		/// </summary>
		public Vector2 velocity{
			get{
				if(!IsValid()){
					return Vector2.zero;
				}
				// A damp at or below -1 scales the original force by counterNormalize and ignores
				// forceDamped, while a damp of 0 keeps the force constant.
				if(damp <= -1f){
					return force * counterNormalize;
				}else if(damp == 0f){
					return force;
				}
				return forceDamped;
			}
		}

        /// <summary>
        /// 创建状态对象并初始化速度等数据。
        /// </summary>
        /// <param name="force">初始速度向量或自定义向量。</param>
        /// <param name="duration">持续时间。</param>
        /// <param name="damp">速度阻尼系数，-1：极慢归零，0：恒速不变，(0,1]:速度衰减数值越大速度减小越快。</param>
        public ExtraVelocity( Vector2 force, float duration, float damp ):base(duration){
			Init(force, duration, damp);
		}

        /// <summary>
        /// 初始化状态对象速度等数据。
        /// </summary>
        /// <param name="force">初始力量，作为速度的来源。</param>
        /// <param name="duration">力的持续时间。</param>
        /// <param name="damp">力的阻尼系数(-1,inf)。受本身速度影响。</param>
        public void Init( Vector2 force, float duration, float damp){
            Init(duration);
            this.force = force;
            this.damp = damp;
			forceDamped = force;
		}

		public override void Reset(){
			base.Reset();
			// Restarting brings the decayed value back to the initial force.
			forceDamped = force;
		}

		public override void Update(float deltaTime){
			base.Update(deltaTime);
			// The decay is proportional to the current value: force (10,0), damp 0.5 and deltaTime
			// 0.1 give (9.5,0).
			forceDamped -= (forceDamped * damp * deltaTime);
		}

	}
}
