/*
 * Keeps one motion object per fight-motion type for a single transform, creating each one lazily
 * on first request and ticking the enabled ones every update. Reset stops every cached motion but
 * keeps it for reuse. Clean cleans them and empties the cache, so later requests build new
 * instances.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SelneRo.Scene
{
    /// <summary>
    /// 动态脚本代理
    /// </summary>
    public class FTMotionsAgent
    {
        private Dictionary<int, Fight.BaseMotion> scripts = new Dictionary<int, Fight.BaseMotion>();
        private Transform mtransform;

        public FTMotionsAgent(Transform trans)
        {
            this.mtransform = trans;
        }

        public void Update(float time, float deltaTime)
        {
            // Note the argument order: this method takes time then deltaTime, but each motion
            // receives deltaTime then time.
            foreach (var script in scripts)
            {
                if (script.Value.mEnable)
                {
                    script.Value.Update(deltaTime, time);
                }
            }
        }

        public Fight.BaseMotion GetScript(int assetType)
        {
            Fight.BaseMotion script = null;
            // Motion type integers map to concrete classes through the FightMotion enum. Each new
            // instance is bound to the transform given to the constructor and stored, so later
            // calls for the same type return that same instance.
            if (!scripts.TryGetValue(assetType, out script))
            {
                if (assetType == (int) Fight.FightMotion.MOTION_BEATBACK)
                {
                    script = new Fight.BeatBackMotion(mtransform);
                }
                else if (assetType == (int) Fight.FightMotion.MOTION_BeatFly)
                {
                    script = new Fight.BeatFlyMotion(mtransform);
                }
                else if (assetType == (int) Fight.FightMotion.MOTION_BURYDECAY)
                {
                    script = new Fight.BuryDecayMotion(mtransform);
                }
                else if (assetType == (int) Fight.FightMotion.MOTION_HITFLY)
                {
                    script = new Fight.HitFlyMotion(mtransform);
                }
                else if (assetType == (int) Fight.FightMotion.MOTION_RotateFloat)
                {
                    script = new Fight.RotateFloat(mtransform);
                }
                else if (assetType == (int) Fight.FightMotion.MOTION_DROP)
                {
                    script = new Fight.DropMotion(mtransform);
                }

                scripts.Add(assetType, script);
            }

            return script;
        }

        public void Reset()
        {
            foreach (var script in scripts)
                script.Value.Stop();
        }

        public void Clean()
        {
            foreach (var script in scripts)
                script.Value.Clean();
            scripts.Clear();
        }
    }
}
