/*
 * Keeps static pools of PEffect objects: active effects are stored by id under a "PEffect_Actives"
 * parent, and retired ones sit under "PEffect_Cache" for reuse. Initialize must run first; it
 * builds the persistent root and subscribes to quality changes. PlayEffect reuses a cached effect
 * with the same asset name or builds a new one, then registers it under a fresh id. The single
 * instance's LateUpdate advances every active effect and moves ended ones into the cache. After
 * each ended effect it raises onEffectFinish. It also counts which entities have visible effects,
 * and IsCullingVisible uses that count to limit how many entities show effects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PelviZa
{
    public class PEffectManager : MonoBehaviour
    {
        private static int s_GUID = 0;
        public static Action<int> onEffectFinish;
        public static Action<int> onEffectCreate;

        /// <summary>
        /// Pre-increment, so the first id is 1. Ids are never reused, even when a cached effect is
        /// played again.
        /// </summary>
        private static int GetGUID() { return ++s_GUID; }

        /// <summary>
        /// Must be filled by other code before the int overload of PlayEffect can resolve ids.
        /// </summary>
        public static Dictionary<int, string> effectId2AssetName = new Dictionary<int, string>();

        private static Transform s_Transform;
        private static Transform s_Actives;
        private static Transform s_Cache;
        private static bool s_IsInit = false;
        private static PEffectManager m_Instance;
        /// <summary>
        /// Active effects by id. The loops below walk it by position through mList.Count and
        /// GetValue.
        /// </summary>
        private static DictionaryExt<int, PEffect> m_EffectMap = new DictionaryExt<int, PEffect>();
        private static List<PEffect> m_CacheEffectList = new List<PEffect>();
        public static List<PEffect> cacheEffectList { get { return m_CacheEffectList; } }
        public static int currentEntityVisibleCount { get; private set; }
        /// <summary>
        /// -1 turns entity culling off.
        /// </summary>
        public static int maxEntityVisibleCount = -1;

        private static List<int> m_ListTemp = new List<int>();
        /// <summary>
        /// Entities that currently have live, visible effects, keyed by entity id. It is rebuilt in
        /// every LateUpdate.
        /// </summary>
        private static Dictionary<int, int> m_EntityEffectCount = new Dictionary<int, int>();

        /// <summary>
        /// Repeat calls return at once because of s_IsInit.
        /// </summary>
        public static void Initialize()
        {
            if (s_IsInit)
            {
                return;
            }
            s_IsInit = true;
            s_Transform = (new GameObject("PEffectManager")).transform;
            m_Instance = s_Transform.AddComponent<PEffectManager>();

            s_Actives = (new GameObject("PEffect_Actives")).transform;
            s_Actives.SetParentOEx(s_Transform);

            s_Cache = (new GameObject("PEffect_Cache")).transform;
            s_Cache.SetParentOEx(s_Transform);

            DontDestroyOnLoad(s_Transform.gameObject);

            //品质变更
            QualityManager.onChange += GlobalQualityOnChange;
        }

        /// <summary>
        /// Each active and cached effect gets Quality_OnChange, and split-prefab effects also
        /// release their loader and quality resources. An exception ends the pass early and is
        /// logged.
        /// </summary>
        private static void GlobalQualityOnChange(QualityManager.QualityLevel last, QualityManager.QualityLevel cur)
        {
            try
            {
                int len = m_EffectMap.mList.Count;
                PEffect effect = null;
                for (int index = 0; index < len; index++)
                {
                    effect = m_EffectMap.GetValue(index);
                    effect.Quality_OnChange();
                    if (effect.useSplitPrefab)
                    {
                        effect.Loader_Release();
                        effect.Quality_Release();
                    }
                }

                len = m_CacheEffectList.Count;
                for (int index = 0; index < len; index++)
                {
                    m_CacheEffectList[index].Quality_OnChange();
                    if (m_CacheEffectList[index].useSplitPrefab)
                    {
                        m_CacheEffectList[index].Loader_Release();
                        m_CacheEffectList[index].Quality_Release();
                    }
                }
            }
            catch (Exception ex)
            {
                XLogger.ERROR(ex);
            }
        }

        /// <summary>
        /// Linear search. The first cached effect with a matching asset name is taken out of the
        /// cache and returned, or null when there is none.
        /// </summary>
        private static PEffect GetCacheEffect(string assetName)
        {
            PEffect effect = null;
            int len = cacheEffectList.Count;
            for (int i = 0; i < len; i++)
            {
                if (cacheEffectList[i].assetName == assetName)
                {
                    effect = cacheEffectList[i];
                    cacheEffectList.RemoveAt(i);
                    break;
                }
            }
            return effect;
        }

        /// <summary>
        /// Unknown ids are logged and return null.
        /// </summary>
        public static PEffect PlayEffect(int effectId, int entityId = -1)
        {
            string key;
            if (false == effectId2AssetName.TryGetValue(effectId, out key))
            {
                XLogger.ERROR_Format("PEffectManager.PlayEffect 无此特效资源请将此id增加到转换表 effectId = {0}  entityId = {1}", effectId, entityId);
                return null;
            }
            return PlayEffect(key,entityId);
        }
        
        public static PEffect PlayEffect(string assetName, int entityId = -1)
        {
            // A reused effect still gets a new id, and null is passed because it keeps its
            // existing GameObject.
            int effectId = GetGUID();
            //缓存至活动
            PEffect effect = GetCacheEffect(assetName);
            if (null != effect)
            {
                effect.isCullingVisible = IsCullingVisible(entityId);

                effect.SetBaseData(effectId, entityId, assetName, null);
                effect.transform.SetParentOEx(s_Actives);
                effect.Init();
                m_EffectMap.Add(effectId, effect);
                return effect;
            }
            else
            {
                effect = new PEffect();
                effect.isCullingVisible = IsCullingVisible(entityId);
                try
                {
                    // A fresh GameObject, named after the asset, is made only when the new effect
                    // has none. If this block throws, the error is logged and the effect is
                    // returned without being registered.
                    var temp = effect.gameObject ?? new GameObject();
                    temp.name = assetName;
                    effect.SetBaseData(effectId, entityId, assetName, temp);
                    effect.transform.SetParentOEx(s_Actives);
                    effect.Init();
                    m_EffectMap.Add(effectId, effect);
                }
                catch (Exception ex)
                {
                    XLogger.ERROR_Format("PEffectManager.PlayEffect  {0}", ex.ToString());
                }
            }
            return effect;
        }

        public static PEffect PlayLineEffect(string assetName, int Enitiy1, int Enitiy2, string BoneName1, string BoneName2,
            float originalL = 5f,
            bool alpha = false,
            int entityId = -1)
        {
            int effectId = GetGUID();
            PEffect effect = PlayEffect(assetName, entityId);
            effect.SetLineRenderData(Enitiy1, Enitiy2, BoneName1, BoneName2, originalL, alpha);
            return effect;
        }

        /// <summary>
        /// Returns false for ids that are not active. Otherwise the effect is parked in the cache
        /// rather than destroyed. Its expiry is the whole seconds of the current time plus 10: at
        /// Time.time 12.7 it becomes 22, or -1 for effects that must not be destroyed.
        /// </summary>
        public static bool DeleteEffect(int id)
        {
            PEffect effect;
            if (false == m_EffectMap.TryGetValue(id, out effect))
            {
                return false;
            }
            // Read before ReleaseCache, which clears the flag for the effect's next use.
            bool dontDestroy = effect.isDontDestroy;
            effect.ReleaseCache();
            effect.destroyTime = dontDestroy ? -1 : (int)Time.time + 10;
            cacheEffectList.Add(effect);
            effect.transform.SetParent(s_Cache);
            effect.gameObject.SetActive(false);
            m_EffectMap.Remove(id);
            return true;
        }

        void LateUpdate()
        {
            // The count is read before the loop, which is then walked by position.
            int len = m_EffectMap.mList.Count;

            if(m_EntityEffectCount.Count > 0)
            {
                m_EntityEffectCount.Clear();
            }

            // On every fifth frame at most one expired cached effect is disposed; the break also
            // stops the loop right after RemoveAt.
            if (Time.frameCount % 5 == 0)
            {
                for (int i = 0; i < cacheEffectList.Count; i++)
                {
                    if (!cacheEffectList[i].isDontDestroy && Time.time >= cacheEffectList[i].destroyTime)
                    {
                        cacheEffectList[i].Dispose();
                        cacheEffectList.RemoveAt(i);
                        break;
                    }
                }
            }

            if (m_EffectMap.Count < 1)
            {
                return;
            }
            if (m_ListTemp.Count > 0)
            {
                m_ListTemp.Clear();
            }

            float dt = Time.deltaTime;
            PEffect effect = null;
            // Ended effects are only collected here, because DeleteEffect removes entries from the
            // map that this loop is walking.
            for (int index = 0; index < len; index++)
            {
                effect = m_EffectMap.GetValue(index);
                effect.Update(dt);

                if (effect.isEnd)
                {
                    m_ListTemp.Add(effect.effectId);
                }
                else
                {
                    //统计entity特效数
                    if (effect.entityId > 1 && effect.isCullingVisible)
                    {
                        if(m_EntityEffectCount.ContainsKey(effect.entityId) == false)
                        {
                            m_EntityEffectCount.Add(effect.entityId, 0);
                        }
                        else
                        {
                            m_EntityEffectCount[effect.entityId]++;
                        }
                    }
                }
            }

            if (m_ListTemp.Count > 0)
            {
                // Each effect is retired before its finish callback runs. A throwing callback is
                // logged and does not stop the remaining ids.
                foreach (int id in m_ListTemp)
                {
                    DeleteEffect(id);
                    if (onEffectFinish != null)
                    {
                        try
                        {
                            onEffectFinish(id);
                        }
                        catch (Exception ex)
                        {
                            XLogger.ERROR(ex.ToString());
                        }
                    }
                }
                m_ListTemp.Clear();
            }
        }

        /// <summary>
        /// Ids of 1 or below are always visible, and so is everything when the cap is -1. Otherwise
        /// an entity is visible if fewer entities than the cap are counted or it is already
        /// counted. For example, with a cap of 3 and entities 5, 8 and 9 counted, entity 8 passes
        /// and entity 12 does not. The counts come from the most recent LateUpdate.
        /// </summary>
        public static bool IsCullingVisible(int entityId)
        {
            if(entityId <= 1)
            {
                return true;
            }

            if (maxEntityVisibleCount == -1)
            {
                return true;
            }

            if(m_EntityEffectCount.Count < maxEntityVisibleCount || m_EntityEffectCount.ContainsKey(entityId) == true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Raises onEffectCreate for the given id. Listener exceptions are logged rather than
        /// passed on.
        /// </summary>
        public static void CallCreateEvent(int effectId)
        {
            if(onEffectCreate == null)
            {
                return;
            }

            try
            {
                onEffectCreate(effectId);
            }
            catch (Exception ex)
            {
                XLogger.ERROR(ex);
            }
        }

        /// <summary>
        /// Walks backwards so RemoveAt does not skip entries. Effects marked isDontDestroy stay
        /// cached.
        /// </summary>
        public static void ClearCache()
        {
            for(int i = cacheEffectList.Count -1; i >= 0; i--)
            {
                if(cacheEffectList[i].isDontDestroy == false)
                {
                    cacheEffectList[i].Dispose();
                    cacheEffectList.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Clears the static callbacks and unsubscribes from quality changes, because these statics
        /// outlive the instance.
        /// </summary>
        void OnDestroy()
        {
            onEffectFinish = null;
            onEffectCreate = null;
            QualityManager.onChange -= GlobalQualityOnChange;
        }
    }
}
