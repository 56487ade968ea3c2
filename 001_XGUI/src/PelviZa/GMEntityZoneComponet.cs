/*
 * Tracks which registered entities stand inside which trigger areas, and raises enter and exit
 * notifications. Areas are rotated rectangles with a height band, circles, or polygons; AddArea
 * and AddPolyArea put them in static lists. Entity ids are registered in one of two maps, a main
 * map and an arena map. Every tickFrameCount frames Update tests each entity's position against
 * the matching area list and compares the result with the areas the entity was already in, firing
 * exits before entries through CallEvent. Main-map entities are also notified when their nav mesh
 * layer mask changes. All state is static, so every instance of the component shares it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace PelviZa
{
    public class GMEntityZoneComponet : MonoBehaviour
    {
        /// <summary>
        /// Per-entity record: the entity id, the areas it is currently inside, and the last
        /// single-bit nav mesh mask seen with its bit index. The defaults of mask 1 and index 0
        /// mean the first real mask change reports an exit from layer 0.
        /// </summary>
        private class EntityZone
        {
            public int entityId { get; set; }
            public List<ZoneArea> enters { get; set; }

            public int navmeshMask = 1;
            public int navmeshIndex = 0;
        }

        /// <summary>
        /// Shape data for one trigger area. A rectangle keeps its four rotated corners in x1..x4
        /// and z1..z4, with miny and maxy as its height band. A circle keeps its centre in x1 and
        /// z1 and derives its radius from maxy - miny. A polygon keeps its points in vertX and
        /// vertZ, with polygonLength as the point count.
        /// </summary>
        public class ZoneArea
        {
            public string areaName { get; set; }
            public int areaType { get; set; }
            public float x1 { get; set; }
            public float x2 { get; set; }
            public float x3 { get; set; }
            public float x4 { get; set; }
            public float z1 { get; set; }
            public float z2 { get; set; }
            public float z3 { get; set; }
            public float z4 { get; set; }
            public float miny { get; set; }
            public float maxy { get; set; }
            public int guid { get; set; }
            //多边形需要的参数
            public int polygonLength { get; set; }//点的个数
            public List<float> vertX { get; set; }//x坐标集合
            public List<float> vertZ { get; set; }//z坐标集合
            //进入离开区域回调
            public UnityAction<bool, int, string> onChange { get; set; }//区域改变时的回调
        }

        public class EntityArea : ZoneArea
        {
            public int nvert { get; private set; }
            public List<Vector2> posLists { get; set; }
            //最低高度
            public float minHight { get; set; }
            //最高高度
            public float maxHight { get; set; }
        }
        //区域类型，特指服务器下发的区域类型，与Created的程序区域类型不同
        public enum ZoneAreaType
        {
            /// <summary>
            /// CheckZoneContains gives special handling only to CircleArea and PolygonArea. Every
            /// other value, including types not listed here, is tested as a rotated rectangle plus
            /// a height band.
            /// </summary>
            Area = 1,           // 0x1 普通区域
            SceneArea = 2,      // 0x2切场景区域
            FogArea = 3,        // 0x3雾效区域
            AngleChangeArea = 4,// 0x4转镜头区域
            AngleChangeAreaNow = 5,// 0x5转镜头区域 立刻转镜头
            TailFollowArea = 6, // 0x6尾随区域
            SysnLineArea = 7,   // 0x7服务器强制同步范围
            CircleArea = 10,    // 0xA圆形区域
            PolygonArea = 12,    // 0xC多边形区域
            TakePhotoArea = 13, // 0xD 拍照区域
            CaiWaterArea = 14,  //进入取水区域
            ChuanGongArea = 15,  //进入講武区域
        }

        /// <summary>
        /// Shared id counter. Ids start at 1 and rise for every area added through either add
        /// method. Ids are never reused, even after RemoveArea.
        /// </summary>
        private static int s_GUID = 0;

        private static int GetGUID()
        {
            return ++s_GUID;
        }

        /// <summary>
        /// All areas, tested against main-map entities. m_AllArenaZone holds only the Area and
        /// CircleArea entries, and they are the same objects that sit in m_AllZone.
        /// </summary>
        private static List<ZoneArea> m_AllZone = new List<ZoneArea>(32);
        private static List<ZoneArea> m_AllArenaZone = new List<ZoneArea>(32);
        private static DictionaryExt<int, EntityZone> m_EntityMap = new DictionaryExt<int, EntityZone>(8);
        private static DictionaryExt<int, EntityZone> m_EntityArenaMap = new DictionaryExt<int, EntityZone>(8);
        /// <summary>
        /// Scratch lists that are cleared and refilled on each pass. The main pass and the arena
        /// pass each have their own list, so one pass never reads the other's leftovers.
        /// </summary>
        private static List<ZoneArea> m_TempAreaList = new List<ZoneArea>();
        private static List<ZoneArea> m_TempAreaList2 = new List<ZoneArea>();

        /// <summary>
        /// Update does its checks only on frames where frameCount is a multiple of this value. With
        /// 5, that is frames 0, 5, 10 and so on. A value of 0 would make the modulo throw
        /// DivideByZeroException.
        /// </summary>
        public static int tickFrameCount = 5;

        private void Update()
        {
            if ((Time.frameCount % tickFrameCount) != 0)
            {
                return;
            }

            // Returns only when both the main and the arena entity maps are empty.
            if (m_EntityMap.Count < 1 && m_EntityArenaMap.Count < 1)
            {
                return;
            }

            #region 所有实体碰撞区域检测

            // The loop indexes by position through Keys. A missing entity only logs a warning and
            // keeps its entry, so the warning repeats on every tick until RemoveEntity is called.
            for(int i = 0; i < m_EntityMap.Count; i++)
            {
                int key = m_EntityMap.Keys[i];
                GMEntity entity = GMEntityManager.GetEntity(key);
                if (entity != null)
                {
                    UpdateEntityZone(entity, m_EntityMap[key]);
                }
                else
                {
                    XLogger.WARNING_Format("GMEntityZoneComponet.Update id invalid {0}", key);
                }
            }

            #endregion

            // The arena pass runs only when the arena map has entries, even if the main map was
            // empty.
            if (m_EntityArenaMap.Count < 1)
            {
                return;
            }

            #region 斗蛐蛐区域实体碰撞区域检测

            for (int i = 0; i < m_EntityArenaMap.Count; i++)
            {
                int key = m_EntityArenaMap.Keys[i];
                GMEntity entity = GMEntityManager.GetEntity(key);
                if (entity != null)
                {
                    UpdateEntityArenaZone(entity, m_EntityArenaMap[key]);
                }
                else
                {
                    XLogger.WARNING_Format("GMEntityZoneComponet.Update id invalid {0}", key);
                }
            }
            #endregion
        }

        /// <summary>
        /// 更新实体碰撞区域
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="zone"></param>
        private void UpdateEntityZone(GMEntity entity, EntityZone zone)
        {
            // Clears the static scratch list so nothing is left over from another entity processed
            // earlier in the same tick.
            if (m_TempAreaList.Count > 0)
            {
                m_TempAreaList.Clear();
            }

            //检测可行走区域的掩码
            UpdateNavMeshZone(entity, zone);

            if (m_AllZone.Count < 1)
            {
                return;
            }

            if (zone.enters != null && zone.enters.Count > 0)
            {
                foreach (var area in zone.enters)
                {
                    if (area.areaName == "task_act_32103")
                    {
                        Debug.Log("~~~~~~~~~~~~~");
                    }

                    // Areas the entity has left are only collected here. Removing them from
                    // zone.enters inside this foreach would change the list while it is being
                    // enumerated, which List<T> rejects with InvalidOperationException.
                    if (CheckZoneContains(entity, area) == false)
                    {
                        m_TempAreaList.Add(area);
                    }
                }
            }

            // Exit events fire before entry events. A callback therefore sees an entity leave its
            // old area before it enters a new one in the same tick.
            if (m_TempAreaList.Count > 0)
            {
                foreach(var area in m_TempAreaList)
                {
                    zone.enters.Remove(area);
                    CallEvent(zone, area, false, entity);
                }
                m_TempAreaList.Clear();
            }

            // Scans every registered area and keeps those that contain the entity but are not yet
            // in its enters list. An entity inside overlapping areas is reported as inside each
            // one.
            foreach (var area in m_AllZone)
            {
                if (CheckZoneContains(entity, area))
                {
                    if (CheckEntersContains(zone, area) == false)
                    {
                        m_TempAreaList.Add(area);
                    }
                }
            }

            if (m_TempAreaList.Count > 0)
            {
                // enters starts out null for a new EntityZone and is only created when the first
                // entry happens.
                if (zone.enters == null)
                {
                    zone.enters = new List<ZoneArea>();
                }

                foreach (var area in m_TempAreaList)
                {
                    zone.enters.Add(area);
                    CallEvent(zone, area, true, entity);
                }

                m_TempAreaList.Clear();
            }
        }

        /// <summary>
        /// 更新斗蛐蛐区域实体碰撞区域
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="zone"></param>
        private void UpdateEntityArenaZone(GMEntity entity, EntityZone zone)
        {
            // Same two-phase diff as UpdateEntityZone, run against the arena area list with its
            // own scratch list. It skips the nav mesh check.
            if (m_TempAreaList2.Count > 0)
            {
                m_TempAreaList2.Clear();
            }

            if (m_AllArenaZone.Count < 1)
            {
                return;
            }

            if (zone.enters != null && zone.enters.Count > 0)
            {
                foreach (var area in zone.enters)
                {
                    if (CheckZoneContains(entity, area) == false)
                    {
                        m_TempAreaList2.Add(area);
                    }
                }
            }

            if (m_TempAreaList2.Count > 0)
            {
                foreach (var area in m_TempAreaList2)
                {
                    zone.enters.Remove(area);
                    CallEvent(zone, area, false, entity);
                }
                m_TempAreaList2.Clear();
            }

            foreach (var area in m_AllArenaZone)
            {
                if (CheckZoneContains(entity, area))
                {
                    if (CheckEntersContains(zone, area) == false)
                    {
                        m_TempAreaList2.Add(area);
                    }
                }
            }

            if (m_TempAreaList2.Count > 0)
            {
                if (zone.enters == null)
                {
                    zone.enters = new List<ZoneArea>();
                }

                foreach (var area in m_TempAreaList2)
                {
                    zone.enters.Add(area);
                    CallEvent(zone, area, true, entity);
                }

                m_TempAreaList2.Clear();
            }
        }

        /// <summary>
        /// 检测实体可行走区域掩码
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="zone"></param>
        private void UpdateNavMeshZone(GMEntity entity, EntityZone zone)
        {
            // The nav mask is looked up at the entity's current position. A result equal to the
            // stored mask, or -1, returns early and keeps the old mask and index, so no events
            // fire for that tick.
            Vector3 pos = entity.transform.position;
            int mask = PelviZaUtility.GetNavMeshLayerMask(pos.x, pos.y, pos.z, -1);
            if (mask == zone.navmeshMask) return;
            if (mask == -1) return;
            // Reports an exit from the old layer index, stores the new mask, then reports an entry
            // into the new index. Example: going from mask 1 to mask 8 sends exit for 0, then
            // enter for 3.
            CallMavMeshEvent(zone, zone.navmeshIndex, false, entity);
            zone.navmeshMask = mask;
            zone.navmeshIndex = MaskToIndex(mask);
            CallMavMeshEvent(zone, zone.navmeshIndex, true, entity);
        }

        /// <summary>
        /// 检测实体碰撞区域是否已经进入
        /// </summary>
        private bool CheckEntersContains(EntityZone entityZone, ZoneArea area)
        {
            // A null enters list means the entity has never entered an area, so the answer is
            // false.
            if (entityZone.enters == null)
            {
                return false;
            }

            return entityZone.enters.Contains(area);
        }

        /// <summary>
        /// 检测实体是否在区域碰撞区域
        /// </summary>
        private bool CheckZoneContains(GMEntity entity, ZoneArea area)
        {
            // For a circle the radius is half the height band. Example: AddArea with py 0 and sy
            // 10 gives miny -5 and maxy 5, so the radius is 5. Only x and z are compared, so
            // entity height is ignored.
            if (area.areaType == (int)ZoneAreaType.CircleArea)
            {
                return IsInCircle(area.x1, area.z1, entity.transform.position.x, entity.transform.position.z, (area.maxy - area.miny) / 2); 
            }

            if (area.areaType == (int)ZoneAreaType.PolygonArea)
            {
                // The polygon test also uses only x and z. The zero height band stored by
                // AddPolyArea is never checked.
                return IsInPolygon(area.polygonLength, area.vertX, area.vertZ, entity.transform.position.x, entity.transform.position.z);
            }

            // A rectangle needs the point inside all four edges and y within [miny, maxy]. Both
            // bounds are inclusive.
            return IsInRect2(area.x1, area.z1, area.x2, area.z2, area.x3, area.z3, area.x4, area.z4, entity.transform.position.x, entity.transform.position.z)
                && entity.transform.position.y >= area.miny && entity.transform.position.y <= area.maxy;
        }


        /// <summary>
        /// 回调可行走区域碰撞掩码
        /// </summary>
        private void CallMavMeshEvent(EntityZone entityZone, int layer, bool enter, GMEntity entity = null)
        {
            // When no entity is passed, it is looked up by the stored id. If the lookup finds
            // nothing, the notification is silently dropped.
            if (entity == null)
            {
                entity = GMEntityManager.GetEntity(entityZone.entityId);
            }

            if (entity != null)
            {
                // Passes the layer index where CallEvent passes the area type, with the fixed area
                // name "none".
                entity.Zone_OnZoneArea(enter, "none", layer);
            }
        }

        /// <summary>
        /// Converts a single-bit mask to its bit position, for example 8 to 3 and 1 to 0. A mask
        /// with several bits set, such as 6, returns -1.
        /// </summary>
        private int MaskToIndex(int mask)
        {
            for (int i = 0; i < 32; i++)
            {
                var v = 1 << i;
                if (v == mask)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// 添加一个碰撞矩形区域
        /// </summary>
        public static int AddArea(string name, int type, float px, float py, float pz, float sx, float sy, float sz, float angle, UnityAction<bool, int, string> onChange = null)
        {
            // The height band is centred on py with total height sy. Example: py 2 and sy 4 give
            // miny 0 and maxy 4.
            float miny = py - sy * 0.5f;
            float maxy = py + sy * 0.5f;

            ZoneArea area = null;
            // A circle stores only its centre in x1 and z1. sx, sz and angle are ignored for it,
            // and the radius later comes from sy / 2.
            if (type == (int)ZoneAreaType.CircleArea)
            {
                area = new ZoneArea()
                {
                    guid = GetGUID(),
                    areaName = name,
                    x1 = px,
                    x2 = 0,
                    x3 = 0,
                    x4 = 0,
                    z1 = pz,
                    z2 = 0,
                    z3 = 0,
                    z4 = 0,
                    miny = miny,
                    maxy = maxy,
                    onChange = onChange,
                    areaType = type,
                };
            }
            else
            {
                // The corners are offsets of half sx and half sz around (px, pz), rotated by 360 -
                // angle. Corner 1 is (-,+), 2 is (+,+), 3 is (-,-) and 4 is (+,-). IsInRect2
                // relies on this order for its edge signs.
                PointRotate(px, pz, px - sx * 0.5f, pz + sz * 0.5f, (360 - angle), out float x1, out float z1);
                PointRotate(px, pz, px + sx * 0.5f, pz + sz * 0.5f, (360 - angle), out float x2, out float z2);
                PointRotate(px, pz, px - sx * 0.5f, pz - sz * 0.5f, (360 - angle), out float x3, out float z3);
                PointRotate(px, pz, px + sx * 0.5f, pz - sz * 0.5f, (360 - angle), out float x4, out float z4);

                area = new ZoneArea()
                {
                    guid = GetGUID(),
                    areaName = name,
                    x1 = x1,
                    x2 = x2,
                    x3 = x3,
                    x4 = x4,
                    z1 = z1,
                    z2 = z2,
                    z3 = z3,
                    z4 = z4,
                    miny = miny,
                    maxy = maxy,
                    onChange = onChange,
                    areaType = type,
                };
            }
            

            // Every area goes into m_AllZone. Area and CircleArea also go into the arena list as
            // the same object, so one area can fire events for entities in both maps.
            m_AllZone.Add(area);
            if (type == (int)ZoneAreaType.Area || type == (int)ZoneAreaType.CircleArea)
            {
                m_AllArenaZone.Add(area);
            }
            return area.guid;
        }

        /// <summary>
        /// 添加一个碰撞多边形区域 (tab holds the points in order as x1, z1, x2, z2, ...)
        /// </summary>
        public static int AddPolyArea(string name,
                               int PolygonLength,
                               XLua.LuaTable tab,
                               UnityAction<bool, int, string> onChange = null)
        {
            ZoneArea area = null;

            area = new ZoneArea()
            {
                guid = GetGUID(),
                areaName = name,
                x1 = 0,
                x2 = 0,
                x3 = 0,
                x4 = 0,
                z1 = 0,
                z2 = 0,
                z3 = 0,
                z4 = 0,
                miny = 0,
                maxy = 0,
                onChange = onChange,
                areaType = (int)ZoneAreaType.PolygonArea,
                polygonLength = PolygonLength,
                vertX = new List<float>(),
                vertZ = new List<float>(),
            };
            // The Lua table is read 1-based as alternating x and z. With PolygonLength 3, keys 1
            // to 6 are read, giving the points (t1, t2), (t3, t4) and (t5, t6).
            for (int i = 0; i < PolygonLength; i++)
            {
                tab.Get(i * 2 + 1, out float x);
                tab.Get(i * 2 + 2, out float z);
                area.vertX.Add(x);
                area.vertZ.Add(z);
            }

            // Polygons are added only to the main list, so arena entities never enter them.
            m_AllZone.Add(area);
            return area.guid;
        }

        /// <summary>
        /// 移除一个碰撞区域
        /// </summary>
        public static void RemoveArea(int id, string name = null)
        {
            // A null or empty name means match by guid. Otherwise the name is matched and id is
            // ignored. Each list stops at its first match, so of several areas with the same name
            // only the first one is removed.
            bool checkById = string.IsNullOrEmpty(name);
            for (int i = 0; i < m_AllZone.Count; i++)
            {
                var zone = m_AllZone[i];
                if ((checkById && zone.guid == id) || (checkById == false && zone.areaName == name))
                {
                    // The callback is cleared so that any holder of the removed object can no
                    // longer trigger it.
                    zone.onChange = null;
                    m_AllZone.RemoveAt(i);
                    break;
                }
            }

            for (int i = 0; i < m_AllArenaZone.Count; i++)
            {
                var zone = m_AllArenaZone[i];
                if ((checkById && zone.guid == id) || (checkById == false && zone.areaName == name))
                {
                    zone.onChange = null;
                    m_AllArenaZone.RemoveAt(i);
                    break;
                }
            }

            // The area is dropped from every main-map entity's enters list without firing an exit
            // event. Arena-map entries keep it until Clear.
            var iter = m_EntityMap.GetEnumerator();
            while (iter.MoveNext())
            {
                var entityZone = iter.Current.Value;
                if (entityZone.enters != null && entityZone.enters.Count > 0)
                {
                    for (int i = 0; i < entityZone.enters.Count; i++)
                    {
                        var zone = entityZone.enters[i];
                        if ((checkById && zone.guid == id) || (checkById == false && zone.areaName == name))
                        {
                            entityZone.enters.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 添加一个碰撞实体
        /// </summary>
        public static void AddEntity(int id)
        {
            // A duplicate id is ignored, so the entity keeps what it already entered.
            if (m_EntityMap.ContainsKey(id) == false)
            {
                m_EntityMap.Add(id, new EntityZone() { entityId = id });
            }
        }

        /// <summary>
        /// 移除一个碰撞实体
        /// </summary>
        public static void RemoveEntity(int id)
        {
            EntityZone zone;
            // The entity's record is dropped outright. Areas it was inside get no exit event.
            if (m_EntityMap.TryGetValue(id, out zone))
            {
                m_EntityMap.Remove(id);
            }
        }

        /// <summary>
        /// 添加一个斗蛐蛐碰撞实体
        /// </summary>
        public static void AddArenaEntity(int id)
        {
            // Same as AddEntity but for the arena map. An id may be registered in both maps, with
            // a separate record in each.
            if (m_EntityArenaMap.ContainsKey(id) == false)
            {
                m_EntityArenaMap.Add(id, new EntityZone() { entityId = id });
            }
        }


        /// <summary>
        /// 移除一个斗蛐蛐碰撞实体
        /// </summary>
        public static void RemoveArenaEntity(int id)
        {
            EntityZone zone;
            if (m_EntityArenaMap.TryGetValue(id, out zone))
            {
                m_EntityArenaMap.Remove(id);
            }
        }

        /// <summary>
        /// 实体当前是否在特定类型中 返回：该类型中的bool值
        /// </summary>
        public static bool IsTypeContains(int enittyId, int type)
        {
            // Looks only at the main map. It returns true on the first entered area whose areaType
            // equals type, and false for an unknown entity or an empty enters list.
            EntityZone zone;
            if (m_EntityMap.TryGetValue(enittyId, out zone))
            {
                if (zone.enters != null && zone.enters.Count > 0)
                {
                    foreach (var area in zone.enters)
                    {
                        if (area.areaType == type)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 实体当前是否在特定区域名中 返回：该名字的bool值
        /// </summary>
        public static bool IsNameContains(int enittyId, string name)
        {
            // Also looks only at the main map, matching area names exactly.
            EntityZone zone;
            if (m_EntityMap.TryGetValue(enittyId, out zone))
            {
                if (zone.enters != null && zone.enters.Count > 0)
                {
                    foreach (var area in zone.enters)
                    {
                        if (area.areaName == name)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 调用碰撞事件
        /// </summary>
        private static void CallEvent(EntityZone entityZone, ZoneArea area, bool enter, GMEntity entity = null)
        {
            // Exceptions from the area callback are logged and swallowed, so the entity
            // notification below and the rest of the caller's loop still run.
            if (area.onChange != null)
            {
                try
                {
                    area.onChange(enter, entityZone.entityId, area.areaName);
                }
                catch (Exception ex)
                {
                    XLogger.ERROR(ex.ToString());
                }
            }

            if (entity == null)
            {
                entity = GMEntityManager.GetEntity(entityZone.entityId);
            }

            if (entity != null)
            {
                // The entity gets the area's name and type, while CallMavMeshEvent uses this same
                // method with "none" and a layer index.
                entity.Zone_OnZoneArea(enter, area.areaName, area.areaType);
            }
        }

        /// <summary>
        /// 清理所有碰撞数据
        /// </summary>
        public static void Clear()
        {
            try
            {
                // Sends an exit for every area each entity is inside, in both maps, then empties
                // its enters list. Entities stay registered.
                var itr = m_EntityMap.GetEnumerator();
                while (itr.MoveNext())
                {
                    var entityZone = itr.Current.Value;
                    if (entityZone.enters != null)
                    {
                        foreach (var area in entityZone.enters)
                        {
                            CallEvent(entityZone, area, false);
                        }
                        entityZone.enters.Clear();
                    }
                }

                var iter = m_EntityArenaMap.GetEnumerator();
                while (iter.MoveNext())
                {
                    var entityZone = iter.Current.Value;
                    if (entityZone.enters != null)
                    {
                        foreach (var area in entityZone.enters)
                        {
                            CallEvent(entityZone, area, false);
                        }
                        entityZone.enters.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }

            // Callbacks are cleared only after the exit events above, because clearing them first
            // would suppress those exit callbacks. The area lists are then emptied, leaving no
            // areas to test.
            foreach (var area in m_AllZone)
            {
                area.onChange = null;
            }

            foreach (var area in m_AllArenaZone)
            {
                area.onChange = null;
            }
            m_AllZone.Clear();
            m_AllArenaZone.Clear();
        }

        private void OnDestroy()
        {
            // Because the state is static, destroying any instance of this component clears the
            // data for all of them.
            Clear();
        }

        private void OnDrawGizmos()
        {
            // Draws every area in red, then draws again in green the areas main-map entities are
            // inside, so occupied areas stand out. The original Gizmos color is restored at the
            // end.
            var color = Gizmos.color;
            Gizmos.color = Color.red;
            foreach (var area in m_AllZone)
            {
                if (area.areaType == (int)ZoneAreaType.CircleArea)
                {
                    // The sphere has the same radius as the CircleArea test, half the height band,
                    // centred at mid-height. Polygons take the rectangle branch using their zero
                    // corner fields.
                    float width = area.maxy - area.miny;
                    float y = area.maxy - width / 2;
                    Gizmos.DrawSphere(new Vector3(area.x1, y, area.z1), width/2);
                }
                else
                {
                    float y = area.maxy - (area.maxy - area.miny) / 2;
                    Gizmos.DrawLine(new Vector3(area.x1, y, area.z1), new Vector3(area.x2, y, area.z2));
                    Gizmos.DrawLine(new Vector3(area.x1, y, area.z1), new Vector3(area.x3, y, area.z3));
                    Gizmos.DrawLine(new Vector3(area.x2, y, area.z2), new Vector3(area.x4, y, area.z4));
                    Gizmos.DrawLine(new Vector3(area.x3, y, area.z3), new Vector3(area.x4, y, area.z4));
                }
            }

            Gizmos.color = Color.green;
            var itr = m_EntityMap.GetEnumerator();
            while (itr.MoveNext())
            {
                var entityZone = itr.Current.Value;
                if (entityZone.enters != null)
                {
                    foreach (var area in entityZone.enters)
                    {
                        if (area.areaType == (int)ZoneAreaType.CircleArea)
                        {
                            float width = area.maxy - area.miny;
                            float y = area.maxy - width / 2;
                            Gizmos.DrawSphere(new Vector3(area.x1, y, area.z1), width / 2);
                        }
                        else
                        {
                            float y = area.maxy - (area.maxy - area.miny) / 2;
                            Gizmos.DrawLine(new Vector3(area.x1, y, area.z1), new Vector3(area.x2, y, area.z2));
                            Gizmos.DrawLine(new Vector3(area.x1, y, area.z1), new Vector3(area.x3, y, area.z3));
                            Gizmos.DrawLine(new Vector3(area.x2, y, area.z2), new Vector3(area.x4, y, area.z4));
                            Gizmos.DrawLine(new Vector3(area.x3, y, area.z3), new Vector3(area.x4, y, area.z4));
                        }
                    }
                }
            }
            Gizmos.color = color;
        }

        /*以点（x0，y0）为中心，把点（x1，y1）顺时针旋转θ度
          则 x(x,y) = ((x1-x0)*cos(θ)+(y1-y0)*sin(θ)+x0,-(x1-x0)*sin(θ)+(y1-y0)*cos(θ)+y0) 
        */
        private static void PointRotate(float x0, float y0, float x1, float y1, float angle, out float x, out float y)
        {
            // AddArea passes 360 - angle. Example: angle 90 gives theta 270°, cos 0 and sin -1, so
            // an offset of (1, 0) from the centre maps to (0, 1).
            double theta = angle * Math.PI / 180;
            x = (float)((x1 - x0) * Math.Cos(theta) + (y1 - y0) * Math.Sin(theta) + x0);
            y = (float)(-(x1 - x0) * Math.Sin(theta) + (y1 - y0) * Math.Cos(theta) + y0);
        }

        //叉乘计算方式，得到3个方向向量AB AC AD，从A开始看，若D点都在BC顺序，则顺时针；若D点在BC逆序，则逆时针
        //判断点（x2,y2）在直线x0y0-x1y1的那一侧
        //return : = 0 表示点在直线上   >0表示在直线右边  <0表示在直线左边 
        private static float GetPointPos(float x0, float y0, float x1, float y1, float x2, float y2)
        {
            // This is the 2D cross product of (x1 - x0, y1 - y0) and (x2 - x0, y2 - y0), with its
            // sign flipped.
            float ret = (x2 - x0) * (y1 - y0) - (x1 - x0) * (y2 - y0);
            return ret;
        }

        //判断point是否在矩形ABCD内
        private static bool IsInRect2(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4, float x, float y)
        {
            // Example: px 0, pz 0, sx 2, sz 2 and angle 0 give corners (-1,1), (1,1), (-1,-1) and
            // (1,-1). Testing the point (0,0) against edges 1→2, 4→3, 3→1 and 2→4 gives 2 each
            // time, all ≥ 0, so it is inside. Points on an edge give 0 and also count as inside.
            return GetPointPos(x1, y1, x2, y2, x, y) >= 0 && GetPointPos(x4, y4, x3, y3, x, y) >= 0 && GetPointPos(x3, y3, x1, y1, x, y) >= 0 && GetPointPos(x2, y2, x4, y4, x, y) >= 0;
        }

        //判断坐标（x,y）是否在圆半径radius，以（cx，cy）为圆心的圆内
        private static bool IsInCircle(float x, float y, float cx, float cy, float radius)
        {
            // The comparison is strict, so a point exactly on the circle is outside, unlike the
            // rectangle test.
            return Math.Sqrt((x - cx) * (x - cx) + (y - cy) * (y - cy)) < radius;
        }

        // 判断点在多边形内: even-odd crossing of a ray from (x,z) towards +x
        private static bool IsInPolygon(int nvert, List<float> vertX, List<float> vertZ, float x, float z)
        {
            bool inside = false;
            // j trails i and starts at the last vertex, so the edge closing the polygon from the
            // last point back to the first is also tested. nvert 0 skips the loop and returns
            // false.
            for (int i = 0, j = nvert - 1; i < nvert; j = i++)
            {
                // An edge counts only when it straddles z, with exactly one end strictly above.
                // This also means its two z values differ, so the division never divides by zero.
                // Example: for the square (0,0), (2,0), (2,2), (0,2) and the point (1,1), only
                // edge (2,0)-(2,2) crosses to the right at x 2, so there is one toggle and the
                // point is inside.
                if ((vertZ[i] > z) != (vertZ[j] > z) && x < (vertX[j] - vertX[i]) * (z - vertZ[i]) / (vertZ[j] - vertZ[i]) + vertX[i])
                {
                    inside = !inside;
                }
            }
            return inside;
        }
    }

}
