/*
 * Plays states and loads animation clips on demand for an entity's avatar parts, whose animators
 * are stored in mainAvatarAnimators by part type. When the main animator (part type 0) enters a
 * state whose override clip is missing, the check methods build an asset name from a prefix read
 * off the controller's overrides plus the state name. They then start LoadAnimatonClip, which
 * takes the clip from the raw cache or loads it, sets it as the override in the
 * AnimatorOverrideController and runs a callback. A second path queues loads by clip name, and
 * LoadAnimationClipQueueCoroutine works through that queue one load at a time. Loaded clips are
 * tracked in three lists so they can later be unplugged and destroyed, and Anim_Release stops
 * every load coroutine and unloads them all. All coroutines run on mainAvatar, so it must exist
 * before any of this is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PelviZa
{
    public partial class GMEntity : IDisposable, XCullingGroup.ICulling
    {
        /// <summary>
        /// Returns null when the map is missing or has no entry for partType; isMainAvatar is never
        /// read, so the lookup is the same either way. Part type 0 is used throughout this code as
        /// the main animator that clip checks and loads act on.
        /// </summary>
        public Animator Anim_GetAnimator(int partType, bool isMainAvatar = true)
        {
            if (mainAvatarAnimators == null)
            {
                return null;
            }
            if (!mainAvatarAnimators.ContainsKey(partType))
            {
                return null;
            }
            return mainAvatarAnimators[partType];
        }

        /// <summary>
        /// Only parts whose type has an entry in XAvatar.typeToTag can be selected; part types
        /// missing from that table are skipped even when tag is -1.
        /// </summary>
        public void Anim_SetUpdateMode(AnimatorUpdateMode mode, int tag = -1)
        {
            if (mainAvatarAnimators != null)
            {
                foreach (var item in mainAvatarAnimators)
                {
                    int avatarTag;
                    if (XAvatar.typeToTag.TryGetValue(item.Key, out avatarTag))
                    {
                        // A tag of -1 selects every part; otherwise every bit of the part's tag
                        // must be in the mask. For example, mask 3 with part tag 2 gives 3 & 2 = 2
                        // and matches, while part tag 4 gives 0 and is skipped.
                        if (tag == -1 || (tag & avatarTag) == avatarTag)
                        {
                            if (Anim_ValidAmiator(item.Value))
                            {
                                item.Value.updateMode = mode;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Schedules a manual Animator.Update(value) for each matching part through a coroutine on
        /// mainAvatar, so the step happens after this call returns, not during it.
        /// </summary>
        public void Anim_SetAnimUpdate(float value, int tag = -1, float time = 0)
        {
            if (mainAvatarAnimators == null)
            {
                return;
            }
            foreach (var item in mainAvatarAnimators)
            {
                int avatarTag;
                if (XAvatar.typeToTag.TryGetValue(item.Key, out avatarTag))
                {
                    if (tag == -1 || (tag & avatarTag) == avatarTag)
                    {
                        if (Anim_ValidAmiator(item.Value))
                        {
                            mainAvatar.StartCoroutine(RefreshAnimUpdate(item.Value, value, time));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Waits one frame when time is 0, or time seconds otherwise, then advances the animator by
        /// value seconds with a manual Update.
        /// </summary>
        private System.Collections.IEnumerator RefreshAnimUpdate(Animator animator, float value, float time = 0)
        {
            if (time == 0)
            {
                yield return null;
            }
            else
            {
                yield return new UnityEngine.WaitForSeconds(time);
            }
            animator.Update(value);
        }

        /// <summary>
        /// Plays the named state on each matching valid part; an empty name or a missing mainAvatar
        /// does nothing.
        /// </summary>
        public void Anim_PlayAnim(string name, int tag = -1)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }
            if (mainAvatar)
            {
                if (mainAvatarAnimators == null)
                {
                    return;
                }
                foreach (var item in mainAvatarAnimators)
                {
                    int avatarTag;
                    if (XAvatar.typeToTag.TryGetValue(item.Key, out avatarTag))
                    {
                        if (tag == -1 || (tag & avatarTag) == avatarTag)
                        {
                            if (Anim_ValidAmiator(item.Value))
                            {
                                // The previous state name and normalized time are read before Play
                                // so that, if the new state's clip is missing, the check can put
                                // the animator back on the old state while the clip loads; the
                                // callback then plays name again.
                                string lastName = Anim_GetCurrentAnimatorStateName(item.Value);
                                float lastTime = Anim_GetCurrentAnimatorStateTime(item.Value);
                                item.Value.Play(name);
                                // The check only acts on the main animator; for other parts the
                                // call returns at once.
                                Anim_CheckAnimationClipIsNullEx(item.Value, () => { item.Value.Play(name); }, lastName, lastTime);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets locomotion fields and the load bookkeeping, stops the load and record coroutines,
        /// empties the animator map and unplugs and destroys all tracked loaded clips.
        /// </summary>
        void Anim_Release()
        {
            crossBool = false;
            standBlendTreeIdx = 0;
            runBlendTreeIdx = 0;
            Anim_SetInteger(s_move_hash, 0, 1);
            curLoadClipAssetName = null;
            curLoadClipName = null;

            curLoadQueueClipAssetName = null;
            curLoadQueueClipName = null;
            loadClipInfoQueue.Clear();

            if (loadSingleClipCoroutine != null)
            {
                mainAvatar.StopCoroutine(loadSingleClipCoroutine);
                loadSingleClipCoroutine = null;
            }
            if (loadQueueSingleClipCoroutine != null)
            {
                mainAvatar.StopCoroutine(loadQueueSingleClipCoroutine);
                loadQueueSingleClipCoroutine = null;
            }
            if (loadClipQueueCoroutine != null)
            {
                mainAvatar.StopCoroutine(loadClipQueueCoroutine);
                loadClipQueueCoroutine = null;
            }
            // After this, Anim_GetAnimator returns null for every part, so later check and load
            // calls exit early until animators are registered again.
            if (mainAvatarAnimators != null)
            {
                mainAvatarAnimators.Clear();
            }

            // Unloading uses the animator references kept in the tracking lists, so it still
            // reaches the controllers after the map has been cleared.
            Uninstall_AllLoadClips();

            if (recordCoroutine != null)
            {
                mainAvatar.StopCoroutine(recordCoroutine);
                recordCoroutine = null;
            }
        }

        void Anim_Dispose()
        {
        }

        /// <summary>
        /// Restarts the polling check for a missing clip on the main animator. At most one such
        /// check runs at a time because the previous one is stopped first, and calls for other
        /// animators are ignored.
        /// </summary>
        void Anim_CheckAnimationClipIsNullEx(Animator animator, Action action = null, string lastName = null, float lastTime = 0, bool isUninstall = false)
        {
            if (animator != Anim_GetAnimator(0))
            {
                return;
            }
            if (updateCheckClipIsNullCoroutine != null)
            {
                mainAvatar.StopCoroutine(updateCheckClipIsNullCoroutine);
            }
            updateCheckClipIsNullCoroutine = mainAvatar.StartCoroutine(UpdateAnim_CheckAnimationClipIsNull(animator, action, lastName, lastTime, isUninstall));
        }

        /// <summary>
        /// Polls for up to 50 frames. Each frame it reads the current state name, or the next
        /// state's name during a transition. It ends when the name is null or after it starts one
        /// load, and keeps polling while the state's clip is present.
        /// </summary>
        System.Collections.IEnumerator UpdateAnim_CheckAnimationClipIsNull(Animator animator, Action action = null, string lastName = null, float lastTime = 0, bool isUninstall = false)
        {
            int checkFrameRate = 50;
            while (checkFrameRate-- > 0)
            {
                yield return null;

                string currName = Anim_GetCurrentAnimatorStateName(animator);
                if (animator.IsInTransition(0))
                {
                    currName = Anim_GetNextAnimatorStateName(animator);
                }

                // A null name means the animator is not on a state named after one of its override
                // entries, so the check stops.
                if (currName == null)
                {
                    yield break;
                }

                // With isUninstall set, the cached single-load clips are unplugged and destroyed
                // on every polled frame.
                if (isUninstall)
                {
                    Uninstall_CacheLoadClips(cacheLoadClipArray);
                }

                // Acts only when the state's clip is not plugged in and the same state is not
                // already recorded as the one loading.
                if (!Anim_IsAnimationClipExist(animator, currName) && curLoadClipName != currName)
                {
                    // Cached clips from earlier single loads are unplugged and destroyed before
                    // the next one is loaded.
                    Uninstall_CacheLoadClips(cacheLoadClipArray);
                    string type = Anim_GetAnimatorNameType(animator);
                    // A config mapping can supply the asset base name; without one the state name
                    // is used. Either way the animator's name prefix goes in front and ".anim"
                    // after, so prefix "hero_" and state "run" with no mapping give
                    // "hero_run.anim". Without a mapping the asset must exist or the check stops.
                    string assetName = GMEntityDefine.GetEntityAnimationClipCfg(currName);
                    if (assetName == null)
                    {
                        assetName = type + currName + ".anim";
                        if (!AssetManagement.AssetUtility.Contains(assetName))
                        {
                            yield break;
                        }
                    }
                    else
                    {
                        assetName = type + assetName + ".anim";
                    }

                    if (curLoadClipName == currName && curLoadClipAssetName == assetName)
                    {
                        yield break;
                    }
                    if (loadSingleClipCoroutine != null)
                    {
                        mainAvatar.StopCoroutine(loadSingleClipCoroutine);
                    }
                    // The animator goes back to the previous state at its previous normalized time
                    // so it does not sit on a clipless state while the clip loads.
                    animator.Play(lastName, 0, lastTime);
                    curLoadClipName = currName;
                    curLoadClipAssetName = assetName;
                    // Loads in single, cached mode, so the clip lands in cacheLoadClipArray, where
                    // the next check can unload it.
                    loadSingleClipCoroutine = mainAvatar.StartCoroutine(LoadAnimatonClip(animator, currName, assetName, action, false, true));
                    yield break;
                }
            }
        }

        /// <summary>
        /// One-shot version for the main animator. If the state already differs from lastName, the
        /// config check runs now; otherwise it runs one frame later, giving a just-issued Play a
        /// frame to take effect. Only one delayed check is kept at a time.
        /// </summary>
        void Anim_CheckAnimationClipIsNull(Animator animator, Action action = null, string lastName = null, float lastTime = 0, bool isUninstall = false)
        {
            var mainAnimator = Anim_GetAnimator(0);
            if (animator != mainAnimator)
            {
                return;
            }
            if (mainAvatar == null)
            {
                return;
            }
            string currName = Anim_GetCurrentAnimatorStateName(animator);
            if (currName != lastName)//动作已经切换
            {
                Anim_CheckLoadAnimationClipCfg(animator, action, lastName, lastTime, isUninstall);
                return;
            }

            Action action1 = () => { Anim_CheckLoadAnimationClipCfg(animator, action, lastName, lastTime, isUninstall); };
            if (checkClipCoroutine != null)
            {
                mainAvatar.StopCoroutine(checkClipCoroutine);
                checkClipCoroutine = null;
            }
            checkClipCoroutine = mainAvatar.StartCoroutine(CheckAnimIsChangeStateCoroutine(animator, action1, lastName, currName, lastTime));
        }

        /// <summary>
        /// Waits one frame, then runs the action and clears checkClipCoroutine so a new delayed
        /// check can start.
        /// </summary>
        System.Collections.IEnumerator CheckAnimIsChangeStateCoroutine(Animator animator, Action action, string lastName, string curName, float lasetTime = 0)
        {
            yield return null;
            if (curName == null || lastName == null)
            {
                action?.Invoke();
                checkClipCoroutine = null;
            }
            else
            {
                action?.Invoke();
                checkClipCoroutine = null;
            }
        }

        /// <summary>
        /// Makes the same decision as one frame of the polling check, but only once. It returns
        /// when either name is null and loads the clip when it is missing. It only skips a
        /// duplicate when both the clip name and the asset name equal the ones already loading.
        /// </summary>
        void Anim_CheckLoadAnimationClipCfg(Animator animator, Action action = null, string lastName = null, float lastTime = 0, bool isUninstall = false)
        {
            string currName = Anim_GetCurrentAnimatorStateName(animator);
            if (animator.IsInTransition(0))
            {
                currName = Anim_GetNextAnimatorStateName(animator);
            }

            if (lastName == null)
            {
                return;
            }

            if (currName == null)
            {
                return;
            }

            if (isUninstall)
            {
                Uninstall_CacheLoadClips(cacheLoadClipArray);
            }

            if (!Anim_IsAnimationClipExist(animator, currName))
            {
                Uninstall_CacheLoadClips(cacheLoadClipArray);
                string type = Anim_GetAnimatorNameType(animator);
                string assetName = GMEntityDefine.GetEntityAnimationClipCfg(currName);
                if (assetName == null)
                {
                    assetName = type + currName + ".anim";
                    if (!AssetManagement.AssetUtility.Contains(assetName))
                    {
                        return;
                    }
                }
                else
                {
                    assetName = type + assetName + ".anim";
                }

                if (curLoadClipName == currName && curLoadClipAssetName == assetName)
                {
                    return;
                }
                if (loadSingleClipCoroutine != null)
                {
                    mainAvatar.StopCoroutine(loadSingleClipCoroutine);
                }
                animator.Play(lastName, 0, lastTime);
                curLoadClipName = currName;
                curLoadClipAssetName = assetName;
                loadSingleClipCoroutine = mainAvatar.StartCoroutine(LoadAnimatonClip(animator, currName, assetName, action, false, true));
            }
        }

        /// <summary>
        /// One pending queued load. Entries with isNotClearLoad survive the start of a new batch,
        /// and isCache chooses whether the clip goes into the queue cache list or the list that
        /// only Anim_Release empties.
        /// </summary>
        struct loadClipInfo
        {
            public string assetName;
            public Action action;
            public string clipName;
            public Animator animator;
            public bool isCache;
            public bool isNotClearLoad;
        }
        /// <summary>
        /// Queues a clip load for the main animator and starts the queue coroutine if it is idle.
        /// For any other animator, or when the clip is already plugged in, the action runs at once
        /// and nothing is queued.
        /// </summary>
        public void Anim_LoadAnimationClipQueueAdd(Animator animator, string clipName, string assetName, bool isNew = false, Action action = null, bool isCache = false, bool isNotClearLoad = false)
        {
            if (!mainAvatar)
            {
                return;
            }

            // isNew starts a new batch: it stops the queue coroutine, drops the entries that lack
            // isNotClearLoad and forgets which queued clip was loading.
            if (isNew)
            {
                if (loadClipQueueCoroutine != null)
                {
                    mainAvatar.StopCoroutine(loadClipQueueCoroutine);
                    loadClipQueueCoroutine = null;
                }
                // Loops over a copy because entries are removed from loadClipInfoQueue inside the
                // loop.
                var temp = new Dictionary<string, loadClipInfo>(loadClipInfoQueue);
                bool isInster = false;
                foreach (var item in temp)
                {
                    if (!item.Value.isNotClearLoad)
                    {
                        loadClipInfoQueue.Remove(item.Key);
                    }
                    else
                    {
                        // When a kept entry has the name recorded for the current single load, the
                        // running queued load is left running instead of being stopped.
                        if (curLoadClipName == item.Key)
                        {
                            isInster = true;
                        }
                    }
                }
                if (loadQueueSingleClipCoroutine != null && !isInster)
                {
                    mainAvatar.StopCoroutine(loadQueueSingleClipCoroutine);
                    loadQueueSingleClipCoroutine = null;
                }
                curLoadQueueClipAssetName = null;
                curLoadQueueClipName = null;
                // With isCache, clips cached by earlier queued loads are unplugged and destroyed
                // when the batch starts.
                if (isCache)
                {
                    Uninstall_CacheLoadClips(cacheLoadQueueClipArray);
                }
            }

            var mainAnimator = Anim_GetAnimator(0);
            // A null animator stands for the main animator.
            if (animator == null)
            {
                animator = Anim_GetAnimator(0);
            }
            if (animator != mainAnimator)
            {
                action?.Invoke();
                return;
            }
            if (animator == null)
            {
                return;
            }
            if (Anim_IsAnimationClipExist(animator, clipName))
            {
                action?.Invoke();
                return;
            }

            loadClipInfo info = new loadClipInfo
            {
                assetName = assetName,
                action = action,
                clipName = clipName,
                animator = animator,
                isCache = isCache,
                isNotClearLoad = isNotClearLoad
            };
            // The queue is keyed by clip name, so a later request for the same clip replaces the
            // earlier entry, action included, and only the newest action will run.
            if (loadClipInfoQueue.ContainsKey(clipName))
            {
                loadClipInfoQueue[clipName] = info;
            }
            else
            {
                loadClipInfoQueue.Add(clipName, info);
            }

            // Only one queue coroutine runs; when it is already running, its loop picks up the new
            // entry.
            if (loadClipQueueCoroutine == null)
            {
                loadClipQueueCoroutine = mainAvatar.StartCoroutine(LoadAnimationClipQueueCoroutine());
            }
        }

        /// <summary>
        /// Takes the entry that the dictionary enumerates first, waits for its load to finish,
        /// removes it and repeats until the queue is empty. It then clears its own handle so the
        /// next add starts it again.
        /// </summary>
        System.Collections.IEnumerator LoadAnimationClipQueueCoroutine()
        {
            while (loadClipInfoQueue.Count > 0)
            {
                string clipName = loadClipInfoQueue.ElementAt(0).Value.clipName;
                string assetName = loadClipInfoQueue.ElementAt(0).Value.assetName;
                Action action = loadClipInfoQueue.ElementAt(0).Value.action;
                Animator animator = loadClipInfoQueue.ElementAt(0).Value.animator;
                bool isCache = loadClipInfoQueue.ElementAt(0).Value.isCache;
                // When the first entry is the one already recorded as loading, it waits one frame
                // before going on.
                if (curLoadQueueClipName == clipName && curLoadQueueClipAssetName == assetName)
                {
                    yield return null;
                }
                // A missing asset is logged and dropped, and its action never runs.
                if (!AssetManagement.AssetUtility.Contains(assetName))
                {
                    XLogger.WARNING_Format("XAvatarPart.LoadAnimatonClip load error name:{0}  loadAssetName:{1}{2}", clipName, assetName, " 资源不存在");
                    loadClipInfoQueue.Remove(clipName);
                }
                else
                {
                    curLoadQueueClipAssetName = assetName;
                    curLoadQueueClipName = clipName;
                    if (loadQueueSingleClipCoroutine != null)
                    {
                        mainAvatar.StopCoroutine(loadQueueSingleClipCoroutine);
                    }
                    // Yielding the started coroutine holds this loop until LoadAnimatonClip ends,
                    // so queued loads never overlap; the entry is removed afterwards by clip name.
                    yield return loadQueueSingleClipCoroutine = mainAvatar.StartCoroutine(LoadAnimatonClip(animator, clipName, assetName, action, true, isCache));
                    loadClipInfoQueue.Remove(clipName);
                }
            }
            loadClipQueueCoroutine = null;
        }

        /// <summary>
        /// Gets the clip from the raw cache or loads it asynchronously, records it in a tracking
        /// list and sets it as the override for the original clip named clipName. It then runs
        /// action and clears the load markers for its mode, queued or single. Load errors clear the
        /// markers without running action.
        /// </summary>
        public System.Collections.IEnumerator LoadAnimatonClip(Animator animator, string clipName, string assetName, Action action = null, bool isQueue = false, bool isCache = false)
        {
            string loadAssetName = assetName;
            if (string.IsNullOrEmpty(loadAssetName))
            {
                XLogger.WARNING_Format("XAvatarPart.LoadAnimatonClip loadAssetName IsNullOrEmpty clipName:{0},assetName:{1}", clipName, loadAssetName);
                Anim_LoadClear(isQueue);
                yield break;
            }
            if (!AssetManagement.AssetUtility.Contains(loadAssetName))
            {
                XLogger.WARNING_Format("XAvatarPart.LoadAnimatonClip load error name:{0}  loadAssetName:{1}{2}", clipName, loadAssetName, " 资源不存在");
                Anim_LoadClear(isQueue);
                yield break;
            }

            UnityEngine.AnimationClip clip = null;
            // A raw-cache hit skips the asynchronous load and the staleness check after it.
            if (AssetManagement.AssetCache.ContainsRawObject(loadAssetName))
            {
                clip = AssetManagement.AssetCache.GetRawObject<UnityEngine.AnimationClip>(loadAssetName);
            }

            if (!clip)
            {
                var async = AssetManagement.AssetUtility.LoadAsset<UnityEngine.AnimationClip>(loadAssetName);
                yield return async;
                // After the wait, the load gives up when a newer request has replaced both the
                // recorded asset name and clip name; the markers are left for that newer load.
                if (isQueue)
                {
                    if (curLoadQueueClipAssetName != loadAssetName && curLoadQueueClipName != clipName)
                    {
                        yield break;
                    }
                }
                else
                {
                    if (curLoadClipAssetName != loadAssetName && curLoadClipName != clipName)
                    {
                        yield break;
                    }
                }
                if (!string.IsNullOrEmpty(async.Error))
                {
                    XLogger.WARNING_Format("XAvatarPart.LoadAnimatonClip load error name:{0}  loadAssetName:{1}  {2}", clipName, loadAssetName, async.Error);
                    Anim_LoadClear(isQueue);
                    yield break;
                }
                clip = async.GetRawObject<UnityEngine.AnimationClip>();
            }

            // Uncached clips go into notCacheLoadClipArray, which only Anim_Release empties, while
            // cached clips go into the queue or single cache list, which the batch and check code
            // unload.
            if (clip != null && isCache == false)
            {
                AddCacheLoadClipAsset(notCacheLoadClipArray, animator, clipName, clip);
            }

            if (clip != null & isCache == true)
            {
                AddCacheLoadClipAsset(isQueue ? cacheLoadQueueClipArray : cacheLoadClipArray, animator, clipName, clip);
            }

            // Without an override controller the clip cannot be plugged in; it stays tracked and
            // action is not run.
            var controler = animator.runtimeAnimatorController as UnityEngine.AnimatorOverrideController;
            if (controler == null)
            {
                Anim_LoadClear(isQueue);
                yield break;
            }
            var list = ListPool<KeyValuePair<UnityEngine.AnimationClip, UnityEngine.AnimationClip>>.Get();
            controler.GetOverrides(list);
            if (list.Count <= 0)
            {
                ListPool<KeyValuePair<UnityEngine.AnimationClip, UnityEngine.AnimationClip>>.Release(list);
                Anim_LoadClear(isQueue);
                yield break;
            }

            // Override keys are the controller's original clips, so clipName must be the name of
            // the original clip the state uses.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Key.name == clipName)
                {
                    list[i] = new KeyValuePair<UnityEngine.AnimationClip, UnityEngine.AnimationClip>(list[i].Key, clip);
                    controler.ApplyOverrides(list);
                    ListPool<KeyValuePair<UnityEngine.AnimationClip, UnityEngine.AnimationClip>>.Release(list);
                    action?.Invoke();
                    Anim_LoadClear(isQueue);
                    yield break;
                }
            }
            // When no original clip has that name, action still runs even though nothing was
            // overridden.
            action?.Invoke();
            Anim_LoadClear(isQueue);
        }

        /// <summary>
        /// Clears the in-progress markers for one mode so the next request for the same clip is not
        /// taken as a duplicate.
        /// </summary>
        void Anim_LoadClear(bool isQueue)
        {
            if (isQueue)
            {
                loadQueueSingleClipCoroutine = null;
                curLoadQueueClipAssetName = null;
                curLoadQueueClipName = null;
            }
            else
            {
                loadSingleClipCoroutine = null;
                curLoadClipName = null;
                curLoadClipAssetName = null;
            }
        }

        /// <summary>
        /// A loaded clip together with the animator it was plugged into and the original clip name,
        /// so it can be unplugged from the right controller.
        /// </summary>
        struct cacheLoadClip
        {
            public Animator animator;
            public string clipName;
            public UnityEngine.AnimationClip clip;
        }

        /// <summary>
        /// A second entry for the same animator and clip name is ignored, so the first clip stays
        /// tracked and the newer one is not.
        /// </summary>
        void AddCacheLoadClipAsset(List<cacheLoadClip> array, Animator animator, string clipName, UnityEngine.AnimationClip clip)
        {
            foreach (var item in array)
            {
                if (item.animator == animator && item.clipName == clipName)
                {
                    return;
                }
            }
            cacheLoadClip info = new cacheLoadClip
            {
                animator = animator,
                clipName = clipName,
                clip = clip,
            };
            array.Add(info);
        }
        /// <summary>
        /// Unplugs and destroys each entry in order, then empties the list.
        /// </summary>
        void Uninstall_CacheLoadClips(List<cacheLoadClip> array)
        {
            for (int i = 0; i < array.Count; i++)
            {
                Uninstall_Clip(array[i]);
            }
            array.Clear();
        }

        void Uninstall_AllLoadClips()
        {
            Uninstall_CacheLoadClips(cacheLoadClipArray);
            Uninstall_CacheLoadClips(cacheLoadQueueClipArray);
            Uninstall_CacheLoadClips(notCacheLoadClipArray);
        }

        /// <summary>
        /// Sets the override for info.clipName back to null, then destroys the clip through the
        /// asset system with no delay. Entries without an animator are skipped, and when the
        /// controller is missing or has no overrides the clip is destroyed anyway.
        /// </summary>
        private void Uninstall_Clip(cacheLoadClip info)
        {
            if (info.animator == null)
            {
                return;
            }

            var controler = info.animator.runtimeAnimatorController as UnityEngine.AnimatorOverrideController;
            if (controler == null)
            {
                if (info.clip != null)
                {
                    AssetManagement.AssetUtility.DestroyAsset(info.clip, 0f);
                }
                info.animator = null;
                info.clip = null;
                info.clipName = null;
                return;
            }

            var list = ListPool<KeyValuePair<UnityEngine.AnimationClip, UnityEngine.AnimationClip>>.Get();
            controler.GetOverrides(list);
            if (list.Count <= 0)
            {
                ListPool<KeyValuePair<UnityEngine.AnimationClip, UnityEngine.AnimationClip>>.Release(list);
                if (info.clip != null)
                {
                    AssetManagement.AssetUtility.DestroyAsset(info.clip, 0f);
                }
                info.animator = null;
                info.clip = null;
                info.clipName = null;
                return;
            }

            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Key.name == info.clipName)
                {
                    list[i] = new KeyValuePair<UnityEngine.AnimationClip, UnityEngine.AnimationClip>(list[i].Key, null);
                    controler.ApplyOverrides(list);
                    ListPool<KeyValuePair<UnityEngine.AnimationClip, UnityEngine.AnimationClip>>.Release(list);
                    break;
                }
            }

            if (info.clip != null)
            {
                AssetManagement.AssetUtility.DestroyAsset(info.clip, 0f);
            }
            info.animator = null;
            info.clip = null;
            info.clipName = null;
        }

        /// <summary>
        /// Finds the override of the original clip "base_stand" and removes that name from the
        /// override clip's name; for example, an override named "hero_base_stand" gives "hero_".
        /// Returns an empty string when there is no animator, no override controller, no overrides
        /// or no such override.
        /// </summary>
        public string Anim_GetAnimatorNameType(Animator animator)
        {
            if (!animator)
            {
                return "";
            }
            var controler = animator.runtimeAnimatorController as UnityEngine.AnimatorOverrideController;
            if (!controler)
            {
                return "";
            }
            var list = ListPool<KeyValuePair<UnityEngine.AnimationClip, UnityEngine.AnimationClip>>.Get();
            controler.GetOverrides(list);
            if (list.Count <= 0)
            {
                ListPool<KeyValuePair<UnityEngine.AnimationClip, UnityEngine.AnimationClip>>.Release(list);
                return "";
            }
            foreach (var item in list)
            {
                if (item.Key.name == "base_stand" && item.Value != null)
                {
                    string baseName = item.Key.name;
                    return item.Value.name.Replace(baseName, "");
                }
            }
            return "";
        }

        /// <summary>
        /// This overload looks the animator up by part type and uses the first override that has a
        /// clip, whatever its original name, removing that original name from the override clip's
        /// name.
        /// </summary>
        public string Anim_GetAnimatorNameType(int patType)
        {
            var animator = Anim_GetAnimator(patType);
            if (!animator)
            {
                return "";
            }
            var controler = animator.runtimeAnimatorController as UnityEngine.AnimatorOverrideController;
            if (!controler)
            {
                return "";
            }
            var list = ListPool<KeyValuePair<UnityEngine.AnimationClip, UnityEngine.AnimationClip>>.Get();
            controler.GetOverrides(list);
            if (list.Count <= 0)
            {
                ListPool<KeyValuePair<UnityEngine.AnimationClip, UnityEngine.AnimationClip>>.Release(list);
                return "";
            }
            foreach (var item in list)
            {
                if (item.Value != null)
                {
                    string baseName = item.Key.name;
                    return item.Value.name.Replace(baseName, "");
                }
            }
            return "";
        }

        /// <summary>
        /// Returns the original clip name of the first override whose name matches the current
        /// layer-0 state, so only states named after their original clip are found. Returns null
        /// for any animator but the main one, or when nothing matches.
        /// </summary>
        private string Anim_GetCurrentAnimatorStateName(Animator animator)
        {
            var mainAnimator = Anim_GetAnimator(0);
            if (animator != mainAnimator)
            {
                return null;
            }

            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
            if (!animator)
            {
                return null;
            }
            var controler = animator.runtimeAnimatorController as UnityEngine.AnimatorOverrideController;
            if (!controler)
            {
                return null;
            }
            var list = ListPool<KeyValuePair<UnityEngine.AnimationClip, UnityEngine.AnimationClip>>.Get();
            controler.GetOverrides(list);
            if (list.Count <= 0)
            {
                ListPool<KeyValuePair<UnityEngine.AnimationClip, UnityEngine.AnimationClip>>.Release(list);
                return null;
            }
            foreach (var item in list)
            {
                if (info.IsName(item.Key.name))
                {
                    return item.Key.name;
                }
            }
            return null;
        }

        /// <summary>
        /// Works like the current-state lookup, but on the layer-0 state the animator is moving
        /// towards; the checks use it while IsInTransition is true.
        /// </summary>
        private string Anim_GetNextAnimatorStateName(Animator animator)
        {
            var mainAnimator = Anim_GetAnimator(0);
            if (animator != mainAnimator)
            {
                return null;
            }
            AnimatorStateInfo info = animator.GetNextAnimatorStateInfo(0);
            if (!animator)
            {
                return null;
            }
            var controler = animator.runtimeAnimatorController as UnityEngine.AnimatorOverrideController;
            if (!controler)
            {
                return null;
            }
            var list = ListPool<KeyValuePair<UnityEngine.AnimationClip, UnityEngine.AnimationClip>>.Get();
            controler.GetOverrides(list);
            if (list.Count <= 0)
            {
                ListPool<KeyValuePair<UnityEngine.AnimationClip, UnityEngine.AnimationClip>>.Release(list);
                return null;
            }
            foreach (var item in list)
            {
                if (info.IsName(item.Key.name))
                {
                    return item.Key.name;
                }
            }
            return null;
        }

        /// <summary>
        /// The normalized time's whole part counts finished loops, so 2.25 means a quarter of the
        /// way through the third loop. Returns 0 for any animator but the main one.
        /// </summary>
        private float Anim_GetCurrentAnimatorStateTime(Animator animator)
        {
            var mainAnimator = Anim_GetAnimator(0);
            if (animator != mainAnimator)
            {
                return 0f;
            }
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
            return info.normalizedTime;
        }

        /// <summary>
        /// Passed to recorderDone at the end of Anim_Bake.
        /// </summary>
        public float recorderStopTime { get; set; }
        /// <summary>
        /// Runs only while isPlaying. For each matching valid part it stops playback and recording,
        /// fires the stored trigger and integer and, unless the trigger is "rideTrigger", arms the
        /// missing-clip check. That check's callback rebinds, sets the parameters again and starts
        /// the record coroutine.
        /// </summary>
        void Anim_Bake()
        {
            if (!isPlaying || mainAvatarAnimators == null)
            {
                return;
            }
            foreach (var item in this.mainAvatarAnimators)
            {
                int avatarTag;
                if (XAvatar.typeToTag.TryGetValue(item.Key, out avatarTag))
                {
                    if (tag == -1 || (tag & avatarTag) == avatarTag)
                    {
                        if (Anim_ValidAmiator(item.Value))
                        {
                            // When checkClipExist is set and a matching part lacks that clip, the
                            // whole bake returns, so recorderDone is not called either.
                            if (!string.IsNullOrEmpty(checkClipExist))
                            {
                                if (!Anim_IsAnimationClipExist(item.Value, checkClipExist))
                                {
                                    return;
                                }
                            }

                            {
                                var animator = item.Value;
                                // Same capture as in Anim_PlayAnim, so the missing-clip check can
                                // restore the previous state.
                                string lastName = Anim_GetCurrentAnimatorStateName(item.Value);
                                float lastTime = Anim_GetCurrentAnimatorStateTime(item.Value);

                                animator.StopPlayback();
                                animator.StopRecording();

                                animator.SetTrigger(trigger);
                                animator.SetInteger(integer, integerValue);

                                if (trigger != UnityEngine.Animator.StringToHash("rideTrigger"))
                                {
                                    Anim_CheckAnimationClipIsNullEx(item.Value, () =>
                                    {
                                        // Rebind resets the animator's parameters, which is why
                                        // the trigger and integer are set again before recording
                                        // starts.
                                        item.Value.Rebind();

                                        item.Value.SetTrigger(trigger);
                                        item.Value.SetInteger(integer, integerValue);

                                        // Only one record coroutine is kept; a new bake replaces
                                        // the one that is running.
                                        if (recordCoroutine != null)
                                        {
                                            mainAvatar.StopCoroutine(recordCoroutine);
                                            recordCoroutine = null;
                                        }
                                        recordCoroutine = mainAvatar.StartCoroutine(Anim_StartRecording(item.Value, trigger, integer, integerValue));
                                    }, lastName, lastTime);
                                }
                            }
                        }
                    }
                }
            }

            // Called at once in this method, so it runs before any recording that the missing-clip
            // callback may start later.
            if (recorderDone != null)
            {
                recorderDone(this.recorderStopTime);
            }
        }

        /// <summary>
        /// Stores the trigger, integer parameter, tag mask, clip check and callback in the fields
        /// that Anim_Bake reads, resets the playing and record flags and the current time, then
        /// calls Anim_Play. Does nothing without mainAvatar or an animator map.
        /// </summary>
        public void Anim_Set(int trigger, int integer, int integerValue = 0, Action<float> recorderDone = null, int tag = -1, string checkClipExist = "")
        {
            if (mainAvatar)
            {
                if (mainAvatarAnimators == null)
                {
                    return;
                }
                isPlaying = false;
                this.trigger = trigger;
                this.integerValue = integerValue;
                this.integer = integer;
                this.checkClipExist = checkClipExist;
                this.tag = tag;
                this.currentTime = 0;
                this.recorderDone = recorderDone;
                this.isRecord = false;

                Anim_Play();
            }
        }


        /// <summary>
        /// Only acts while isRecord is set: it stores value as the current time and runs a manual
        /// update; otherwise the call is ignored.
        /// </summary>
        public void Anim_SetUpdateTime(float value)
        {
            if (this.isRecord)
            {
                this.currentTime = value;
                Anim_ManuaUpdate();
            }
        }

    }
}
