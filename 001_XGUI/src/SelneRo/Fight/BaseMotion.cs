/*
 * Base for per-frame motions on one Transform: a subclass overrides Update and gates it on
 * mEnable, which Stop clears.
 */
using UnityEngine;

namespace SelneRo.Fight
{
    public class BaseMotion
    {
        protected Transform mTransform;
        protected GameObject gameObject;
        public bool mEnable;

        public BaseMotion(Transform trans)
        {
            this.mTransform = trans;
            this.gameObject = trans.gameObject;
        }

        public virtual void Update(float deltaTime, float time)
        {
        }
        /// <summary>
        /// 停止动画
        /// </summary>
        public virtual void Stop()
        {
            this.mEnable = false;
        }
        /// <summary>
        /// 清理数据
        /// </summary>
        public virtual void Clean()
        {
            // Stop runs first so mEnable is false before the transform is dropped, and
            // BeatBackMotion's Update, which checks mEnable, makes no further moves.
            this.Stop();
            this.mTransform = null;
            this.gameObject = null;
        }
    }

}
