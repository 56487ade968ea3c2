/*
 * Scales an effect's child objects and particle caps to a graphics quality level. On first use it
 * caches the child transforms and each particle system's original maxParticles. ShowByQuality then
 * toggles children by name suffix, picks low/normal/high percentages from the total original
 * particle count, and writes scaled caps back. Caps are computed from the cached originals, so
 * repeated calls do not compound. A static total sums the caps granted across all agents.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace SelneRo.Fight
{
    public class ETQualityAgent : MonoBehaviour
    {
        /// <summary>
        /// Original maxParticles per system, read once in InitChilds before any scaling.
        /// </summary>
        Dictionary<ParticleSystem, int> m_particles = new Dictionary<ParticleSystem, int>();
        private Transform[] allchilds;

        public float lowPrecent = 1f;
        public float normalPrecent = 1f;
        public float hightPrecent = 1f;
        public int belongType = -1;
        public int showPartices = 0;
        public int defaultPartices = 0;
        public bool isCgStory = false;
        private static int totalFightEffectPartices;
        int gameQuilty = -10;

        void InitChilds()
        {
            if (allchilds != null)
                return;
            // Without includeInactive this caches only transforms active now; children inactive at
            // the first call are never toggled later.
            allchilds = gameObject.GetComponentsInChildren<Transform>();
            //加入所有粒子系统
            ParticleSystem[] particles = gameObject.GetComponentsInChildren<ParticleSystem>(true);
            for (int i = 0; i < particles.Length; i++)
            {
                ParticleSystem par = particles[i];
                m_particles.Add(par, par.main.maxParticles);
            }
        }

        public void CheckPartices()
        {
            defaultPartices = 0;
            foreach (var item in m_particles)
            {
                if (item.Key.gameObject.activeInHierarchy)
                {
                    defaultPartices = defaultPartices + item.Value;
                }
            }
            // Tiers by the original caps of systems active in the hierarchy; e.g. a total of 250
            // falls in the over-200 tier and gets 0.35, 0.5 and 0.9.
            if (defaultPartices > 400)
            {
                lowPrecent = 0.15f;
                normalPrecent = 0.2f;
                hightPrecent = 0.5f;
            }
            else if (defaultPartices > 300)
            {
                lowPrecent = 0.2f;
                normalPrecent = 0.35f;
                hightPrecent = 0.7f;
            }
            else if (defaultPartices > 200)
            {
                lowPrecent = 0.35f;
                normalPrecent = 0.5f;
                hightPrecent = 0.9f;
            }
            else if (defaultPartices > 100)
            {
                lowPrecent = 0.5f;
                normalPrecent = 0.7f;
                hightPrecent = 1f;
            }
            else
            {
                lowPrecent = 0.7f;
                normalPrecent = 0.9f;
                hightPrecent = 1f;
            }
        }

        public void CheckPartices2()
        {
            // Counts every cached system, active or not, with wider tiers at 500 and 1000.
            defaultPartices = 0;
            foreach (var item in m_particles)
            {
                defaultPartices = defaultPartices + item.Value;
            }

            if (defaultPartices > 1000)
            {
                lowPrecent = 0.3f;
                normalPrecent = 0.6f;
                hightPrecent = 1f;
            }
            else if (defaultPartices > 500)
            {
                lowPrecent = 0.7f;
                normalPrecent = 0.8f;
                hightPrecent = 1f;
            }
            else
            {
                lowPrecent = 0.8f;
                normalPrecent = 0.9f;
                hightPrecent = 1f;
            }
        }

        public void ShowByQuality(int curQuleve, bool bforce = false)
        {
            InitChilds();
            // Levels at or below zero, such as the 0 that EffectQuality.GetShowLevel can give, run
            // as level 2.
            if (curQuleve <= 0)
            {
                curQuleve = 2;
            }

            // Work is skipped when the level matches the last applied one unless forced;
            // visibility is updated first because CheckPartices and UpdatePartices read
            // activeInHierarchy.
            if (gameQuilty != curQuleve || bforce)
            {
                UpdateVisible(curQuleve);
                if (isCgStory)
                {
                    CheckPartices2();
                }
                else
                {
                    CheckPartices();
                }
                //调整粒子
                UpdatePartices(curQuleve);
                gameQuilty = curQuleve;
            }
        }

        void UpdateVisible(int countQua)
        {
            for (int i = 0; i < allchilds.Length; i++)
            {
                Transform child = allchilds[i];
                UpdateGameObj(child, countQua);
            }
        }

        void UpdateGameObj(Transform child, int curQuleve)
        {
            // Type -1 shows every cached child regardless of level.
            if (belongType == -1)
            {
                child.gameObject.SetActive(true);
                return;
            }
            string name = child.name.ToLower();

            // The first matching suffix wins, so "fx_high_low" follows the _high rule; names with
            // none of the suffixes keep their current state.
            if (name.Contains("_high"))
            {
                child.gameObject.SetActive(curQuleve >= 4);
                return;
            }

            if (name.Contains("_mid"))
            {
                child.gameObject.SetActive(curQuleve >= 3);
                return;
            }

            if (name.Contains("_low"))
            {
                child.gameObject.SetActive(curQuleve >= 2);
                return;
            }

            if (name.Contains("_slow"))
            {
                child.gameObject.SetActive(true);
            }
        }

        void UpdatePartices(int countQLv)
        {
            // Removes this agent's previous share before recounting so the static total is not
            // counted twice.
            totalFightEffectPartices -= showPartices;
            showPartices = 0;
            foreach (var item in m_particles)
            {
                if (item.Key.gameObject.activeInHierarchy || isCgStory)
                {
                    ForceLimitParticle(countQLv, item.Key, item.Value);
                }
            }
            totalFightEffectPartices += showPartices;
        }

        private void ForceLimitParticle(int quality, ParticleSystem particle, int artValue)
        {
            int tempValue = 0;
            if (belongType == -1)
            {
                tempValue = artValue;
            }
            else if (quality >= 4)
            {
                // Rounded up: an original cap of 30 gives 15 at 0.5 and 11 at 0.35.
                tempValue = (int)Mathf.Ceil(artValue * hightPrecent);
            }
            else if (quality >= 3)
            {
                tempValue = (int)Mathf.Ceil(artValue * normalPrecent);
            }
            else
            {
                // Levels 2 and below use lowPrecent.
                tempValue = (int)Mathf.Ceil(artValue * lowPrecent);
            }

            var main = particle.main;
            main.maxParticles = tempValue;
            showPartices += tempValue;
        }

        void OnDisable()
        {
            // Takes this agent's share out of the shared total when the object is disabled.
            totalFightEffectPartices -= showPartices;
        }
    }

}
