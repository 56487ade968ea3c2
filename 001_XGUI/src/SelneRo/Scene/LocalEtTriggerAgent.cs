/*
 * Routes trigger-collider entries by tag. Skip gates go to the inherited GetTriggerEnter handler,
 * and play-effect scene triggers report their type and asset name through triggerEnter.
 */
using UnityEngine;
using SelneRo.Fight;

namespace SelneRo.Scene
{
    public class LocalEtTriggerAgent : EtTriggerAgent
    {
        public ActionX<int, string> triggerEnter;
        public ActionX<int, string> triggerExit;


        public void OnTriggerEnter(Collider other)
        {
            // A skip gate is handled only by GetTriggerEnter and returns before the scene-trigger
            // check.
            if (other.tag == "SkipGate")
            {
                if (GetTriggerEnter != null)
                    GetTriggerEnter(other);
                return;
            }

            if (other.tag == "SceneTrigger" && triggerEnter != null)
            {
                Trigger tr = other.gameObject.GetComponent<Trigger>();
                if (tr.curTriggerType == Trigger.TriggerType.PlayEffect)
                {
                    var trigger = tr as PlayEffectTrigger;
                    triggerEnter(((int) tr.curTriggerType), trigger.assetName);
                }
            }
        }

        public void OnTriggerExit(Collider other)
        {
        }

        public override void Resetx()
        {
            base.Resetx();
            // Callbacks are dropped after the base reset so that a reused agent fires none of the
            // old ones.
            triggerEnter = null;
            triggerExit = null;
        }
    }
}
