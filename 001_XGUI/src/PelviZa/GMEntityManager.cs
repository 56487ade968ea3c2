/*
 * Keeps the registry of game entities and drives their per-frame updates, running every entity's
 * Update and LateUpdate and then the head, floating-text and scene HUD passes. Initialize must run
 * first: it builds the root object with its Actives, Cache, Pool and HUD-pool children and
 * attaches the culling, visibility, hot-radius, zone, grid and logger components. Entities move
 * between three static maps: live entities, those waiting to build their skin, and cached ones
 * kept by id for reuse. Skin creation is throttled through the wait map so that at most one entity
 * starts building every other frame, and pauseCreate stops it entirely.
 */
using UnityEngine;
using AssetManagement;
using System;
using UnityEngine.Events;
using System.Collections.Generic;
using Cinemachine;
namespace PelviZa
{
    public partial class GMEntityManager : MonoBehaviour
    {
        /// <summary>
        /// Guards Initialize so that repeated calls do not build a second root object and component
        /// set.
        /// </summary>
        static bool s_IsInit = false;
        static int s_GUID = 0;
        /// <summary>
        /// Pre-increments the counter, so the first id handed out is 1 and 0 never names a pooled
        /// entity.
        /// </summary>
        static int GetGUID() { return ++s_GUID; }
        /// <summary>
        /// Live entities keyed by entity id; the per-frame loops walk its list by index through
        /// GetValue.
        /// </summary>
        static DictionaryExt<int, GMEntity> m_EntityMap = new DictionaryExt<int, GMEntity>();
        /// <summary>
        /// Entities whose skin still has to be built, consumed one at a time by Update on even
        /// frames.
        /// </summary>
        static DictionaryExt<int, GMEntity> m_WaitCreateMap = new DictionaryExt<int, GMEntity>();
        /// <summary>
        /// Released but not pooled entities, kept inactive under the Cache node and keyed by their
        /// old id until CreateCacheEntity revives them.
        /// </summary>
        static DictionaryExt<int, GMEntity> m_CacheMap = new DictionaryExt<int, GMEntity>();

        public static DictionaryExt<int, GMEntity> entityMap { get { return m_EntityMap; } }

        private static GMEntityManager m_Instance;
        [SerializeField]
        private bool m_PauseCreate = false;
        public Vector2 m_GroundNormalAngle = new Vector2(-1.5f, 1.25f);
        public float groundNormalUnit = 1;

        /// <summary> 所有渲染实体剔除组件 </summary>
        public static XCullingGroup entityCullingGroup { get; private set; }

        /// <summary> 实体视野剔除组件 </summary>
        public static GMEntityVisibleComponet entityVisibleComponet { get; private set; }

        /// <summary> 实体热点半径组件 </summary>
        public static GMEntityHotRadiusComponet entityHotRadiusComponet { get; private set; }

        public static GMEntityZoneComponet entityZoneComponet { get; private set; }

        public static GMEntityNGridComponent entityNGridComponet { get; private set; }

        public static GMEntityVisibleHUDComponet entityHUDVisibleComponet { get; private set; }

        /// <summary> 每帧加载个数控制 </summary>
        public static int currFrameCreateCount { get; private set; }

        /// <summary>
        /// Root and child nodes of the hierarchy built in Initialize; live, cached and pooled
        /// entities are reparented among them.
        /// </summary>
        private static Transform s_Transform;
        private static Transform s_Actives;
        private static Transform s_Cache;
        private static Transform s_Pool;
        private static Transform s_Pool_HUD;
        /// <summary>
        /// Invoked once at the start of each Update; an exception it throws is logged and does not
        /// stop the entity pass.
        /// </summary>
        public static Action onUpdateEvent;

        private static GMEntity s_LocalEntity = null;

        public static GMEntity localEntity
        {
            get { return s_LocalEntity; }
            // Besides storing the entity, points the projected-shadow centre and the grid's
            // reference target at it; assigning null also disables and clears the grid so it
            // tracks nothing.
            set
            {
                if (entityNGridComponet)
                {
                    XProjShadow.scene.centerTransform = value != null ? value.transform : null;
                    entityNGridComponet.referenceTarget = value != null ? value.transform : null;
                    if (value == null)
                    {
                        entityNGridComponet.enabled = false;
                        entityNGridComponet.Clear();
                    }
                }
                s_LocalEntity = value;
            }
        }

        /// <summary>
        /// Both IgnoreLayerCollision blocks are applied: one uses the layer looked up by name and
        /// one uses GMEntityDefine.entityLayer, so entities pass through each other and through the
        /// Default layer under either layer number.
        /// </summary>
        public static void Initialize()
        {
            if (s_IsInit)
                return;

            s_IsInit = true;
            s_Transform = new GameObject("GMEntityManager").transform;
            m_Instance = s_Transform.AddComponent<GMEntityManager>();
            s_Actives = new GameObject("GMEntity_Actives").transform;
            s_Actives.SetParentOEx(s_Transform);
            s_Cache = new GameObject("GMEntity_Cache").transform;
            s_Cache.SetParentOEx(s_Transform);
            s_Pool = new GameObject("GMEntity_Pool").transform;
            s_Pool.SetParentOEx(s_Transform);
            s_Pool_HUD = new GameObject("GMEntity_Pool_HUD").transform;
            s_Pool_HUD.SetParentOEx(s_Transform);

            entityCullingGroup = s_Transform.AddComponent<XCullingGroup>();
            entityCullingGroup.targetCamera = Camera.main;
            entityCullingGroup.distances = GMEntityDefine.entityCullingDistances;
            entityCullingGroup.onVisibleEvent += OnCullingGroupVisibleChange;

            entityVisibleComponet = s_Transform.AddComponent<GMEntityVisibleComponet>();
            entityHUDVisibleComponet = s_Transform.AddComponent<GMEntityVisibleHUDComponet>();
            entityHotRadiusComponet = s_Transform.AddComponent<GMEntityHotRadiusComponet>();
            entityZoneComponet = s_Transform.AddComponent<GMEntityZoneComponet>();
            entityNGridComponet = s_Transform.AddComponent<GMEntityNGridComponent>();
            entityNGridComponet.totalSize = GMEntityDefine.ngridMaxSize;
            entityNGridComponet.cellSize = GMEntityDefine.ngridCellSize;

            s_Transform.AddComponent<EntityLoggerComponent>();

            DontDestroyOnLoad(s_Transform.gameObject);

            int EntityLayer = LayerMask.NameToLayer("Entity");
            int DefaultLayer = LayerMask.NameToLayer("Default");

            Physics.IgnoreLayerCollision(EntityLayer, EntityLayer);
            Physics.IgnoreLayerCollision(EntityLayer, DefaultLayer);

            Physics.IgnoreLayerCollision(GMEntityDefine.entityLayer, GMEntityDefine.entityLayer);
            Physics.IgnoreLayerCollision(GMEntityDefine.entityLayer, DefaultLayer);
            Physics.IgnoreLayerCollision(GMEntityDefine.entityLayer, EntityLayer);
           
            QualityManager.onChange += GlobalQualityOnChange;
        }

        /// <summary>
        /// On a quality change, only entities whose skin is already built refresh their avatar
        /// quality; the rest pick it up once their skin is created.
        /// </summary>
        private static void GlobalQualityOnChange(QualityManager.QualityLevel last, QualityManager.QualityLevel current)
        {
            for (int i = 0; i < m_EntityMap.mList.Count; i++)
            {
                GMEntity player = m_EntityMap.GetValue(i);
                if (player.skinInitialized)
                {
                    player.Skin_UpdateAvatarQuality();
                }
            }
        }

        /// <summary>
        /// The culling group reports each visibility change, and the visible component's capped set
        /// gains the entity when it becomes visible and loses it when it becomes hidden.
        /// </summary>
        private static void OnCullingGroupVisibleChange(XCullingGroup.ICulling culling, bool value)
        {
            if (value)
                entityVisibleComponet.AddMaxCountEntity(culling as GMEntity);
            else
                entityVisibleComponet.RemoveMaxCountEntity(culling as GMEntity);
        }

        void Update()
        {
            if (onUpdateEvent != null)
            {
                try
                {
                    onUpdateEvent();
                }
                catch (Exception e)
                {
                    XLogger.ERROR(e);
                }
            }

            // Count is read before the loop, so entities added during this pass are first updated
            // next frame.
            float deltaTimeValue = Time.deltaTime;
            int count = m_EntityMap.mList.Count;
            GMEntity entity = null;
            for (int i = 0; i < count; i++)
            {
                entity = m_EntityMap.GetValue(i);
                entity.Update(deltaTimeValue);
                // An unbuilt entity joins the wait map while skinInitFrameCount is positive and
                // leaves it once the count drops to zero or below, so the queue follows each
                // entity's own countdown.
                if (!entity.skinInitialized)
                {
                    if (entity.skinInitFrameCount > 0 && !m_WaitCreateMap.ContainsKey(entity.entityId))
                    {
                        m_WaitCreateMap.Add(entity.entityId, entity);
                    }
                    else if (entity.skinInitFrameCount <= 0 && m_WaitCreateMap.Count > 0 && m_WaitCreateMap.ContainsKey(entity.entityId))
                    {
                        m_WaitCreateMap.Remove(entity.entityId);
                    }
                }

            }

            // Starts one queued skin per even frame; at 60 fps, ten queued entities therefore take
            // about twenty frames, roughly a third of a second, to start.
            if (!pauseCreate&& m_WaitCreateMap.Count > 0 && Time.frameCount % 2 == 0)
            {
                entity = m_WaitCreateMap.GetValue(0);
                entity.WaitCreate();
                m_WaitCreateMap.RemoveAt(0);
            }

            // Cleared after the pass, so the count gathers the CreateEntity calls made between one
            // Update and the next.
            currFrameCreateCount = 0;
        }

        /// <summary>
        /// Entities run first, then head HUD, floating text and scene HUD, so labels update from
        /// positions already settled this frame.
        /// </summary>
        void LateUpdate()
        {
            float deltaTimeValue = Time.deltaTime;

            int count = m_EntityMap.mList.Count;
            GMEntity entity = null;

            for (int i = 0; i < count; i++)
            {
                entity = m_EntityMap.GetValue(i);
                if (entity.isLateUpdateEnabled)
                {
                    entity.LateUpdate(deltaTimeValue);
                }
            }

            HUD_Update();

            HUDFloat_Update();

            HUDScene_Update();

        }

        void OnDrawGizmos()
        {
            foreach (KeyValuePair<int, GMEntity> pair in m_EntityMap)
            {
                pair.Value.OnDrawGizmos();
            }
        }

        /// <summary>
        /// Disposes every live entity and clears the static event hooks and the quality
        /// subscription, so no handler stays attached after the manager is gone.
        /// </summary>
        void OnDestroy()
        {
            localEntity = null;
            foreach (KeyValuePair<int, GMEntity> pair in m_EntityMap)
            {
                pair.Value.Dispose();
            }
            m_EntityMap.Clear();

            GMEntity.onMoveEvent = null;
            GMEntity.onCreateEvent = null;
            GMEntity.onPartChangeEvent = null;
            GMEntity.onZoneAreaEvent = null;
            GMEntity.onVisibleEvent = null;
            GMEntity.onEnvStateChangeEvent = null;
            GMEntity.onJumpEvent = null;
            GMEntity.onCurveAnimaStepChange = null;
            GMEntity.onJumpStateChange = null;
            GMEntity.onHighJump = null;
            GMEntity.onContactJumpTrigger = null;
            GMEntity.onMinFlyHeightEvent = null;
            GMEntity.onCanDivingEvent = null;
            onUpdateEvent = null;
            onHUDCompleteEvent = null;
            onSceneHUDCompleteEvent = null;
            QualityManager.onChange -= GlobalQualityOnChange;
        }

        /// <summary>
        /// Takes a pooled entity, reuses its GameObject when it has one, gives it a fresh GUID,
        /// parents it under Actives and registers it for culling; on an exception it logs and still
        /// returns the entity, which may then not be in the map.
        /// </summary>
        public static GMEntity CreateEntity(int etype)
        {
            currFrameCreateCount++;
            GMEntity entity = Pool<GMEntity>.Get();
            var guid = GetGUID();
            try
            {
                GameObject go = entity.gameObject == null ? new GameObject() : entity.gameObject;
                go.tag = "Player";
                entity.SetBaseData(guid, etype, go);
                entity.transform.SetParentOEx(s_Actives);

                entity.gameObject.SetActive(true);
                m_EntityMap.Add(guid, entity);
                entityCullingGroup.AddCullingObject(entity);
            }
            catch (Exception e)
            {
                XLogger.ERROR_Format("GMEntityManager.CreateEntity  {0}", e.ToString());
            }

            return entity;
        }

        /// <summary>
        /// A cache hit puts the entity back under its old id and into the wait map so its skin is
        /// rebuilt through the throttled queue; a miss falls back to CreateEntity, which assigns a
        /// new GUID rather than the requested id.
        /// </summary>
        public static GMEntity CreateCacheEntity(int etype, int id)
        {
            GMEntity entity = null;
            if (m_CacheMap.TryGetValue(id, out entity))
            {
                try
                {
                    entity.transform.SetParentOEx(s_Actives);
                    entity.SetBaseData(id, etype, entity.gameObject);
                    m_EntityMap.Add(id, entity);
                    m_WaitCreateMap.Add(id, entity);
                    m_CacheMap.Remove(id);
                }
                catch (Exception e)
                {
                    XLogger.ERROR_Format("GMEntityManager.CreateCacheEntity  {0}", e.ToString());
                }
            }
            else
            {
                entity = CreateEntity(etype);
                XLogger.WARNING_Format("GMEntityManager.CreateCacheEntity cache not hit etype = {0} id = {1} ", etype, id);
            }

            return entity;
        }

        public static bool DeleteEntity(int id)
        {
            GMEntity entity;
            bool result = m_EntityMap.TryGetValue(id, out entity);
            if (!result)
                return false;
            if (m_WaitCreateMap.ContainsKey(id))
                m_WaitCreateMap.Remove(id);
            entityCullingGroup.RemoveCullingObject(entity);
            entityVisibleComponet.RemoveMaxCountEntity(entity);
            // Parks the entity far below the world before it is released and returned to the pool
            // and reparented under the Pool node.
            entity.SetPosition(0, -999999.0f, 0);
            entity.Release();
            Pool<GMEntity>.Release(entity);
            entity.transform.SetParent(s_Pool);
            m_EntityMap.Remove(id);

            return true;
        }

        /// <summary>
        /// Refuses an id that is already cached or not live; otherwise releases the entity, hides
        /// it under the Cache node and moves it from the live map to the cache map.
        /// </summary>
        public static bool CacheEntity(int id)
        {
            if (m_CacheMap.ContainsKey(id))
            {
                XLogger.ERROR_Format("GMEntityManager.CacheEntity exist entity {0}", id);
                return false;
            }

            GMEntity entity;
            bool result = m_EntityMap.TryGetValue(id, out entity);
            if (!result)
                return false;
            if (m_WaitCreateMap.ContainsKey(id))
                m_WaitCreateMap.Remove(id);
            entityVisibleComponet.RemoveMaxCountEntity(entity);
            entity.Release();
            entity.transform.SetParentOEx(s_Cache);
            entity.gameObject.SetActive(false);
            m_EntityMap.Remove(id);
            m_CacheMap.Add(id, entity);

            return true;
        }

        public static GMEntity GetEntity(int id)
        {
            GMEntity entity = null;
            m_EntityMap.TryGetValue(id, out entity);
            return entity;
        }

        public static bool IsWaitCreate(int id)
        {
            return m_WaitCreateMap.ContainsKey(id);
        }

        /// <summary>
        /// Pausing stops queued skin creation and HUD loading, disables the culling group and grid,
        /// and locks the hot-radius component; without an instance the getter reports false and the
        /// setter does nothing.
        /// </summary>
        public static bool pauseCreate
        {
            get 
            {
                if (m_Instance == null)
                    return false;

                return m_Instance.m_PauseCreate; 
            }
            set 
            {
                if (m_Instance != null)
                {
                    m_Instance.m_PauseCreate = value;
                    entityCullingGroup.cullingGroup.enabled = !value;
                    entityNGridComponet.enabled = !value;
                    entityHotRadiusComponet.pauseLock = value;
                }
            }
        }

        /// <summary>
        /// With no instance the getter returns the same default that the serialized field starts
        /// with.
        /// </summary>
        public static Vector2 GroundNormalAngle
        {
            get
            {
                if (m_Instance == null)
                    return new Vector2(-1.5f, 1.25f);

                return m_Instance.m_GroundNormalAngle;
            }
        }

        public static float GroundNormalUnit
        {
            get
            {
                if (m_Instance == null)
                    return 1;

                return m_Instance.groundNormalUnit;
            }
        }
    }
}
