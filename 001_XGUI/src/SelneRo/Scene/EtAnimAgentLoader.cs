/*
 * Binds an Animator to a loaded RuntimeAnimatorController through one shared
 * AnimatorOverrideController and swaps clips into its slots; as a plain, subclassable object it
 * relies on its owner calling Update to poll the loaders in totalLoader. SetControllerAsync
 * installs the controller and reports failure through failedfun. PreLoadAnims then fills override
 * slots either from one AnimationPack asset or, when there is no pack or it cannot be used, by
 * loading each clip in sequence, and applies them at the end. Loaded clips are cached by path for
 * GetAnimClip, and Clean hands the pack, the clips and the base controller back to AssetCache.
 */
using System.Collections.Generic;
using System.IO;
using AssetManagement;
using UnityEngine;

namespace SelneRo.Scene
{
    public class EtAnimAgentLoader
    {
        protected Animator m_animator;

        public bool CanNotUse()
        {
            // Stays true until both InitAnimator and a controller install have run, and becomes
            // true again after Clean; it does not look at clipOverrides, which Reset nulls.
            return m_animator == null || overrideController == null;
        }

        public virtual void InitAnimator(GameObject target)
        {
            // An existing Animator on the target is reused; one is added only when missing.
            m_animator = target.GetComponent<Animator>();
            if (m_animator == null)
            {
                m_animator = target.AddComponent<Animator>();
            }
        }

        protected List<MapftLoadWait> totalLoader = new List<MapftLoadWait>();
        protected Dictionary<string, AnimationClip> animCache = new Dictionary<string, AnimationClip>();

        public virtual void Update()
        {
            // Removing in place with i-- re-checks the loader that slides into slot i, so none is
            // skipped.
            for (var i = 0; i < totalLoader.Count; i++)
            {
                if (totalLoader[i].CheckDone())
                {
                    totalLoader.RemoveAt(i);
                    i--;
                }
            }
        }

        AnimationClipOverrides clipOverrides = null;
        protected AnimatorOverrideController overrideController = null;
        AnimationPack animPrepack;

        public void SetControllerAsync(string contrpath, System.Action completefun = null, System.Action failedfun = null)
        {
            // A missing or destroyed Animator counts as failure, so failedfun runs before
            // InitAnimator or after Clean.
            if (m_animator == null || m_animator.Equals(null))
            {
                if (failedfun != null)
                {
                    failedfun();
                }

                return;
            }

            var contrlName = Path.GetFileNameWithoutExtension(contrpath);
            // The override controller carries the file name, so requesting the controller already
            // installed completes at once without reloading.
            if (m_animator.runtimeAnimatorController != null && m_animator.runtimeAnimatorController.name == contrlName)
            {
                if (completefun != null)
                {
                    completefun();
                }

                return;
            }

            var contrl = AssetCache.GetRawObject<RuntimeAnimatorController>(contrlName);
            if (contrl == null)
            {
                var load = new MapftLoadWait(contrpath, typeof(RuntimeAnimatorController));
                load.onComplete = (loadf) =>
                {
                    var loadNewContrl = loadf.GetRawObject<RuntimeAnimatorController>();
                    // failedfun runs when the loader reports an error or yields no controller; in
                    // that case InsteadController is skipped and the animator keeps its previous
                    // controller.
                    if (string.IsNullOrEmpty(loadf.Error) && loadNewContrl != null)
                    {
                        InsteadController(loadNewContrl, contrlName);
                        if (completefun != null)
                        {
                            completefun();
                        }
                    }
                    else
                    {
                        if (failedfun != null)
                        {
                            failedfun();
                        }
                    }
                };
                totalLoader.Add(load);
            }
            else
            {
                InsteadController(contrl, contrlName);
                if (completefun != null)
                {
                    completefun();
                }
            }
        }

        public void InsteadController(RuntimeAnimatorController newContrl, string contrlName)
        {
            if (overrideController == null)
            {
                // A single override controller is reused across installs, so m_animator keeps
                // referring to the same object.
                overrideController = new AnimatorOverrideController();
            }

            overrideController.name = contrlName;
            overrideController.runtimeAnimatorController = newContrl;
            m_animator.runtimeAnimatorController = overrideController;

            // Rebuilding the overrides list with the new slot count and current clip pairs makes
            // later writes by key target this controller's slots.
            clipOverrides = new AnimationClipOverrides(overrideController.overridesCount);
            overrideController.GetOverrides(clipOverrides);
        }

        /// <summary>
        /// 预加载动作
        /// </summary>
        public void PreLoadAnims(string anims, string animaPaths, ActionX completefun = null)
        {
            // Without an installed controller, or after Reset, there are no slots to fill and
            // completefun is not called.
            if (clipOverrides == null)
            {
                return;
            }

            // Entries are "path;key" pairs joined by '+', e.g. "A/run.anim;Run+A/idle.anim;Idle";
            // entries without ';' are dropped.
            var absPaths = animaPaths.Split('+');
            var pathls = new List<string[]>();
            for (int i = 0; i < absPaths.Length; i++)
            {
                var ppt = absPaths[i].Split(';');
                if (ppt.Length > 1)
                {
                    pathls.Add(ppt);
                }
            }

            // With no valid entries completefun fires here, once, and nothing is loaded.
            if (pathls.Count <= 0 && completefun != null)
            {
                completefun();
                return;
            }

            // A null completefun with no valid entries skips the return above, so the pack branch
            // or the empty per-clip chain still runs and ends by applying the overrides unchanged.
            if (!string.IsNullOrEmpty(anims))
            {
                if (animPrepack != null)
                {
                    // A pack from an earlier preload is released before the new one is requested,
                    // so only one is held at a time.
                    AssetCache.DestroyAsset(animPrepack, 0);
                    animPrepack = null;
                }

                var pLoad = new MapftLoadWait(anims, typeof(AnimationPack));
                pLoad.onComplete = (load) =>
                {
                    animPrepack = load.GetRawObject<AnimationPack>();
                    // The pack is used only if it loaded without error and holds more than one
                    // clip; otherwise every entry falls back to loading its own clip file.
                    if (string.IsNullOrEmpty(load.Error) && animPrepack != null && animPrepack.Count > 1)
                    {
                        for (int i = 0; i < pathls.Count; i++)
                        {
                            var key = pathls[i][1];
                            var path = pathls[i][0];
                            // Pack clips are looked up by the path cut at its first '.', so
                            // "A/run.anim" becomes "A/run", which is also the cache key in this
                            // branch.
                            path = path.Split('.')[0];
                            var clip = animPrepack.GetClip(path);
                            clipOverrides[key] = clip;
                            SetCacheAnim(clip, path);
                        }
                        // The list keeps its slots after applying, so a later preload can fill
                        // it again.
                        overrideController.ApplyOverrides(clipOverrides);
                        if (completefun != null)
                        {
                            completefun();
                        }
                    }
                    else
                    {
                        // The fallback reuses pathls, which the per-clip chain consumes from the
                        // front.
                        PreLoadAnims(pathls, completefun);
                    }
                };

                totalLoader.Add(pLoad);
            }
            else
            {
                PreLoadAnims(pathls, completefun);
            }
        }

        private void PreLoadAnims(List<string[]> paths, ActionX completefun)
        {
            // Checked on every step: after Reset nulls clipOverrides, a chain stops here without
            // applying overrides or calling completefun.
            if (clipOverrides == null)
            {
                return;
            }

            // Each completion starts the next call, so clips load one at a time in list order.
            if (paths.Count > 0)
            {
                var path = paths[0];
                paths.RemoveAt(0);
                var load = new MapftLoadWait(path[0], typeof(AnimationClip));
                load.onComplete = (loadf) =>
                {
                    var clip = loadf.GetRawObject<AnimationClip>();
                    // A clip that fails to load leaves its slot unchanged, and the chain still
                    // moves on.
                    if (clip != null && clipOverrides != null)
                    {
                        clipOverrides[path[1]] = clip;
                        SetCacheAnim(clip, path[0]);
                    }
                    PreLoadAnims(paths, completefun);
                };
                totalLoader.Add(load);
            }
            else
            {
                overrideController.ApplyOverrides(clipOverrides);
                if (completefun != null)
                {
                    completefun();
                }
            }
        }

        protected void SetCacheAnim(AnimationClip clip, string path)
        {
            if (clip == null || path == "" || path == null)
                return;
            // Remove then Add replaces an earlier clip under the same path instead of letting
            // Dictionary.Add throw on the duplicate key.
            animCache.Remove(path);
            animCache.Add(path, clip);
        }

        protected AnimationClip GetAnimClip(string path)
        {
            AnimationClip clip;
            animCache.TryGetValue(path, out clip);

            // A cached clip that was destroyed compares equal to null, so it is looked up again in
            // AssetCache and a live result replaces the entry; if neither source has the clip,
            // null is returned.
            if (clip == null || clip.Equals(null))
            {
                clip = AssetCache.GetRawObject<AnimationClip>(path);
                if (clip != null && !clip.Equals(null))
                {
                    animCache.Remove(path);
                    animCache.Add(path, clip);
                }
            }
            return clip;
        }


        public virtual void Reset()
        {
            // Pending loaders are dropped unpolled and clipOverrides is nulled, so PreLoadAnims
            // does nothing until InsteadController runs again.
            totalLoader.Clear();
            if (clipOverrides != null)
            {
                clipOverrides.Clear();
            }
            clipOverrides = null;
        }

        public virtual void Clean()
        {
            Reset();

            // The pack is released with a delay argument of 0, while the cached clips and base
            // controller use 30f; the animator is detached and dropped, so InitAnimator is needed
            // before reuse.
            if (animPrepack != null)
            {
                AssetCache.DestroyAsset(animPrepack, 0);
            }
            animPrepack = null;


            foreach (var item in animCache)
            {
                if (AssetCache.ContainsRawObject(item.Value))
                {
                    AssetCache.DestroyAsset(item.Value, 30f);
                }
            }

            animCache.Clear();

            if (overrideController != null)
            {
                if (overrideController.runtimeAnimatorController)
                {
                    AssetCache.DestroyAsset(overrideController.runtimeAnimatorController, 30f);
                }

                overrideController.runtimeAnimatorController = null;
            }

            overrideController = null;
            if (m_animator)
            {
                m_animator.runtimeAnimatorController = null;
            }

            m_animator = null;
        }
    }
}
