/*
 * Moves a pooled scene entity between live and dead states. Dead hides its GameObject and parents
 * it under the map's dead-entity container, and Live reactivates it under the active entity
 * container; each does this before handing over to the MPObject base.
 */
using UnityEngine;
using SelneRo.Fight;
using SelneRo.Mapfting;

namespace SelneRo.Scene
{
    /// <summary>
    /// 转化之前的一部分属性代理
    /// </summary>
    public class BaseEntity : MPObject
    {
        public void CleanSafe()
        {
        }

        protected override void Update(float deltaTime, float time)
        {
        }

        public override void Dead()
        {
            gameObject.SetActive(false);
            mtransfrom.SetParentOEx(MapFtingPro.instance.entityDead);
            base.Dead();
        }

        public override void Live(bool lanuchUpdate = true)
        {
            gameObject.SetActive(true);
            mtransfrom.SetParentOEx(MapFtingPro.instance.entityParent);
            base.Live(lanuchUpdate);
        }

        /// <summary>
        /// 针对所有需要类型处理
        /// </summary>
        public virtual void LuaReset()
        {
        }

        public virtual void CSClean()
        {
        }

        /// <summary>
        /// CleanSafe runs only after the base disposal has finished, and its body here is empty.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            CleanSafe();
        }
    }
}
