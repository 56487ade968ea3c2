/*
 * A buff effect that is always taken from the GopManager.Effect pool; Live refreshes its quality
 * and shows it, and Dead parks it under the shared buffDead parent and hides it.
 */
using UnityEngine;

namespace SelneRo.Fight
{
    public class BaseBuff : EffectQuality
    {

        public BaseBuff() { }

        protected override string GetPoolName(int bType)
        {
            return GopManager.Effect;
        }
        public void InitByLua(int belType)
        {
            belongType = belType;
        }

        public override void Live(bool lanuchUpdate = true)
        {
            FreshQuality();
            gameObject.SetActive(true);
        }

        public override void Dead()
        {
            // With no transform there is nothing to reparent or hide.
            if (mtransfrom == null) { return; }
            mtransfrom.SetParentOEx(Mapfting.MapFtingPro.instance.buffDead);
            gameObject.SetActive(false);

        }

        public Transform transfrom { get { return mtransfrom; } }
    }
}
