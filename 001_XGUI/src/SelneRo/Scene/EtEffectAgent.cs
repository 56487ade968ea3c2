/// <summary>
///   实体特效控制
/// </summary>

using UnityEngine;
using System.Collections.Generic;
using AssetManagement;
using SelneRo.Fight;

namespace SelneRo.Scene
{
    /// <summary>
    /// Loads, tracks and returns to a shared pool the effect objects attached to one entity.
    /// Effects are keyed by path, or by path plus a counter when repeats are allowed. Pool hits are
    /// set up at once, while misses are queued and finished through Update polling.
    /// </summary>
    public class EtEffectAgent
    {
        Transform mtransform;

        GameObjectPool et_pools;


        protected int layerNum = UnityEngine.LayerMask.NameToLayer("FightEffect");

        /// <summary>
        /// Pending asset loads; Update polls them and removes each one once it is done.
        /// </summary>
        protected List<MapftLoadWait> totalLoader = new List<MapftLoadWait>();

        class EtEffect
        {
            public string path;
            public string etkey;
            public GameObject gameObject;
        }
        Dictionary<string, EtEffect> totaoEfts = new Dictionary<string, EtEffect>();

        /// <summary>
        /// Keys whose load is in flight, so a second non-repeat request for the same path does not
        /// start another load.
        /// </summary>
        Dictionary<string, bool> loadingdic = new Dictionary<string, bool>();

        /// <summary>
        /// OnLoadDone reads this when each effect finishes loading, so it must be set before the
        /// load completes to affect that effect.
        /// </summary>
        public int m_belongType = 0;

        int etCount = 0;
        public EtEffectAgent(Transform trans)
        {
            et_pools = GopManager.Instance.TryGet(GopManager.Effect);
            mtransform = trans;
        }
        /// <summary>
        /// Maps the current quality level through the entity's belong type and applies the result
        /// to the effect, adding an ETQualityAgent to the root if it has none.
        /// </summary>
        protected void OnLoadDone(GameObject obj)
        {
            int showlevel = (int)QualityManager.currentLevel;
            showlevel = EffectQuality.GetShowLevel(m_belongType, showlevel);

            XEffectVisible v = obj.GetComponentInChildren<XEffectVisible>();
            if (v != null)
            {
                v.entityType = m_belongType;
                v.UpdateQaulity(showlevel);
            }

            ETQualityAgent quality = obj.GetComponent<ETQualityAgent>();
            if (quality == null)
            {
                quality = obj.AddComponent<ETQualityAgent>();
            }
            quality.belongType = m_belongType;
            quality.ShowByQuality(showlevel, false);
        }

        public string LoadEtfRes(string path, Transform boneObje = null, ActionX compleFun = null, bool worldSpace = false, bool breapt = false)
        {
            Transform parent = boneObje == null ? mtransform : boneObje;
            if (worldSpace)
                parent = SelneRo.Mapfting.MapFtingPro.instance.effectParent;

            EtEffect eftNode = null;
            string etKey = path;

            // Without repeats the path itself is the key, so at most one instance per path exists.
            // An effect that is still loading returns the key without running compleFun, and an
            // effect that is already loaded is reactivated and its callback is run at once.
            if (!breapt)
            {
                if (loadingdic.ContainsKey(etKey))
                    return etKey;

                if (totaoEfts.TryGetValue(etKey, out eftNode))
                {
                    eftNode.gameObject.SetActive(true);
                    if (compleFun != null)
                        compleFun();
                    return etKey;
                }
                else
                {
                    loadingdic.Add(etKey, true);
                }
            }
            else
            {
                // Each repeat gets its own key, e.g. the third repeat of "a.prefab" is
                // "a.prefab__3", and it bypasses loadingdic.
                etCount++;
                etKey = path + "__" + etCount;
            }

            eftNode = new EtEffect();
            eftNode.etkey = etKey;
            eftNode.path = path;
            if (string.IsNullOrEmpty(path) || !AssetUtility.Contains(path))
            {
                Debug.Log("[Entity Effect Loader] -> 资源不存在  " + path);
            }
            GameObject effectObj = et_pools.Get(path, false);
            if (effectObj == null)
            {
                // Pool miss: the load completes through Update polling, and the instance is
                // registered in totaoEfts only from this callback.
                MapftLoadWait work = new MapftLoadWait(path, typeof(GameObject));
                work.keys = etKey;
                work.onComplete = delegate (AssetInternalLoader load) {
                    if (loadingdic.ContainsKey(etKey))
                        loadingdic.Remove(etKey);
                    effectObj = load.Instantiate<GameObject>(parent);
                    if (effectObj != null)
                    {
                        effectObj.transform.SetParentOEx(parent);
                        if (worldSpace)
                        {
                            // World-space effects are parented under the shared effect parent, so
                            // they are placed at the entity's position once instead of following
                            // it.
                            effectObj.transform.position = mtransform.position;
                        }
                        effectObj.SetActive(true);
                        effectObj.transform.SetLayer(layerNum);

                        OnLoadDone(effectObj);

                        eftNode.gameObject = effectObj;
                        totaoEfts.Add(etKey, eftNode);

                        if (compleFun != null)
                            compleFun();
                    }
                };
                totalLoader.Add(work);
            }
            else
            {
                // The object is ready synchronously, so the in-flight mark added above is dropped.
                // In repeat mode no mark exists, and Remove simply returns false.
                loadingdic.Remove(etKey);
                eftNode.gameObject = effectObj;
                effectObj.transform.SetParentOEx(parent);
                if (worldSpace)
                {
                    effectObj.transform.position = mtransform.position;
                }
                effectObj.SetActive(true);
                effectObj.transform.SetLayer(layerNum);

                OnLoadDone(effectObj);

                if (compleFun != null)
                    compleFun();

                totaoEfts.Add(etKey, eftNode);
            }
            return etKey;
        }

        public GameObject GetEffect(string path)
        {
            EtEffect node = null;
            if (totaoEfts.TryGetValue(path, out node))
            {
                // Equals(null) is true for a destroyed Unity object, so an effect destroyed
                // elsewhere is reported as absent.
                if (!node.gameObject.Equals(null))
                {
                    return node.gameObject;
                }
            }
            return null;
        }
        public void RemoveEtfRes(string etKey)
        {
            // Dropping the pending wait stops this agent from polling it. The i-- keeps the next
            // element from being skipped after RemoveAt.
            for (int i = 0; i < totalLoader.Count; i++)
            {
                if (totalLoader[i].keys == etKey)
                {
                    totalLoader.RemoveAt(i);
                    i--;
                }
            }
            if (loadingdic.ContainsKey(etKey))
                loadingdic.Remove(etKey);

            EtEffect node = null;
            if (totaoEfts.TryGetValue(etKey, out node))
            {
                if (!node.gameObject.Equals(null))
                {
                    et_pools.Release(node.gameObject, node.path);
                }
                totaoEfts.Remove(etKey);
            }
        }

        public void RePlay(string etKey)
        {
            EtEffect node = null;
            if (totaoEfts.TryGetValue(etKey, out node))
            {
                // Turning the object off and on reruns OnDisable and OnEnable on its components,
                // which restarts effects that begin when enabled.
                node.gameObject.SetActive(false);
                node.gameObject.SetActive(true);
            }
        }

        public void Update()
        {
            for (int i = 0; i < totalLoader.Count; i++)
            {
                MapftLoadWait node = totalLoader[i];
                if (node.CheckDone())
                {
                    totalLoader.RemoveAt(i);
                    i--;
                }
            }
        }
        /// <summary>
        /// Returns every loaded effect to the pool and forgets pending loads, leaving the agent
        /// usable again; Clean also drops the transform.
        /// </summary>
        public void Reset()
        {
            totalLoader.Clear();

            foreach (KeyValuePair<string, EtEffect> node in totaoEfts)
            {
                et_pools.Release(node.Value.gameObject, node.Value.path);
            }

            totaoEfts.Clear();

            loadingdic.Clear();
        }
        public void Clean()
        {
            Reset();

            mtransform = null;
        }
    }
}
