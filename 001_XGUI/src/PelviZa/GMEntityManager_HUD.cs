/*
 * Manages three kinds of on-screen labels for the entity manager: head labels attached to
 * entities, floating text spawned on an entity's bone, and scene labels keyed by arbitrary ids.
 * Head and scene labels sit in two-level maps (label type, then entity or uid), mirrored in flat
 * lists that the per-frame passes walk, and they can be parked in a cache keyed by their guid for
 * reuse by a later create call. Each frame, HUD_Update and HUDScene_Update start loading at most
 * one label asset and re-sort the labels' sibling order, at most every half second, once something
 * flags a sort. Floating text only works after HUDFloat_Initialize has loaded its prefab and found
 * its text groups.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using AssetManagement;
#region [Runtime]

namespace PelviZa
{
    public partial class GMEntityManager
    {
        #region [HUD]

        public static float headHud2d_Multipler = 1.5f;
        public static float headHud2d_DistanceOffset = 12f;
        public static float headHud2d_sizeThresholdMultipler = 0.3f;
        public static float headHud2d_onCull_posY = 2.4f;

        public static float headHud_onCull_posY = 7.2000003f;

        /// <summary>
        /// Parents for head labels: 3D labels use headHudContainer, and 2D labels use the bubble
        /// container for type 1 and headHudContainer_2D for every other type.
        /// </summary>
        public static Transform headHudContainer;
        public static Transform headHudContainer_2D;
        public static Transform headBubbleHudContainer_2D;
        public static Action<int> onHUDCompleteEvent;

        public static string defaultHUDBoneName = "xinxidian";
        /// <summary>
        /// Cached head labels keyed by their guid, not by entity id, so a create call must pass
        /// that guid as cacheId to reuse one.
        /// </summary>
        private static DictionaryExt<int, EntityHUDObject> m_CacheHeadHUDMap = new DictionaryExt<int, EntityHUDObject>();
        private static DictionaryExt<int, DictionaryExt<int, EntityHUDObject>> m_EntityHeadHUDMap = new DictionaryExt<int, DictionaryExt<int, EntityHUDObject>>();
        private static List<EntityHUDObject> m_AllHUDObject = new List<EntityHUDObject>();
        /// <summary>
        /// Set on every add or remove of a head or scene label and cleared at the end of HUD_Update
        /// and HUDScene_Update, so it reports changes made since the last HUD pass.
        /// </summary>
        private static HUDObjectComparer m_comparer = new HUDObjectComparer();
        public static bool sortAll = false;
        public static bool currFrameHUDAddRemove = false;

        /// <summary>
        /// Cameras indexed by each label's cameraIdx; the scene-label comparer reads the slot for
        /// each label, so that slot must be filled before a sort runs.
        /// </summary>
        public static Camera[] camerasHUD = new Camera[5];

        public static List<EntityHUDObject> allHUDObject { get { return m_AllHUDObject; } }

        public static bool sortDir { get; set; }

        static float sortLastTime { get; set; }

        /// <summary>
        /// Returns null when the entity is not live; otherwise returns the existing label for this
        /// type and entity, or adds one taken from the cache when cacheId matches or newly built,
        /// active, parented and bound to the default bone.
        /// </summary>
        public static EntityHUDObject HUD_CreateHeadHUDObject(int type, int eid, string prefab,int cacheId =-1, int cameraIdx=0,bool is2DHUD=false)
        {
            if (GetEntity(eid) == null)
            {
                return null;
            }

            DictionaryExt<int, EntityHUDObject> dict;
            if (!m_EntityHeadHUDMap.TryGetValue(type, out dict))
            {
                dict = new DictionaryExt<int, EntityHUDObject>();
                m_EntityHeadHUDMap.Add(type, dict);
            }
            EntityHUDObject obj;
            if (dict.TryGetValue(eid, out obj) == false)
            {
                if (cacheId != -1 && m_CacheHeadHUDMap.TryGetValue(cacheId, out obj))
                {
                    // A cacheTime of -1 marks the label as in use again; HUD_CacheHeadHUDObject
                    // stores the whole second at which it was parked.
                    obj.cacheTime = -1;
                    m_CacheHeadHUDMap.Remove(cacheId);
                    GMEntityManager.sortDir = true;
                }
                else
                {
                    obj = new EntityHUDObject(prefab, type,cameraIdx);
                    if (is2DHUD)
                    {
                        if (type == 1)
                        {
                            obj.container = headBubbleHudContainer_2D;
                        }
                        else
                        {
                            obj.container = headHudContainer_2D;
                        }
                    }
                    else
                    {
                        obj.container = headHudContainer;
                    }
                }
                obj.transform.SetActive(true);
                if (is2DHUD)
                {
                    if(type == 1)
                    {
                        obj.transform.SetParentEx(headBubbleHudContainer_2D);
                    }
                    else
                    {
                        obj.transform.SetParentEx(headHudContainer_2D);
                    }
                }
                else
                {
                    obj.transform.SetParentEx(headHudContainer);
                }
                obj.entityId = eid;
                obj.SetTargetBoneName(GMEntityManager.defaultHUDBoneName, -1);
                dict.Add(eid, obj);
                m_AllHUDObject.Add(obj);
                currFrameHUDAddRemove = true;
            }
            // Moving between 2D and 3D reparents to the containers the creation above uses.
            if(obj.is2DHUD!= is2DHUD)
            {
                obj.is2DHUD = is2DHUD;
                if (is2DHUD)
                {
                    obj.container = type == 1 ? headBubbleHudContainer_2D : headHudContainer_2D;
                }
                else
                {
                    obj.container = headHudContainer;
                }
                obj.transform.SetParentEx(obj.container);
            }

            return obj;
        }

        /// <summary>
        /// Disposes the label outright; use HUD_CacheHeadHUDObject instead to keep it for reuse.
        /// </summary>
        public static void HUD_RemoveHeadHUDObject(int type, int eid)
        {
            DictionaryExt<int, EntityHUDObject> dict;
            if (!m_EntityHeadHUDMap.TryGetValue(type, out dict))
                return;
            EntityHUDObject obj;
            if (dict.TryGetValue(eid, out obj))
            {
                obj.Dispose();
                dict.Remove(eid);
                m_AllHUDObject.Remove(obj);
                currFrameHUDAddRemove = true;
            }
        }

        public static EntityHUDObject HUD_GetHeadHUDObject(int type, int eid)
        {
            DictionaryExt<int, EntityHUDObject> dict;
            if (!m_EntityHeadHUDMap.TryGetValue(type, out dict))
                return null;
            EntityHUDObject obj;
            dict.TryGetValue(eid, out obj);
            return obj;
        }

        /// <summary>
        /// Hides the label under the HUD pool node, releases its pooled parts, drops it from the
        /// type map and flat list and stores it under its guid; returns false when no label exists
        /// for this type and entity.
        /// </summary>
        public static bool HUD_CacheHeadHUDObject(int type, int eid)
        {
            DictionaryExt<int, EntityHUDObject> dict;
            if (!m_EntityHeadHUDMap.TryGetValue(type, out dict))
                return false;
            EntityHUDObject obj;
            if (dict.TryGetValue(eid, out obj))
            {
                obj.transform.SetActive(false);
                obj.transform.SetParentEx(s_Pool_HUD);
                obj.ReleasePool();
                dict.Remove(eid);
                m_AllHUDObject.Remove(obj);
                obj.cacheTime = (int)Time.time;
                m_CacheHeadHUDMap.Add(obj.guid, obj);
                currFrameHUDAddRemove = true;
                return true;
            }
            return false;
        }

        public static void HUD_RemoveCacheHeadHUDObject(int hudId)
        {
            EntityHUDObject obj;
            if (m_CacheHeadHUDMap.TryGetValue(hudId, out obj))
            {
                m_CacheHeadHUDMap.Remove(hudId);
                obj.Dispose();
            }
        }

        /// <summary>
        /// Asks for a re-sort, since a newly loaded label needs its sibling place, and then reports
        /// the label's guid; a handler's exception is logged, not rethrown.
        /// </summary>
        public static void HUD_OnLoadCompleteHUDObject(EntityHUDObject hud)
        {
            sortDir = true;
            if (onHUDCompleteEvent != null)
            {
                try
                {
                    onHUDCompleteEvent(hud.guid);
                }
                catch (Exception e)
                {
                    XLogger.ERROR(e.ToString());
                }
            }
        }

        /// <summary>
        /// Orders siblings to match the sorted list, but the local player's label is moved to the
        /// end; later SetSiblingIndex calls can push it back off the end, so the second pass moves
        /// it last again. Both passes read localEntity, so one must be set.
        /// </summary>
        private static void HUD_SortHeadAllEntity()
        {

            m_AllHUDObject.Sort(m_comparer);
            EntityHUDObject item = null;
            int count = m_AllHUDObject.Count;
            for (int i = 0; i < count; i++)
            {
                item = m_AllHUDObject[i];
                if (item.entityId == localEntity.entityId)
                {
                    item.transform.SetAsLastSibling();
                    continue;
                }
                item.transform.SetSiblingIndex(i);
            }
            for (int i = 0; i < count; i++)
            {
                item = m_AllHUDObject[i];
                if (item.entityId == localEntity.entityId)
                {
                    item.transform.SetAsLastSibling();
                }
            }
        }

        /// <summary>
        /// Leaves every other label's order as it is and only moves the local player's label in
        /// each type map to the end of its parent.
        /// </summary>
        private static void HUD_SortTopLocalPlyer()
        {
            int eid = localEntity.entityId;
            EntityHUDObject item = null;
            foreach(var pair in m_EntityHeadHUDMap)
            {
                if(pair.Value.TryGetValue(eid,out item))
                {
                    item.transform.SetAsLastSibling();
                }
            }
        }

        /// <summary>
        /// The index must fall within the five slots; a null camera leaves the slot unchanged.
        /// </summary>
        public static void HUD_SetCamera(Camera camera, int idx)
        {
            if (camera != null)
            {
                camerasHUD[idx] = camera;
            }
        }

        public static void HUD_DelCamera(int idx)
        {
            if (camerasHUD[idx])
            {
                camerasHUD[idx] = null;
            }
        }


        /// <summary>
        /// Sorting waits until sortDir is set and more than 0.5 s has passed since the last sort:
        /// flagged at 10.2 s after a sort at 10.0 s, it runs on the first frame after 10.5 s, since
        /// the flag stays set until then.
        /// </summary>
        public void HUD_Update()
        {
            float time = Time.time;
            if (sortDir && time - sortLastTime > 0.5f)
            {
                sortDir = false;
                sortLastTime = time;
                if (sortAll)
                    HUD_SortHeadAllEntity();
                else
                    HUD_SortTopLocalPlyer();
            }
            int count = m_AllHUDObject.Count;
            int loadCount = 0;
            for (int i = 0; i < count; i++)
            {
                // Only the first label waiting to load that can load (a hidden one cannot) starts
                // loading each frame, and none while creation is paused.
                if (m_AllHUDObject[i].isNeedLoad && m_AllHUDObject[i].IsVisible() && loadCount == 0 && !pauseCreate)
                {
                    m_AllHUDObject[i].LoadAsset();
                    loadCount++;
                }
                    
                m_AllHUDObject[i].Update();
            }
            currFrameHUDAddRemove = false;
        }
        #endregion


        #region [HUDFloat]

        public static bool isInitializeHUDFloat { get; private set; }

        public static HUDTextGroup[] hudFloatgroups { get; private set; }

        public static string defaultHUDFloatBoneName = "ftTextPos";
        public static string fallbackHUDFloatBoneName = "xinxidian";

        /// <summary>
        /// Does nothing until the floating-text prefab has loaded and yielded at least one text
        /// group, then ticks each group with the frame delta and time.
        /// </summary>
        public void HUDFloat_Update()
        {
            if (!isInitializeHUDFloat || hudFloatgroups == null || hudFloatgroups.Length < 1)
                return;

            int count = hudFloatgroups.Length;
            float delta = Time.deltaTime;
            float time = Time.time;
            for (int i = 0; i < count; i++)
            {
                hudFloatgroups[i].XUpdate(delta, time);
            }
        }

        /// <summary>
        /// idx picks the text group and cameraIdx must equal the layer last set by
        /// HUDFloat_ChangeLayer, or nothing spawns; the text goes to the primary float bone, then
        /// the fallback bone, then the entity's own transform, and a missing entity spawns nothing.
        /// </summary>
        public static void HUDFloat_Create(int idx, string text, int entityId, float fontRatio = 1f, int dirction = 1, int cameraIdx = 0)
        {
            // An index outside the groups is ignored, as is any call before HUDFloat_Initialize
            // has finished loading the groups.
            if (hudFloatgroups == null || idx < 0 || idx >= hudFloatgroups.Length)
                return;
            if (m_PrefabLayer != cameraIdx)
                return;

            GMEntity entity = GetEntity(entityId);
            Transform target = null;
            if (entity != null)
            {
                target = entity.Utility_GetBoneByPartEx(-1, GMEntityManager.defaultHUDFloatBoneName, GMEntityManager.fallbackHUDFloatBoneName, true);
                if (target == null)
                {
                    target = entity.transform;
                }
            }
            if (target == null)
                return;

            hudFloatgroups[idx].Create(text, target, fontRatio, dirction, cameraIdx);
        }

        private static Transform m_PrefabHUDFloat;
        /// <summary>
        /// The camera index whose floating text is accepted; it starts at 0 when the prefab loads
        /// and changes through HUDFloat_ChangeLayer.
        /// </summary>
        private static int m_PrefabLayer;

        /// <summary>
        /// Loads the prefab asynchronously; on success it instantiates it under parent, removes its
        /// Ft_HUDTextManager component, takes every HUDTextGroup in its children and only then
        /// marks floating text as ready. A failed load is logged and floating text stays off.
        /// </summary>
        public static void HUDFloat_Initialize(Transform parent, string prefab)
        {
            if (isInitializeHUDFloat)
                return;

            AssetInternalLoader loader = AssetUtility.LoadAsset<GameObject>(prefab);
            loader.onComplete += (AssetInternalLoader l) =>
            {
                if (string.IsNullOrEmpty(loader.Error))
                {
                    GameObject obj = loader.Instantiate<GameObject>(parent);
                    UnityEngine.Object.Destroy(obj.GetComponent<Ft_HUDTextManager>());
                    hudFloatgroups = obj.GetComponentsInChildren<HUDTextGroup>();
                    m_PrefabHUDFloat = obj.transform;
                    isInitializeHUDFloat = true;
                    m_PrefabLayer = 0;
                }
                else
                {
                    XLogger.ERROR_Format("GMEntityManager.InitializeHUDFloat 实体飘字初始化失败 {0}", loader.Error);
                }
            };
        }
        /// <summary>
        /// Moves the floating-text root under another parent at its origin and switches which
        /// cameraIdx HUDFloat_Create accepts; does nothing before initialization.
        /// </summary>
        public static void HUDFloat_ChangeLayer(Transform parent, int layer = 0 )
        {
            if (!isInitializeHUDFloat)
                return;
            m_PrefabLayer = layer;
            m_PrefabHUDFloat.SetParent(parent);
            m_PrefabHUDFloat.localPosition = new Vector3(0, 0, 0);
        }

        #endregion

        #region [SceneHUD]

        public static Action<int> onSceneHUDCompleteEvent;

        /// <summary>
        /// Cached scene labels keyed by guid, as with head labels; the live ones sit under type
        /// then uid and in the flat list.
        /// </summary>
        private static DictionaryExt<int, SceneHUDObject> m_CacheSceneHUDMap = new DictionaryExt<int, SceneHUDObject>();
        private static DictionaryExt<int, DictionaryExt<int, SceneHUDObject>> m_SceneHUDMap = new DictionaryExt<int, DictionaryExt<int, SceneHUDObject>>();
        private static List<SceneHUDObject> m_AllSceneHUDObject = new List<SceneHUDObject>();
        private static SceneHUDObjectComparer m_sceneComparer = new SceneHUDObjectComparer();

        public static List  < SceneHUDObject > allSceneHUDObject { get { return m_AllSceneHUDObject; } }

        /// <summary>
        /// 场景Hud 按人与摄像机的距离排序
        /// </summary>
        public static bool sortSceneHud { get; set; }

        static float sortSceneHudLastTime { get; set; }

        //创建场景Hud
        public static SceneHUDObject HUD_CreateSceneHUDObject(int type, int uid, string prefab, int cacheId = -1, int cameraIdx = 0)
        {
            DictionaryExt<int, SceneHUDObject> dict;
            if (!m_SceneHUDMap.TryGetValue(type, out dict))
            {
                dict = new DictionaryExt<int, SceneHUDObject>();
                m_SceneHUDMap.Add(type, dict);
            }
            SceneHUDObject obj;
            if (dict.TryGetValue(uid, out obj) == false)
            {
                //尝试找到缓存的对象
                if (cacheId != -1 && m_CacheSceneHUDMap.TryGetValue(cacheId, out obj))
                {
                    m_CacheSceneHUDMap.Remove(cacheId);
                    GMEntityManager.sortSceneHud = true;
                }
                else
                {                    
                    obj = new SceneHUDObject(prefab,uid, type, cameraIdx);
                    obj.container = headHudContainer;
                }
                obj.Init();
                //将对象加入至场景对象容器
                obj.transform.SetParentEx(headHudContainer);
                obj.uid = uid;
                //加入字典，DICT与对象表
                dict.Add(uid, obj);
                m_AllSceneHUDObject.Add(obj);
                currFrameHUDAddRemove = true;
            }
            return obj;
        }

        //移除场景HUD
        public static void HUD_RemoveSceneHUDObject(int type, int uid)
        {
            DictionaryExt<int, SceneHUDObject> dict;
            if (!m_SceneHUDMap.TryGetValue(type, out dict))
                return;
            SceneHUDObject obj;
            if (dict.TryGetValue(uid, out obj))
            {
                obj.Dispose();
                dict.Remove(uid);
                m_AllSceneHUDObject.Remove(obj);
                currFrameHUDAddRemove = true;
            }
        }

        //获取场景HUD对象
        public static SceneHUDObject HUD_GetSceneHUDObject(int type, int uid)
        {
            DictionaryExt<int, SceneHUDObject> dict;
            if (!m_SceneHUDMap.TryGetValue(type, out dict))
                return null;
            SceneHUDObject obj;
            dict.TryGetValue(uid, out obj);
            return obj;
        }

        //缓存场景WorldHUD对象
        public static bool HUD_CacheSceneHUDObject(int type, int uid)
        {
            DictionaryExt<int, SceneHUDObject> dict;
            if (!m_SceneHUDMap.TryGetValue(type, out dict))
                return false;
            SceneHUDObject obj;
            if (dict.TryGetValue(uid, out obj))
            {
                // The hide and reparent run inside the ReleasePool callback, while the map and
                // list updates happen at once, so the label leaves the active set even before the
                // callback runs.
                obj.ReleasePool(()=> { obj.transform.SetActive(false);
                    obj.transform.SetParentEx(s_Pool_HUD); });
                dict.Remove(uid);
                m_AllSceneHUDObject.Remove(obj);
                m_CacheSceneHUDMap.Add(obj.guid, obj);
                currFrameHUDAddRemove = true;
                return true;
            }
            return false;
        }

        public static void HUD_OnLoadCompleteHUDObject(SceneHUDObject hud)
        {
            sortSceneHud = true;
            if (onSceneHUDCompleteEvent != null)
            {
                try
                {
                    onSceneHUDCompleteEvent(hud.guid);
                }
                catch (Exception e)
                {
                    XLogger.ERROR(e.ToString());
                }
            }
        }

        /// <summary>
        /// Same half-second sort throttle as the head labels; the first label waiting to load gets
        /// its asset and material started, with no visibility check, and none while creation is
        /// paused.
        /// </summary>
        public void HUDScene_Update()
        {
            float time = Time.time;
            if (sortSceneHud && time - sortSceneHudLastTime > 0.5f)
            {
                sortSceneHud = false;
                sortSceneHudLastTime = time;
                HUD_SortAllSceneHud();
            }
            int count = m_AllSceneHUDObject.Count;
            int loadCount = 0;
            for (int i = 0; i < count; i++)
            {
                if (m_AllSceneHUDObject[i].isNeedLoad && loadCount == 0 && !pauseCreate)
                {
                    m_AllSceneHUDObject[i].LoadAsset();    
                    m_AllSceneHUDObject[i].LoadMaterial();
                    loadCount++;
                }
                m_AllSceneHUDObject[i].Update();
            }
            currFrameHUDAddRemove = false;
        }

        public static void HUD_RemoveCacheSceneHUDObject(int hudId)
        {
            SceneHUDObject obj;
            if (m_CacheSceneHUDMap.TryGetValue(hudId, out obj))
            {
                m_CacheSceneHUDMap.Remove(hudId);
                obj.Dispose();
            }
        }

        /// <summary>
        /// Retargets an existing scene label; an unknown type or uid is ignored.
        /// </summary>
        public static void HUDScene_SetTarget(int uid, int type, Transform target)
        {
            DictionaryExt<int, SceneHUDObject> dict;
            if (!m_SceneHUDMap.TryGetValue(type, out dict))
                return;
            SceneHUDObject obj;
            if (dict.TryGetValue(uid, out obj))
            {
                obj.target = target;
            }
        }


        /// <summary>
        /// Siblings follow the comparer's order, so the label farthest from its camera takes the
        /// lowest index and the nearest the highest.
        /// </summary>
        static void HUD_SortAllSceneHud()
        {
            m_AllSceneHUDObject.Sort(m_sceneComparer);
            int count = m_AllSceneHUDObject.Count;
            for (int i = 0; i < count; i++)
            {
                m_AllSceneHUDObject[i].transform.SetSiblingIndex(i);
            }
        }
        #endregion

        private class SceneHUDObjectComparer : IComparer<SceneHUDObject>
        {
            /// <summary>
            /// Compares y's distance to x's, giving a descending order: with x at 10 and y at 4,
            /// 4.CompareTo(10) is -1, so x comes first.
            /// </summary>
            public int Compare(SceneHUDObject x, SceneHUDObject y)
            {
                float xSqrMagnitude = Vector3.Distance(x.transform.position, camerasHUD[x.cameraIdx].transform.position);
                float ySqrMagnitude = Vector3.Distance(y.transform.position, camerasHUD[y.cameraIdx].transform.position);
                return ySqrMagnitude.CompareTo(xSqrMagnitude);
            }
        }
    }
}
#endregion
