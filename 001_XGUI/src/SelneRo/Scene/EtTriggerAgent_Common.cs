/*
 * Hands trigger handling to another object. Each SetTriigerLocal builds a TriggerLocal from the
 * callbacks, _Trappos, triggerDis and the time argument, then registers it with SceneEtPlotAgent,
 * while UpdateEx does nothing. Resetx returns the fields to fixed values.
 */
using UnityEngine;

namespace SelneRo.Scene
{
    /// <summary>
    /// 场景触发器公用部分
    /// </summary>
    public partial class EtTriggerAgent
    {

        public ActionX<Collider> GetTriggerEnter = null;

        /// <summary>
        /// 组
        /// </summary>
        public string combineID = "";
        public int entityType = 0;

        /// <summary>
        /// 出现以里面剔除
        /// </summary>
        public bool live = false;

        /// <summary>
        /// 是否可见
        /// </summary>
        public bool visible = false;

        /// <summary>
        /// 在碰撞中
        /// </summary>
        public bool inScnece = false;

        /// <summary>
        /// 触发
        /// </summary>
        public bool trigger = false;

        /// <summary>
        /// 激活距离
        /// </summary>
        public float triggerDis = 200;

        public string stateName = "";

        public void UpdateEx()
        {
        }

        public void SetTriigerLocal(ActionX action, float time = 1f)
        {
            TriggerLocal phat = new TriggerLocal();
            // The single-callback form passes 1 as the last Init argument, where the two-callback
            // form passes the exit callback. triggerDis is read at call time, so set it before
            // calling.
            phat.Init(action, _Trappos, triggerDis, time, 1);

            // Each call builds a new TriggerLocal and registers it.
            SceneEtPlotAgent.AddTriigerLocalClient(phat);
        }

        public void SetTriigerLocal(ActionX action, ActionX ationX,  float time = 1f)
        {
            TriggerLocal phat = new TriggerLocal();
            // Here the exit callback is passed as the second Init argument, and the time argument
            // follows the distance.
            phat.Init(action, ationX, _Trappos, triggerDis, time);

            SceneEtPlotAgent.AddTriigerLocalClient(phat);
        }

        public void Resetx()
        {
            entityType = 0;

            combineID = "";

            live = false;
            visible = false;
            // Resetx sets the distance to 100, not the initial 200, so an agent registered after a
            // reset uses 100 unless triggerDis is set again.
            triggerDis = 100f;

            inScnece = false;
            trigger = false;

            GetTriggerEnter = null;
        }

        public void Clean()
        {
           
        }

    }
}
