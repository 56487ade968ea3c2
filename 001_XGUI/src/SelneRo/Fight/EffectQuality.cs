/*
 * Adds quality control to the effect loader: once an effect loads, it maps the global quality
 * level through the belong type and applies it to the effect's XEffectVisible and to an
 * ETQualityAgent, adding the agent when the prefab has none. FreshQuality reapplies the current
 * level later.
 */
using UnityEngine.Profiling;
using SelneRo.Scene;
using SelneRo.Mapfting;
using UWA;
using SelneRo;
using UnityEngine;
using UnityEngine.SceneManagement;
using SelneRo.Fight.Util;

namespace SelneRo.Fight
{
    public class EffectQuality : EffectLoader
    {
        public int belongType
        {
            get
            {
                return m_belongType;
            }
            set
            {
                if (qualityAgent != null)
                {
                    qualityAgent.belongType = value;
                }
                // Keeps the replaced type so LoadRes can recycle the previous object into the pool
                // it came from; only the latest replaced value is kept.
                m_oldBelongType = m_belongType;
                m_belongType = value;
            }
        }

        protected ETQualityAgent qualityAgent;
        protected XEffectVisible visibleAgent;

        /// <summary>
        /// 根据类型得到等级
        /// </summary>
        /// <param name="beType">特效类型0角色特效 1技能特效 </param>
        /// <param name="curQuleve">实际画质等级</param>
        /// <returns></returns>
        public static int GetShowLevel(int beType, int curQuleve)
        {
            int shQulevel = curQuleve;
            // Type 1 is capped at 2: levels 2 and up give 2, lower levels give 1.
            if (beType == 1)
            {
                if (curQuleve >= 4)
                {
                    shQulevel = 2;
                }
                else if (curQuleve >= 3)
                {
                    shQulevel = 2;
                }
                else if (curQuleve >= 2)
                {
                    shQulevel = 2;
                }
                else
                {
                    shQulevel = 1;
                }
            }
            else if (beType == 2 && shQulevel < 4)
            {
                shQulevel = curQuleve - 1;
                if (shQulevel < 0)
                {
                    shQulevel = 1;
                }
            }
            return shQulevel;
        }

        protected override void OnLoadDone(GameObject obj)
        {
            base.OnLoadDone(obj);

            int curQulve = (int)QualityManager.currentLevel;
            curQulve = GetShowLevel(m_belongType, curQulve);
            visibleAgent = obj.GetComponentInChildren<XEffectVisible>();
            if (visibleAgent != null)
            {
                visibleAgent.entityType = m_belongType;
                visibleAgent.UpdateQaulity(curQulve);
            }

            qualityAgent = obj.GetComponent<ETQualityAgent>();
            if (qualityAgent == null)
            {
                qualityAgent = obj.AddComponent<ETQualityAgent>();
            }
            // belongType is set before ShowByQuality, since the visibility and particle rules
            // branch on it.
            qualityAgent.belongType = m_belongType;
            qualityAgent.ShowByQuality(curQulve);
        }

        public virtual void FreshQuality()
        {
            int curQulve = (int)QualityManager.currentLevel;
            curQulve = GetShowLevel(m_belongType, curQulve);
            if (visibleAgent != null)
            {
                visibleAgent.UpdateQaulity(curQulve);
            }
            if (qualityAgent != null)
            {
                // Not forced, so the agent skips work when the mapped level is unchanged.
                qualityAgent.ShowByQuality(curQulve);
            }
        }

        public override void Dead()
        {
            base.Dead();
        }

        public override void Dispose()
        {
            // Dropped before the base class recycles the object the agent sits on.
            qualityAgent = null;
            base.Dispose();
        }
    }
}
