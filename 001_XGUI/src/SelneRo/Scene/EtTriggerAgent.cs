/*
 * Fires enter and exit callbacks when the focus target comes within triggerDis of this object.
 * UpdateEx runs the distance test and remembers whether the target is inside, so each crossing
 * fires once. SetTriigerLocal arms the agent with callbacks, and Resetx disarms it and clears
 * them.
 */
using UnityEngine;
using SelneRo.Fight;

namespace SelneRo.Scene
{
    public class EtTriggerAgent : MonoBehaviour
    {
        public int entityType = (int) TriggerType.TriggerTypeDefult;

        //触发距离
        public float triggerDis = 1f;

        public string stateName = "stand";

        public ActionX<Collider> GetTriggerEnter;
        private Transform mtransform;
        public string combineID;

        //自身活跃状态
        public bool live;

        // 可见性
        public bool visible;

        //是否在视野内
        public bool inScnece;

        //是否进行触发
        public bool trigger;
        private ActionX OnLuaTrigger;
        private ActionX OnLuaTriggerExit;

        //是否已经触发，注意离开调用回调
        private bool beenTrigger;


        private void Awake()
        {
            // The transform is cached once so UpdateEx does not look it up on each check.
            mtransform = this.gameObject.GetComponent<Transform>();
        }

        public virtual void UpdateEx()
        {
            // Checking on even frames only halves the work, but an entry or exit can be noticed a
            // frame late.
            if (Time.frameCount % 2 != 0)
            {
                return;
            }

            // Only armed, visible agents are tested, and only while a focus target exists.
            if (!trigger || ETBoundAgent.focusTarget == null || !visible)
            {
                return;
            }

            // Enter fires on the first check inside the radius; exit fires on the first check
            // outside after an enter. A target at exactly triggerDis counts as outside.
            if (Vector3.Distance(ETBoundAgent.focusTarget.position, mtransform.position) < triggerDis)
            {
                if (!beenTrigger)
                {
                    beenTrigger = true;
                    if (OnLuaTrigger != null)
                    {
                        OnLuaTrigger();
                    }
                }
            }
            else
            {
                if (beenTrigger)
                {
                    beenTrigger = false;
                    if (OnLuaTriggerExit != null)
                    {
                        OnLuaTriggerExit();
                    }
                }
            }
        }


        /// <summary>
        /// 配置本地主角触发
        /// </summary>
        /// <param name="onTrigger">触发回调</param>
        public void SetTriigerLocal(ActionX onTrigger, float dis = 1.0f)
        {
            // This overload leaves any earlier exit callback in place.
            trigger = true;

            OnLuaTrigger = onTrigger;
            triggerDis = dis;
        }

        public void SetTriigerLocal(ActionX onTrigger, ActionX onTriggerExit, float dis = 1.0f)
        {
            SetTriigerLocal(onTrigger, dis);
            OnLuaTriggerExit = onTriggerExit;
        }

        public void Clean()
        {
            Resetx();
        }

        public virtual void Resetx()
        {
            trigger = false;
            // Clearing beenTrigger means that after re-arming, the next crossing starts with an
            // enter rather than an exit.
            beenTrigger = false;
            OnLuaTrigger = null;
            GetTriggerEnter = null;
            OnLuaTriggerExit = null;
        }
    }
}
