/*
 * An effect that, once its object has loaded, schedules one next-frame callback through
 * FightFrameUtil to run the assigned loadFunLua action. Reset cancels that callback if it has not
 * run yet and drops the action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SelneRo.Fight.Util;

namespace SelneRo.Fight
{
    public class AloneEffect : EffectQuality
    {
        public bool inPool;
        public float disposeTime;
        public Action loadFunLua;
        private int frameNum;
        public int id;
        public AloneEffect()
        {
        }

        protected override void OnLoadDone(GameObject obj)
        {
            base.OnLoadDone(obj);
            frameNum = FightFrameUtil.instance.NextFrameCall(LuaCall);
        }

        void LuaCall(float a, float b)
        {
            // Zeroing the handle first means a later Reset will not try to remove a callback that
            // already ran.
            frameNum = 0;
            if (loadFunLua != null)
            {
                loadFunLua();
            }
        }

        public Transform transfrom { get { return mtransfrom; } }

        public override void Reset()
        {
            base.Reset();
            if (frameNum != 0)
                FightFrameUtil.instance.Remove(frameNum);
            loadFunLua = null;
        }
       
    }
}
