/*
 * Extends the avatar agent with animation. It loads an animator controller, fills an override
 * controller's clips from an animation pack or from single clip files, then loads the part and
 * gives the part's root an Animator running that controller. Each asset request is a MapftLoadWait
 * held in totalLoader, and it advances only while Update polls it, so the chain needs Update
 * called each frame. The agent also keeps follower parts that orbit its parent's parent transform
 * at a followed bone's height; they move in a late-frame callback that the first FllowBone call
 * registers with FightLateFrame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AssetManagement;
using UnityEngine;
using SelneRo.Fight.Util;
using SelneRo.Mapfting;

namespace SelneRo.Scene
{

    public class EtAvatarAnimAgent : EtAvatarAgent
    {
        /// <summary>
        /// Pending asset loads, polled and removed by Update. RemovePart drops those whose type
        /// field matches its part type.
        /// </summary>
        protected List<MapftLoadWait> totalLoader = new List<MapftLoadWait>();

        public EtAvatarAnimAgent(Transform pt, int entityType)
        : base(pt, entityType)
        {

        }

        /// <summary>
        /// Animator state name set by the caller and handed to every follower each late frame.
        /// "Run", "Jump" and "Jump2" change how followers move.
        /// </summary>
        public string stateName = String.Empty;

        private void LoadAnims(string[] animpthes, int type, string skeleton, string mesh, int attachPartType = -1, string attachBoneName = null, AnimatorOverrideController overrideController = null, AnimationClipOverrides clipOverrides = null, ActionX complete = null)
        {
            // The array is copied to a list because LoadPartAnimAsync removes each path as it
            // loads it.
            LoadPartAnimAsync(animpthes.ToList(), clipOverrides, type, delegate
              {
                  LoadAimAsyncDone(type, skeleton, mesh, attachPartType, attachBoneName, overrideController, clipOverrides, complete);
              });
        }
        private void LoadAimAsyncDone(int type, string skeleton, string mesh, int attachPartType = -1, string attachBoneName = null, AnimatorOverrideController overrideController = null, AnimationClipOverrides clipOverrides = null, ActionX complete = null)
        {
            // Runs the base part load. When either path is missing from AssetUtility this callback
            // never runs, so complete and CheckFllow are skipped.
            LoadPartAsync(type, skeleton, mesh, attachPartType, attachBoneName, delegate
            {
                XAvatarPart xAvarTmp = GetPart(type);
                // The Animator goes on the skeleton root when there is one, otherwise on the mesh
                // root. With neither root, no controller is attached but complete still runs.
                Transform trsfm = xAvarTmp != null ? xAvarTmp.transformSkeleton : null;
                if (trsfm == null)
                    trsfm = xAvarTmp != null ? xAvarTmp.transformMesh : null;
                if (trsfm != null)
                {
                    var anim = trsfm.gameObject.GetComponent<Animator>();
                    if (anim == null)
                        anim = trsfm.gameObject.AddComponent<Animator>();
                    anim.runtimeAnimatorController = overrideController;
                    overrideController.ApplyOverrides(clipOverrides);
                    clipOverrides.Clear();
                }
                if (complete != null && !isResetEx)
                {
                    complete.Invoke();
                }
                // The part just loaded may be a follower or the part holding its bone, so follower
                // bindings are refreshed after each load.
                CheckFllow();
            });
        }
        public void LoadAnimAndPartAsync(string controPath, string anims, string aniPstr, int type, string skeleton, string mesh, int attachPartType = -1, string attachBoneName = null, ActionX complete = null)
        {

            // aniPstr lists clip names joined by '+', and each clip's override key is the text
            // after its last '_'. For example, "npc_Idle+npc_Run" gives the keys Idle and Run.
            var animpthes = aniPstr.Split('+');
            isResetEx = false;
            int resetExAtStart = resetExCount;
            ActionX animcomplete = complete;
            // The wrapper compares against the counter captured now, so a ResetEx or Reset before
            // completion silences complete.
            complete = delegate { if (resetExAtStart == resetExCount) animcomplete?.Invoke(); };
            AnimatorOverrideController overrideController = new AnimatorOverrideController();
            var wait = new MapftLoadWait(controPath, typeof(RuntimeAnimatorController));
            wait.type = type;
            wait.onComplete = (AssetInternalLoader load) =>
            {
                RuntimeAnimatorController runc = load.GetRawObject<RuntimeAnimatorController>();
                // When the controller fails to load, nothing more happens for this request and
                // complete never runs.
                if (runc != null)
                {
                    overrideController.runtimeAnimatorController = runc;
                    // Sized to the controller's override count and filled by GetOverrides with its
                    // current pairs, which the clip loads then overwrite by key.
                    AnimationClipOverrides clipOverrides = new AnimationClipOverrides(overrideController.overridesCount);
                    overrideController.GetOverrides(clipOverrides);

                    var fpath = AssetManager.Instance.GetAssetPathAlName(anims);
                    // With no pack name, or one that AssetManager cannot resolve to a path, the
                    // clips load as separate files instead.
                    if (!string.IsNullOrEmpty(anims) && !string.IsNullOrEmpty(fpath))
                    {
                        // Only one pack is kept per agent; the previous one is destroyed before
                        // another loads.
                        if(animAspack != null)
                        {
                            AssetCache.DestroyAsset(animAspack);
                            animAspack = null;
                        }
                        var loadert = new MapftLoadWait(anims, typeof(AnimationPack));
                        loadert.type = type;
                        loadert.onComplete = (AssetInternalLoader load2) =>
                        {
                            animAspack = load2.GetRawObject<AnimationPack>();
                            // A failed, null or empty pack falls back to loading each clip as its
                            // own file.
                            if (string.IsNullOrEmpty(load2.Error) && animAspack != null && animAspack.Count > 0)
                            {
                                for (int i = 0; i < animpthes.Length; i++)
                                {
                                    var pesrts = animpthes[i].Split('_');
                                    var ifc = pesrts[pesrts.Length - 1];
                                    // Here the key comes from the requested name; in
                                    // LoadPartAnimAsync it comes from the loaded clip's own name.
                                    clipOverrides[ifc] = animAspack.GetClip(animpthes[i]);
                                }
                                overrideController.ApplyOverrides(clipOverrides);
                                clipOverrides.Clear();
                                LoadAimAsyncDone(type, skeleton, mesh, attachPartType, attachBoneName, overrideController, clipOverrides,complete);
                            }
                            else
                            {
                                LoadAnims(animpthes, type, skeleton, mesh, attachPartType, attachBoneName, overrideController, clipOverrides,complete );
                            }
                        };
                        totalLoader.Add(loadert);
                    }
                    else
                    {
                        LoadAnims(animpthes, type, skeleton, mesh, attachPartType, attachBoneName, overrideController, clipOverrides, complete);
                    }
                }
            };
            totalLoader.Add(wait);
        }

        /// <summary>
        /// The last animation pack loaded, destroyed through AssetCache when it is replaced or on
        /// Reset.
        /// </summary>
        private AnimationPack animAspack = null;

        private void LoadPartAnimAsync(List<string> animpthes, AnimationClipOverrides clips, int type, ActionX complete = null)
        {
            // Loads clips strictly one after another: each completion stores its clip and starts
            // the next load. complete runs after the last clip, or at once for an empty list.
            if (animpthes.Count > 0)
            {
                string path = animpthes[0] + ".anim";
                animpthes.RemoveAt(0);
                var wait = new MapftLoadWait(path, typeof(AnimationClip));
                wait.type = type;
                wait.onComplete = (AssetInternalLoader load) =>
                {
                    var animcp = load.GetRawObject<AnimationClip>();
                    // A clip that fails to load is skipped and the chain carries on.
                    if (animcp != null)
                    {
                        var pesrts = animcp.name.Split('_');
                        var ifc = pesrts[pesrts.Length - 1];
                        clips[ifc] = animcp;
                    }

                    if (animpthes.Count > 0)
                    {
                        LoadPartAnimAsync(animpthes, clips, type, complete);
                    }
                    else
                    {
                        if (complete != null)
                        {
                            complete();
                        }
                    }
                };
                totalLoader.Add(wait);
            }
            else
            {
                if (complete != null)
                {
                    complete();
                }
            }
        }

        /// <summary>
        /// Followers keyed by the part type that moves; each entry names the part and bone it
        /// orbits.
        /// </summary>
        private Dictionary<int, EtFllowPart> fllowBoneParts;

        public void SuspendFllow(int partType, bool bstop, float time = 2)
        {
            if (fllowBoneParts == null) return;
            EtFllowPart fllowPart = null;
            if (fllowBoneParts.TryGetValue(partType, out fllowPart))
            {
                fllowPart.suspend = bstop;
                // The resume time is absolute: with time 2 at Time.time 10, the follower stays
                // still until after 12. Passing false clears suspend at once.
                fllowPart.suspendTime = time + Time.time;
            }
        }
        public void FllowBone(int partType, int fllowPartType, string fllowBoneName, float rotateSpeed = 2f, float distance = 2)
        {
            if (fllowBoneParts == null)
            {
                fllowBoneParts = new Dictionary<int, EtFllowPart>();
            }
            EtFllowPart fllowPart = null;
            if (!fllowBoneParts.TryGetValue(partType, out fllowPart))
            {
                fllowPart = new EtFllowPart();
                fllowPart.partType = partType;
                fllowBoneParts.Add(partType, fllowPart);
            }
            fllowPart.rotateSpeed = rotateSpeed;
            fllowPart.distance = distance;
            // The orbit center is the transform above this agent's parent, not the parent itself.
            fllowPart.targett = parent.parent;
            fllowPart.fllowPartType = fllowPartType;
            fllowPart.fllowBoneName = fllowBoneName;
            CheckFllow();
            // laterFrameid 0 means no late-frame callback is registered, so repeated calls
            // register only one.
            if (laterFrameid == 0)
                laterFrameid = FightLateFrame.instance.AddEvent(LateUpdate, true);
        }
        private void CheckFllow()
        {
            if (fllowBoneParts == null) return;
            var iter = fllowBoneParts.GetEnumerator();
            while (iter.MoveNext())
            {
                // An entry stays unbound until a later call when its two parts are not both
                // present or its own part has no root yet.
                XAvatarPart xAvarTmp = GetPart(iter.Current.Value.partType);
                XAvatarPart bXAvar = GetPart(iter.Current.Value.fllowPartType);
                if (xAvarTmp != null && bXAvar != null)
                {
                    iter.Current.Value.client = xAvarTmp.transformSkeleton != null ? xAvarTmp.transformSkeleton : xAvarTmp.transformMesh;
                    if (iter.Current.Value.client == null) continue;
                    Transform fllowbone = bXAvar.GetBone(iter.Current.Value.fllowBoneName);
                    if (fllowbone == null)
                        fllowbone = bXAvar.GetBone("xinxidian");
                    iter.Current.Value.targetBone = fllowbone;
                    // The follower is moved under entityFllowPart, out of the avatar hierarchy.
                    // Its position is then set in world space, and its visibility is handled here
                    // and in SetVisible.
                    iter.Current.Value.client.SetParentOEx(MapFtingPro.instance.entityFllowPart);


                    iter.Current.Value.client.SetActive(bVisible);
                }
            }
        }
        public void ImmediFllow()
        {
            if (fllowBoneParts != null && fllowBoneParts.Count > 0)
            {
                var iter = fllowBoneParts.GetEnumerator();
                while (iter.MoveNext())
                {
                    // Snaps each follower's center to the orbit target without waiting for the
                    // next late frame.
                    iter.Current.Value.ImmediFllow();
                }
            }
        }
        public void Update()
        {
            var time = FtTime.time;
            var deltaTime = FtTime.deltaTime;
            Update(deltaTime, time);
        }
        int laterFrameid = 0;
        private void LateUpdate(float deltaTime, float time)
        {
            // Hidden agents skip follower motion entirely, and each follower gets the current
            // stateName before moving.
            if (bVisible && fllowBoneParts != null && fllowBoneParts.Count > 0)
            {
                var iter = fllowBoneParts.GetEnumerator();
                while (iter.MoveNext())
                {
                    iter.Current.Value.clientStateName = stateName;
                    iter.Current.Value.Update(deltaTime, time);
                }
            }
        }
        protected void Update(float deltaTime, float time)
        {
            // Done loaders are removed in place with the index stepped back, so the next one is
            // not skipped. Count is read on each pass, so loaders appended while the loop runs are
            // polled too.
            if (totalLoader.Count <= 0) return;
            for (int i = 0; i < totalLoader.Count; i++)
            {
                if (totalLoader[i].CheckDone())
                {
                    totalLoader.RemoveAt(i);
                    i--;
                }
            }
        }

        public override bool ShowModel(int type)
        {
            if (base.ShowModel(type))
            {
                // A model switch drops pending loads and all followers, while laterFrameid keeps
                // its registration.
                totalLoader.Clear();
                if (fllowBoneParts != null)
                    fllowBoneParts.Clear();
                return true;
            }
            return false;
        }

        public override void RemovePart(int type)
        {
            base.RemovePart(type);
            for (int i = 0; i < totalLoader.Count; i++)
            {
                if (totalLoader[i].type == type)
                {
                    totalLoader.RemoveAt(i);
                    i--;
                }
            }
            // Only a follower keyed by this type is removed; followers orbiting a bone in this
            // part stay. The late-frame callback is unregistered once no follower is left.
            if (fllowBoneParts != null && fllowBoneParts.ContainsKey(type))
            {
                fllowBoneParts.Remove(type);
                if (fllowBoneParts.Count == 0)
                {
                    RemoveLateFrame();
                }
            }
        }
        private void RemoveLateFrame()
        {
            if(laterFrameid != 0)
                FightLateFrame.instance.Remove(laterFrameid);
            laterFrameid = 0;
        }

        public override void SetVisible(bool bol)
        {
            base.SetVisible(bol);

            // Followers sit outside the avatar hierarchy, so hiding the avatar alone does not hide
            // them.
            if (fllowBoneParts != null)
            {
                var iter = fllowBoneParts.GetEnumerator();
                while (iter.MoveNext())
                {
                    if (iter.Current.Value.client != null)
                        iter.Current.Value.client.SetActive(bol);
                }
            }
        }
        public override void Reset()
        {
            base.Reset();

            if(animAspack != null)
            {
                AssetCache.DestroyAsset(animAspack);
            }
            animAspack = null;
            totalLoader.Clear();
            if (fllowBoneParts != null)
                fllowBoneParts.Clear();
            RemoveLateFrame();
        }
        /// <summary>
        /// Moves one follower around a center point in the XZ plane at a fixed distance. In most
        /// states y comes from the followed bone's height.
        /// </summary>
        internal class EtFllowPart
        {
            public int partType;
            public int fllowPartType;
            public string fllowBoneName;
            public Transform client;
            public Transform targetBone;
            public Transform targett;
            public float rotateSpeed = 2f;
            public float distance = 2f;
            public bool immediately = false;
            public string clientStateName = string.Empty;
            /// <summary>
            /// Vector3.zero doubles as not-yet-set, so the first update snaps the center to the
            /// target.
            /// </summary>
            private Vector3 centerPos = Vector3.zero;
            private float curAngle;
            /// <summary>
            /// dirNum sets the orbit direction (1 or -1). multiple scales the speed: 2 while
            /// running, 0 on a frame where the angle is held, 1 otherwise.
            /// </summary>
            private int dirNum = 1;
            private float multiple = 1f;
            private float randomNum;
            public bool suspend = false;
            public float suspendTime = 2;
            public void Update(float deltaTime, float time)
            {
                // While suspended the follower does not move; suspend clears on the first update
                // after Time.time passes suspendTime.
                if (suspend)
                {
                    if (Time.time > suspendTime)
                    {
                        suspend = false;
                    }
                    return;
                }


                if (this.client == null || this.targett == null || this.targetBone == null) return;
                if (centerPos == Vector3.zero)
                {
                    centerPos = this.targett.position;
                }
                if (immediately)
                {
                    centerPos = this.targett.position;
                    centerPos.y = this.targetBone.position.y;
                }
                else if (clientStateName == "Run")
                {
                    // In Run the center lerps toward the target at five times the idle rate and
                    // keeps the target's y rather than the bone height. A value from 1 to 359 is
                    // drawn once per run, and above 180 the orbit reverses.
                    centerPos = Vector3.Lerp(centerPos, this.targett.position, deltaTime * 5);
                    if (randomNum == 0)
                        randomNum = UnityEngine.Random.Range(1, 360);
                    if (randomNum > 180)
                        dirNum = -1;
                    else
                        dirNum = 1;
                    multiple = 2;
                    // When the floored remainder of curAngle by randomNum is 0, multiple is 0 and
                    // the angle does not advance this frame.
                    if (Mathf.Floor(this.curAngle % randomNum) == 0)
                        multiple = 0f;
                }
                else
                {
                    if (clientStateName == "Jump" || clientStateName == "Jump2")
                    {
                        centerPos = this.targett.position;
                    }
                    else
                    {
                        centerPos = Vector3.Lerp(centerPos, this.targett.position, deltaTime);
                    }
                    centerPos.y = this.targetBone.position.y;
                    // Leaving Run flips the direction once and clears randomNum, so the next run
                    // draws a new value.
                    if (randomNum != 0)
                    {
                        dirNum = -1 * dirNum;
                        randomNum = 0;
                    }
                    multiple = 1;
                }
                // For example, rotateSpeed 2, deltaTime 0.02, dirNum 1 and multiple 1 add 0.04
                // degrees, and the constant converts degrees to radians. With distance 2 at angle
                // 0, the follower sits 2 units along +x from the center.
                curAngle += rotateSpeed * deltaTime * dirNum * multiple;
                var angle = curAngle * 0.0174532924F;

                var x = centerPos.x + Mathf.Cos(angle) * distance;
                var z = centerPos.z + Mathf.Sin(angle) * distance;
                this.client.position = new Vector3(x, centerPos.y, z);
            }
            public void ImmediFllow()
            {
                // Uses the target's x and z with the bone's height, the same center that
                // immediately mode sets every frame.
                if (this.targett != null && this.targetBone != null)
                {
                    centerPos = this.targett.position;
                    centerPos.y = this.targetBone.position.y;
                }
            }
        }
    }
}
