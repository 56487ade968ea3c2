/*
 * Tracks whether one entity's transform is inside the main camera view and within a radius of a
 * shared focus target, and reports each change through LuaScreenChange. The static fields are
 * shared by every instance, so once istriggered or pauseBound is set, Update stops on every agent
 * whose fierce flag is false.
 */
using UnityEngine;
namespace SelneRo.Scene
{
    public class ETBoundAgent
    {
        public static Transform focusTarget;
        public static bool istriggered = false;
        public static float distance = 20;
        public static bool pauseBound = false;
        public ActionX<bool> LuaScreenChange;

        public static void SetFouceTarget(Transform trans)
        {
            focusTarget = trans;
        }
        public float callTime = 1f;
        public float offDistance;
        public int entityType = (int)EntityTypeEnum.None;
        public bool b_cameraView = true;
        public bool m_inScreen;
        private Transform mtransform;
        public ETBoundAgent(Transform trans, int eType)
        {
            mtransform = trans;
            entityType = eType;
        }
        public bool fierce;

        private bool blimit;
        public void SetLimit(bool bol)
        {
            blimit = bol;
            // Clearing m_inScreen here sends no callback, so after the limit is lifted the next
            // entry into range is reported again.
            if (bol)
                m_inScreen = false;
        }
        public void Update()
        {
            if (!fierce)
            {
                // Fierce agents ignore the shared istriggered and pauseBound gates and keep
                // checking.
                if (istriggered || pauseBound)
                {
                    return;
                }
            }

            if (blimit || entityType == (int)EntityTypeEnum.MainPlayer || mtransform == null || focusTarget == null || LuaScreenChange == null)
                return;
            var camerb = false;
            if (b_cameraView)//打开的摄像机显示检查
                camerb = SceneUtil.IsAPointInACamera(XCamera.mainCamera, mtransform.position);
            else
                camerb = true;
            var ins = false;
            if (camerb)
                ins = Vector3.Distance(focusTarget.position, mtransform.position) <= distance + offDistance;

            if (ins != m_inScreen)
            {
                if (ins)
                {
                    // The first agent to report entering sets the shared flag, which stops later
                    // checks on every non-fierce agent.
                    istriggered = true;
                }

                LuaScreenChange(ins);
                m_inScreen = ins;

            }
        }
        public void Reset()
        {
            blimit = false;
            m_inScreen = false;
            LuaScreenChange = null;
        }
        public void Clean()
        {
            Reset();
            mtransform = null;
        }
    }
}
