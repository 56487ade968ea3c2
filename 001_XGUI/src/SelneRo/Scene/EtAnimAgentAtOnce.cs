/*
 * Drives an Animator on a target object by wrapping a loaded RuntimeAnimatorController in one
 * reusable AnimatorOverrideController and swapping animation clips into its slots. InitAnimator
 * must run first. LoadController then installs the controller, either straight from AssetCache or
 * through a MapftLoadWait queued in totalLoader. PreLoadAnims fills the override slots one clip at
 * a time and applies them in a single call at the end. Update, run by Unity each frame, polls
 * every queued loader, so pending loads depend on this component staying active. Clean, also run
 * from OnDestroy, hands cached clips and the controller back to AssetCache.
 */
using System.Collections.Generic;
using System.IO;
using AssetManagement;
using UnityEngine;

namespace SelneRo.Scene
{
    public class EtAnimAgentAtOnce : MonoBehaviour
    {
        private Animator m_animator;

        public Animator animator
        {
            get { return m_animator; }
        }

        public void InitAnimator(GameObject target)
        {
            // Reuses an existing Animator and adds one only when the target has none;
            // AlwaysAnimate keeps it updating even when its renderers are off screen.
            m_animator = target.GetComponent<Animator>();
            if (m_animator == null)
            {
                m_animator = target.AddComponent<Animator>();
            }

            m_animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
        }

        private List<MapftLoadWait> totalLoader = new List<MapftLoadWait>();
        private Dictionary<string, AnimationClip> animCache = new Dictionary<string, AnimationClip>();
        
        void Update()
        {
            // Loaders that report done are removed in place; decrementing i re-checks the element
            // that shifted into the freed slot, so none is skipped.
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
        AnimatorOverrideController overrideController = null;

        public void LoadController(string contrpath, ActionX complete = null)
        {
            // Unity's overloaded comparison treats a destroyed Animator as null, so nothing
            // happens before InitAnimator or after Clean and complete is not called.
            if (m_animator == null || m_animator.Equals(null))
            {
                return;
            }

            var contrlName = Path.GetFileNameWithoutExtension(contrpath);
            // InsteadController names the override controller after the file, so calling again
            // with e.g. "Anims/hero.controller" while "hero" is installed only runs complete.
            if (m_animator.runtimeAnimatorController != null && m_animator.runtimeAnimatorController.name == contrlName)
            {
                if (complete != null)
                {
                    complete();
                }

                return;
            }

            // A controller already held by AssetCache is installed synchronously; otherwise the
            // load is queued and finishes during a later Update.
            var contrl = AssetCache.GetRawObject<RuntimeAnimatorController>(contrlName);
            if (contrl == null)
            {
                var load = new MapftLoadWait(contrpath, typeof(RuntimeAnimatorController));
                load.onComplete = (loadf) =>
                {
                    var loadNewContrl = loadf.GetRawObject<RuntimeAnimatorController>();
                    if (string.IsNullOrEmpty(loadf.Error) && loadNewContrl != null)
                    {
                        InsteadController(loadNewContrl, contrlName);
                        if (complete != null)
                        {
                            complete();
                        }
                    }
                };
                totalLoader.Add(load);
            }
            else
            {
                InsteadController(contrl, contrlName);
                if (complete != null)
                {
                    complete();
                }
            }
        }

        public void InsteadController(RuntimeAnimatorController newContrl, string contrlName)
        {
            if (overrideController == null)
            {
                // One override controller is kept and rebased onto each new controller, so the
                // animator keeps pointing at the same object.
                overrideController = new AnimatorOverrideController();
            }

            overrideController.name = contrlName;
            overrideController.runtimeAnimatorController = newContrl;
            m_animator.runtimeAnimatorController = overrideController;

            // The overrides list is rebuilt for the new controller's slot count and filled with
            // its current clip pairs, so later writes by key target this controller's slots.
            clipOverrides = new AnimationClipOverrides(overrideController.overridesCount);
            overrideController.GetOverrides(clipOverrides);
        }

        /// <summary>
        /// 预加载动作
        /// </summary>
        public void PreLoadAnims(string animaPaths, ActionX completefun = null)
        {
            // Entries are "path;key" pairs joined by '+': "A/run.anim;Run+A/idle.anim;Idle" yields
            // two arrays, while an entry without ';' is dropped.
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

            LoadAnims(pathls, completefun);
        }

        private void LoadAnims(List<string[]> paths, ActionX completefun)
        {
            // The shared list is consumed from the front and each completion starts the next call,
            // so clips load one at a time in the given order. InsteadController must already have
            // run, as clipOverrides and overrideController are used here without a null check.
            if (paths.Count > 0)
            {
                var path = paths[0];
                paths.RemoveAt(0);
                var load = new MapftLoadWait(path[0], typeof(AnimationClip));
                load.onComplete = (loadf) =>
                {
                    var clip = loadf.GetRawObject<AnimationClip>();
                    if (clip != null)
                    {
                        // A clip that fails to load leaves its slot unchanged and the chain still
                        // moves on.
                        clipOverrides[path[1]] = clip;
                        SetCacheAnim(clip, path[0]);
                    }
                    LoadAnims(paths, completefun);
                };
                totalLoader.Add(load);
            }
            else
            {
                // Applying once at the end avoids rebinding the animator after every clip; the list
                // keeps its slots for the next preload.
                overrideController.ApplyOverrides(clipOverrides);

                if (completefun != null)
                {
                    completefun();
                }
            }
        }

        void SetCacheAnim(AnimationClip clip, string path)
        {
            if (clip == null || path == "" || path == null)
                return;
            // Remove before Add replaces an earlier clip under the same path instead of letting
            // Dictionary.Add throw on the duplicate key.
            animCache.Remove(path);
            animCache.Add(path, clip);
        }

        public void Reset()
        {
            // Dropped loaders are no longer polled by this component's Update, so their completion
            // callbacks are not run from here; the overrides list is emptied.
            totalLoader.Clear();
            if (clipOverrides != null)
            {
                clipOverrides.Clear();
            }
        }

        public void Clean()
        {
            Reset();

            // Only clips AssetCache still holds are handed back to it; the base controller is
            // released as well, and the animator is detached, so InitAnimator is needed before
            // reuse.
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

        private void OnDestroy()
        {
            Clean();
        }
    }
}
