/*
 * Extension methods that look up one effect by bone key on an XAvatarBoneEffect and then drive the
 * Animation or ParticleSystem components beneath it. Every method goes through GetBoneEff and
 * returns quietly when the key is unknown or the map is not yet built, so calls made before the
 * first AttachBone do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PelviZa
{
    public static class XAvatarBoneEffectUtilities
    {
        /// <summary>
        /// boneName: 对应骨骼挂点的名字
        /// 若不存在, 则返回 null
        /// 若该骨骼不在 模型默认保留表现骨骼 之列, 则返回 null
        /// </summary>
        /// <param name="effectComp"></param>
        /// <param name="boneName"></param>
        /// <returns></returns>
        public static Transform GetBoneEff(this XAvatarBoneEffect effectComp, string boneName)
        {
            // BoneEffects is only created by the first AttachBone, so every lookup before then
            // gives null.
            if (null == effectComp.BoneEffects)
            {
                return null;
            }

            Transform tran = null;
            // Keys are child names with "_boneeff" removed, so callers pass "Head", not
            // "Head_boneeff".
            if (false == effectComp.BoneEffects.TryGetValue(boneName, out tran))
            {
                return null;
            }

            return tran;
        }

        public static void AnimationProperty_Active(this XAvatarBoneEffect effectComp,
            string boneName, bool enable)
        {
            var tran = effectComp.GetBoneEff(boneName);
            if (!tran)
            {
                return;
            }


            List<Animation> anims = ListPool<Animation>.Get();
            // The true argument includes components on inactive objects, so effects that are
            // already hidden can be switched back on.
            tran.GetComponentsInChildren<Animation>(true, anims);
            foreach (var anim in anims)
            {
                anim.gameObject.SetActive(enable);
            }
        }

        public static void AnimationProperty_Play(this XAvatarBoneEffect effectComp,
            string boneName, bool ViaActive, bool forceTop = true)
        {
            var tran = effectComp.GetBoneEff(boneName);
            if (!tran)
            {
                return;
            }

            List<Animation> anims = ListPool<Animation>.Get();
            tran.GetComponentsInChildren<Animation>(true, anims);
            foreach (var anim in anims)
            {
                if (!anim.clip)
                {
                    continue;
                }

                // The Animation component plays only clips marked legacy, so the flag is set
                // before Play.
                anim.clip.legacy = true;
                if (ViaActive)
                {
                    //先让特效隐藏，然后再显示、播动画，激活特效重新播放特效动画
                    anim.gameObject.SetActive(false);
                    anim.gameObject.SetActive(true);
                }
                anim.Play(anim.clip.name);
            }
        }

        public static void ParticleProperty_Play(this XAvatarBoneEffect effectComp,
            string boneName)
        {
            var tran = effectComp.GetBoneEff(boneName);
            if (!tran)
            {
                return;
            }

            List<ParticleSystem> particles = ListPool<ParticleSystem>.Get();
            tran.GetComponentsInChildren<ParticleSystem>(true, particles);
            foreach (var particle in particles)
            {
                // ParticleSystem modules are struct handles that write through to the system, so
                // enabling emission on this local copy changes the particle system itself.
                var emission = particle.emission;
                emission.enabled = true;
                // Passing true also plays every child particle system.
                particle.Play(true);
            }
        }

        public static void ParticleProperty_Loop(this XAvatarBoneEffect effectComp,
            string boneName, bool enable)
        {
            var tran = effectComp.GetBoneEff(boneName);
            if (!tran)
            {
                return;
            }

            List<ParticleSystem> particles = ListPool<ParticleSystem>.Get();
            tran.GetComponentsInChildren<ParticleSystem>(true, particles);
            foreach (var particle in particles)
            {
                // Same write-through module handle; only the loop flag changes, and a system that
                // is already playing keeps running.
                var main = particle.main;
                main.loop = enable;
            }
        }
    }
}
