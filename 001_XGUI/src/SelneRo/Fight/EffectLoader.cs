/*
 * Loads one effect prefab under a parent and recycles it through object pools keyed by path.
 * LoadRes tries the pool for the belong type, then a synchronous instantiate, and if both fail
 * parks an empty placeholder while an async load runs; Update is registered to poll pending loads
 * and unregisters once none remain. OnLoadDone marks completion and is the hook subclasses extend.
 * RcoverEffectObj hands objects back to the pools and clears every reference.
 */
using System.Collections.Generic;
using AssetManagement;
using UWA;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Profiling;
using SelneRo.Scene;
using SelneRo.Mapfting;
using SelneRo;
using System;
using SelneRo.Fight.Util;
namespace SelneRo.Fight {
    public class EffectLoader : MPObject {

        /// <summary>
        /// belongType: 0 - role effect,1 - skill effect
        /// </summary>
        protected int m_belongType = -1;
        protected int m_oldBelongType = -1;
        protected string curpath;
        protected bool isDone;
        protected List<MapftLoadWait> totalLoader = new List<MapftLoadWait>();
        protected int layerNum = LayerMask.NameToLayer("FightEffect");
        protected GameObject effectGameObject;

        protected virtual void OnLoadDone(GameObject obj)
        {
            isDone = true;
            effectGameObject = obj;
            mtransfrom.SetLayer(layerNum, true);
        }

        protected virtual string GetPoolName(int bType)
        {
            string result = string.Empty;
            // Type 0 uses the role effect pool; every other value, including -1, uses the general
            // effect pool.
            if (bType == 0)
            {
                result = GopManager.RoleEffect;
            }
            else
            {
                result = GopManager.Effect;
            }
            return result;
        }

        /// <summary>
        /// 加载资源
        /// </summary>
        /// <param name="path">加载路径</param>
        /// <param name="parent">加载目录</param>
        public void LoadRes(string path, Transform parent)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            // Same path: only reparent, and rerun OnLoadDone if the load finished so subclasses
            // reapply their settings.
            if (curpath == path)
            {
                mtransfrom.SetParentOEx(parent);
                if (isDone)
                {
                    OnLoadDone(effectGameObject);
                }
                return;
            }

            if (gameObject != null)
            {
                totalLoader.Clear();
                // Recycles the previous object under m_oldBelongType, the value the EffectQuality
                // setter last replaced.
                RcoverEffectObj(m_oldBelongType);
            }

            isDone = false;
            curpath = path;

            bool bempty = false;
            GameObject effectObj = GopManager.Instance.TryGet(GetPoolName(m_belongType)).Get(path, false);

            if (effectObj == null)
            {
                //序列化加载的情况还是不用gop
                effectObj = AssetCache.InstantiateObject<GameObject>(path, parent);
            }

            if (effectObj == null)
            {
                bempty = true;
                // The placeholder gives a transform to parent and position while the real prefab
                // loads asynchronously.
                effectObj = GopManager.Instance.TryGet(GopManager.Empty).Get("effect_empty", true);
                effectObj.name = "effect_empty";
                MapftLoadWait mapftLoader = new MapftLoadWait(path, typeof(GameObject));
                mapftLoader.onComplete = (loadf) =>
                {
                    // Skips the result if the placeholder was destroyed meanwhile; on a load error
                    // nothing is done and isDone stays false.
                    if (effectObj == null || effectObj.Equals(null))
                        return;

                    if (string.IsNullOrEmpty(loadf.Error))
                    {
                        // Created under the placeholder, so OnLoadDone gets the child:
                        // effectGameObject is the real effect while gameObject remains the
                        // placeholder.
                        GameObject insObj = loadf.Instantiate<GameObject>(effectObj.transform);
                        if (insObj != null)
                        {
                            insObj.SetActive(true);
                            insObj.transform.SetParentOEx(this.mtransfrom);
                            OnLoadDone(insObj);
                        }
                        else
                        {
                            Debug.Log("[Effect Loader] 实例化错误 " + path);
                        }
                    }
                };

                totalLoader.Add(mapftLoader);
                // Registers Update with the frame loop only once; a nonzero updateNum means it is
                // already registered.
                if (updateNum == 0)
                {
                    updateNum = FightFrameUtil.instance.AddEvent(Update);
                }
            }

            gameObject = effectObj;
            mtransfrom = effectObj.GetComponent<Transform>();
            mtransfrom.SetParentOEx(parent);
            // Pool and synchronous hits finish here; the placeholder path waits for the async
            // callback.
            if (!bempty)
            {
                OnLoadDone(gameObject);
            }
        }

        protected override void Update(float deltaTime, float time)
        {
            for (int i = 0; i < totalLoader.Count; i++)
            {
                if (totalLoader[i].CheckDone())
                {
                    // Stepping i back keeps the next entry from being skipped after a removal.
                    totalLoader.RemoveAt(i);
                    i--;
                }
            }

            if (totalLoader.Count == 0)
            {
                RemoveFrame();
            }
        }

        /// <summary>
        /// 特效死亡
        /// </summary>
        public override void Dead()
        {
            if (mtransfrom != null)
            {
                // Parks the object under the shared dead node and hides it; it stays held by this
                // loader until Dispose or the next LoadRes.
                mtransfrom.SetParentOEx(MapFtingPro.instance.effectDead);
                gameObject.SetActive(false);
            }
        }

        public override void Live(bool lanuchUpdate = true)
        {
        }

        public virtual void Reset()
        {

        }

        protected virtual void RcoverEffectObj(int btype)
        {
            // Pool and synchronous loads set isDone at once, so the not-done branch only sees a
            // placeholder whose load is pending or failed.
            if (isDone)
            {
                GopManager.Instance.TryGet(GetPoolName(btype)).Release(effectGameObject, curpath);
                if (gameObject.name == "effect_empty")
                {
                    GopManager.Instance.TryGet(GopManager.Empty).Release(gameObject, "effect_empty");
                }
            }
            else if (gameObject != null)
            {
                GopManager.Instance.TryGet(GopManager.Empty).Release(gameObject, "effect_empty");
            }

            effectGameObject = null;
            gameObject = null;
            mtransfrom = null;
            // curpath is cleared so a later LoadRes of the same path loads afresh instead of just
            // reparenting.
            curpath = null;
        }

        /// <summary>
        /// 回收特效
        /// </summary>
        public override void Dispose()
        {
            RemoveFrame();
            // Frame polling stops and pending loads are dropped before recycling, so they are no
            // longer polled here.
            totalLoader.Clear();
            RcoverEffectObj(m_belongType);
            Reset();
            isDone = false;
        }
    }
}
