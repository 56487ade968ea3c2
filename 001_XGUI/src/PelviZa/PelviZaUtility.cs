/*
 * Static helpers answer spatial queries against the Unity scene: physics raycasts and box casts
 * find floor, wall and water heights and obstructions, and NavMesh queries build, test and measure
 * walking paths. Most methods take loose float coordinates and pack them into static scratch
 * vectors, so the vectors are shared and each call overwrites what the previous call left there.
 * Height probes start above the given point and cast downward, and treat a y of zero or less as
 * unknown. Screen-to-world methods map a GUI camera point through the viewport into the main
 * camera before casting a ray.
 */
namespace PelviZa
{
    using System.Collections.Generic;
    using UnityEngine;

    public class PelviZaUtility
    {
        /// <summary>
        /// Shifting 1 by a layer index turns it into a single-layer mask for Physics queries; the
        /// floor, wall and water masks are built once here and combined with | where a query needs
        /// more than one.
        /// </summary>
        private static int s_FloorLayer = (int) (((int) 1) << GMEntityDefine.floorLayer);
        private static int s_WallLayer = (int) (((int) 1) << GMEntityDefine.wallLayer);
        private static int s_WaterSurface = (int) (((int) 1) << GMEntityDefine.waterSurface);
        /// <summary>
        /// Downward probes start this far above the given y, so a point lying a little under the
        /// surface still finds it. The field is public and mutable, so changing it moves the start
        /// of every probe that reads it.
        /// </summary>
        public static float floorHeightOffset = 4f;
        public static float navMeshInvalidRaidus = 2f;
        /// <summary>
        /// Scratch vectors and colour, reused by many methods, so their contents are only
        /// meaningful inside the call that set them.
        /// </summary>
        private static Vector3 s_TempV3 = Vector3.zero;
        private static Vector3 s_TempV3_2 = Vector3.zero;
        private static Color s_TempColor = Color.white;
        /// <summary>
        /// Fixed buffer for RaycastNonAlloc; a click can report at most 16 hits, and any further
        /// hits are dropped.
        /// </summary>
        private static RaycastHit[] tempHits = new RaycastHit[0x10];
        private static List<int> s_EntityIds = new List<int>();
        /// <summary>
        /// Output of GetClickEntityIds; it is cleared and refilled on each call, so callers must
        /// read it before the next call.
        /// </summary>
        public static List<int> clickEntityIds = new List<int>();
        private static Vector3 calcPathSpos = Vector3.zero;
        private static Vector3 calcPathEpos = Vector3.zero;
        private static Vector3 calcDpos = Vector3.zero;
        /// <summary>
        /// Path reused by CalculatePathValid, so its corners are replaced by the next validity
        /// check.
        /// </summary>
        private static UnityEngine.AI.NavMeshPath s_tempPath = new UnityEngine.AI.NavMeshPath();

        public static bool CalculateOffsetOverGround(float x, float y, float z, out float posY, float upDis = 1)
        {
            posY = y;
            s_TempV3.Set(x, y, z);
            RaycastHit hit;
            // A positive upDis casts upward against the water layer; zero or negative casts along
            // up*upDis against the floor, which for a negative value is downward.
            int num = (upDis > 0) ? s_WaterSurface : s_FloorLayer;
            if (Physics.Raycast(s_TempV3, Vector3.up * upDis, out hit, 200f, num))
            {
                posY = hit.point.y;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The navMeshInvalidRaidus parameter hides the static field of the same name, so snapping
        /// here uses the argument, 2.5 by default. The result is the success flag of the last
        /// CalculatePath call made, and path holds that attempt's corners.
        /// </summary>
        public static bool CalculatePath(float sx, float sy, float sz, float ex, float ey, float ez, int areaMask, UnityEngine.AI.NavMeshPath path, float navMeshInvalidRaidus = 2.5f)
        {
            calcPathSpos.Set(sx, sy, sz);
            calcPathEpos.Set(ex, ey, ez);
            UnityEngine.AI.NavMeshHit hit;
            bool flag = UnityEngine.AI.NavMesh.CalculatePath(calcPathSpos, calcPathEpos, areaMask, path);
            // Only an incomplete first attempt leads to moving the endpoints and recalculating.
            if (path.status != UnityEngine.AI.NavMeshPathStatus.PathComplete)
            {
                // An endpoint is moved only when no closest edge is found for it and a NavMesh
                // point exists within the radius; the start and end are checked separately.
                if (!UnityEngine.AI.NavMesh.FindClosestEdge(calcPathSpos, out hit, areaMask) && UnityEngine.AI.NavMesh.SamplePosition(calcPathSpos, out hit, navMeshInvalidRaidus, areaMask))
                {
                    calcPathSpos.Set(hit.position.x, hit.position.y, hit.position.z);
                }
                if (!UnityEngine.AI.NavMesh.FindClosestEdge(calcPathEpos, out hit, areaMask) && UnityEngine.AI.NavMesh.SamplePosition(calcPathEpos, out hit, navMeshInvalidRaidus, areaMask))
                {
                    calcPathEpos.Set(hit.position.x, hit.position.y, hit.position.z);
                }
                flag = UnityEngine.AI.NavMesh.CalculatePath(calcPathSpos, calcPathEpos, areaMask, path);
            }
            // A partial path is retried with a filter that sets the cost of the WalkableLowArea to
            // 1, and if still partial, to 0.1, so that area becomes cheaper to cross on the second
            // retry.
            if (flag && (path.status == UnityEngine.AI.NavMeshPathStatus.PathPartial))
            {
                UnityEngine.AI.NavMeshQueryFilter filter = new UnityEngine.AI.NavMeshQueryFilter();
                filter.areaMask = areaMask;
                filter.SetAreaCost(GMEntityDefine.WalkableLowArea, 1f);
                flag = UnityEngine.AI.NavMesh.CalculatePath(calcPathSpos, calcPathEpos, filter, path);
            }
            if (flag && (path.status == UnityEngine.AI.NavMeshPathStatus.PathPartial))
            {
                UnityEngine.AI.NavMeshQueryFilter filter2 = new UnityEngine.AI.NavMeshQueryFilter();
                filter2.areaMask = areaMask;
                filter2.SetAreaCost(GMEntityDefine.WalkableLowArea, 0.1f);
                flag = UnityEngine.AI.NavMesh.CalculatePath(calcPathSpos, calcPathEpos, filter2, path);
            }
            // In the editor the final path is drawn for 20 seconds, green when complete and red
            // otherwise.
            if (flag && Application.isEditor)
            {
                Color green = (path.status == UnityEngine.AI.NavMeshPathStatus.PathComplete) ? Color.green : Color.red;
                for (int i = 0; i < (path.corners.Length - 1); i++)
                {
                    Debug.DrawLine(path.corners[i], path.corners[i + 1], green, 20f);
                }
            }
            return flag;
        }

        /// <summary>
        /// Debug variant: only the start point is snapped, the corners are drawn in the given
        /// colour for 1.5 seconds, and it returns true in every case, so only the drawing reflects
        /// the query.
        /// </summary>
        public static bool CalculatePathTest(float sx, float sy, float sz, float ex, float ey, float ez, int areaMask, Color color, float navMeshInvalidRaidus = 2.5f)
        {
            calcPathSpos.Set(sx, sy, sz);
            calcPathEpos.Set(ex, ey, ez);
            UnityEngine.AI.NavMeshPath path = new UnityEngine.AI.NavMeshPath();
            UnityEngine.AI.NavMeshHit hit;
            bool flag = UnityEngine.AI.NavMesh.CalculatePath(calcPathSpos, calcPathEpos, areaMask, path);
            if ((path.status != UnityEngine.AI.NavMeshPathStatus.PathComplete) && UnityEngine.AI.NavMesh.SamplePosition(calcPathSpos, out hit, navMeshInvalidRaidus, areaMask))
            {
                calcPathSpos.Set(hit.position.x, hit.position.y, hit.position.z);
                flag = UnityEngine.AI.NavMesh.CalculatePath(calcPathSpos, calcPathEpos, areaMask, path);
            }
            if (flag)
            {
                for (int i = 0; i < (path.corners.Length - 1); i++)
                {
                    Debug.DrawLine(path.corners[i], path.corners[i + 1], color, 1.5f);
                }
            }
            return true;
        }

        /// <summary>
        /// True only for a complete path; a partial or invalid result counts as not walkable.
        /// </summary>
        public static bool CalculatePathValid(float sx, float sy, float sz, float ex, float ey, float ez, int areaMask)
        {
            calcPathSpos.Set(sx, sy, sz);
            calcPathEpos.Set(ex, ey, ez);
            UnityEngine.AI.NavMesh.CalculatePath(calcPathSpos, calcPathEpos, areaMask, s_tempPath);
            return s_tempPath.status == UnityEngine.AI.NavMeshPathStatus.PathComplete;
        }

        /// <summary>
        /// Returns the area mask of the nearest NavMesh point within 5 units, or -1 when sampling
        /// finds nothing.
        /// </summary>
        public static int GetNavMeshLayerMask(float sx, float sy, float sz, int areaMask = -1)
        {
            int num = -1;
            s_TempV3.Set(sx, sy, sz);
            UnityEngine.AI.NavMeshHit hit;
            if (UnityEngine.AI.NavMesh.SamplePosition(s_TempV3, out hit, 5, areaMask))
            {
                num = hit.mask;
            }
            return num;
        }

        /// <summary>
        /// Sums the straight lengths between consecutive corners; corners (0,0,0), (3,0,4),
        /// (3,0,10) give 5 + 6 = 11. A null path, an incomplete path or fewer than two corners
        /// gives 0.
        /// </summary>
        public static float CalculatePathDistance(UnityEngine.AI.NavMeshPath path)
        {
            float num = 0f;
            if (path == null)
            {
                return num;
            }
            if (path.status != UnityEngine.AI.NavMeshPathStatus.PathComplete)
            {
                return num;
            }
            Vector3[] corners = path.corners;
            if (corners != null && corners.Length > 1)
            {
                for (int i = 0; i < corners.Length - 1;)
                {
                    // The left operand reads corners[i] before ++i advances, so each pass measures
                    // one segment and moves to the next.
                    num += Vector3.Distance(corners[i], corners[++i]);
                }
            }
            return num;
        }

        /// <summary>
        /// Only the found/not-found result is returned; the edge hit itself is discarded.
        /// </summary>
        public static bool FindClosestEdge(float x, float y, float z, int areaMask, UnityEngine.AI.NavMeshPath path)
        {
            UnityEngine.AI.NavMeshHit hit;
            calcDpos.Set(x, y, z);
            return UnityEngine.AI.NavMesh.FindClosestEdge(calcDpos, out hit, areaMask);
        }

        /// <summary>
        /// res is written through NavMesh.SamplePosition's out parameter, so its previous contents
        /// are replaced.
        /// </summary>
        public static bool SamplePosition(float x, float y, float z, float maxDistance, int areaMask, ref UnityEngine.AI.NavMeshHit res)
        {
            calcDpos.Set(x, y, z);
            return UnityEngine.AI.NavMesh.SamplePosition(calcDpos, out res, maxDistance, areaMask);
        }

        /// <summary>
        /// Casts down from 200 above y; dis is y minus the surface height, positive above water and
        /// negative below, so y=5 with a surface at 8 gives -3. A miss leaves dis at -1.
        /// </summary>
        public static bool CalculateWaterSurface(float x, float y, float z, out float dis)
        {
            dis = -1f;
            s_TempV3.Set(x, y + 200f, z);
            RaycastHit hit;
            if (Physics.Raycast(s_TempV3, Vector3.down, out hit, 1000f, s_WaterSurface))
            {
                dis = y - hit.point.y;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The colour arrives packed in a uint and is unpacked by XUtility.UintToColor into the
        /// shared scratch colour; the default is 0xffffffff.
        /// </summary>
        public static void DebugDrawLine(float sx, float sy, float sz, float ex, float ey, float ez, uint color = 0xffffffff, float duration = 1f)
        {
            s_TempV3.Set(sx, sy, sz);
            s_TempV3_2.Set(ex, ey, ez);
            XUtility.UintToColor(color, out s_TempColor);
            Debug.DrawLine(s_TempV3, s_TempV3_2, s_TempColor, duration);
        }

        /// <summary>
        /// Returns the raw number of physics hits on the entity layer, which can exceed the number
        /// of ids added, because a collider that matches no entity adds nothing.
        /// </summary>
        public static int GetClickEntityIds(float x, float y, float z)
        {
            if (clickEntityIds.Count > 0)
            {
                clickEntityIds.Clear();
            }
            Vector3 origin = new Vector3(x, y, z);
            // The point is taken as a GUI camera screen position, mapped to viewport space and
            // then to the main camera's screen space so the ray starts from the main camera.
            origin = XCamera.mainCamera.ViewportToScreenPoint(XCamera.guiCamera.ScreenToViewportPoint(origin));
            int num = Physics.RaycastNonAlloc(XCamera.mainCamera.ScreenPointToRay(origin), tempHits, float.PositiveInfinity, ((int) 1) << GMEntityDefine.entityLayer);
            if ((num > 0) && ((GMEntityManager.entityMap != null) && (GMEntityManager.entityMap.Count > 0)))
            {
                for (int i = 0; i < num; i++)
                {
                    RaycastHit hit = tempHits[i];
                    // Each hit scans the whole entity map for the owner of its collider and stops
                    // at the first match.
                    foreach (KeyValuePair<int, GMEntity> pair in GMEntityManager.entityMap)
                    {
                        if (hit.collider == pair.Value.collider)
                        {
                            clickEntityIds.Add(pair.Value.entityId);
                            break;
                        }
                    }
                }
            }
            return num;
        }

        /// <summary>
        /// Like GetFloorHeightEx but with a caller-supplied layer mask, which must already be a bit
        /// mask and not a layer index.
        /// </summary>
        public static bool GetCustomHeightEx(float x, float y, float z, out float result, out Vector3 normal, int CustomLayer)
        {
            normal = Vector3.zero;
            result = y;
            if (y <= 0f)
            {
                y = 1000f;
            }
            s_TempV3.Set(x, y + floorHeightOffset, z);
            RaycastHit hit;
            if (Physics.Raycast(s_TempV3, Vector3.down, out hit, 1000f, CustomLayer))
            {
                result = hit.point.y;
                normal = hit.normal;
                return true;
            }
            return false;
        }

        /// <summary>
        /// result keeps the original y on a miss, because it is assigned before y is replaced. With
        /// y=0 the ray starts at 1004 and reaches down to 4; with y=10 it starts at 14 and reaches
        /// 1000 below that.
        /// </summary>
        public static bool GetFloorHeight(float x, float y, float z, out float result)
        {
            result = y;
            if (y <= 0f)
            {
                y = 1000f;
            }
            s_TempV3.Set(x, y + floorHeightOffset, z);
            RaycastHit hit;
            if (Physics.Raycast(s_TempV3, Vector3.down, out hit, 1000f, s_FloorLayer))
            {
                result = hit.point.y;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The box uses size as half-extents, and maxdistance defaults to 1, so only a short drop
        /// is swept: with y=10 and size 1 the box spans 13 to 15 and moves down to span 12 to 14.
        /// </summary>
        public static bool GetFloorHeight(float x, float y, float z, out Vector3 result, float size = 1, float maxdistance = 1)
        {
            result = new Vector3(x, y, z);
            if (y <= 0f)
            {
                y = 1000f;
            }
            s_TempV3.Set(x, y + floorHeightOffset, z);
            RaycastHit hit;
            if (Physics.BoxCast(s_TempV3, new Vector3(size, size, size), Vector3.down, out hit, Quaternion.identity, maxdistance, s_FloorLayer))
            {
                result = hit.point;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A positive len is extended by the start offset so the ray still reaches len below y:
        /// y=10, len=3 starts at 14 with length 7 and stops at 7. A len of zero or less means 1000.
        /// </summary>
        public static bool GetFloorHeight(float x, float y, float z, float len, out float result)
        {
            result = y;
            if (y <= 0f)
            {
                y = 1000f;
            }
            if (len <= 0f)
            {
                len = 1000f;
            }
            else
            {
                len += floorHeightOffset;
            }
            s_TempV3.Set(x, y + floorHeightOffset, z);
            RaycastHit hit;
            if (Physics.Raycast(s_TempV3, Vector3.down, out hit, len, s_FloorLayer))
            {
                result = hit.point.y;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same probe as GetFloorHeight but also returns the surface normal, which stays zero on a
        /// miss.
        /// </summary>
        public static bool GetFloorHeightEx(float x, float y, float z, out float result, out Vector3 normal)
        {
            normal = Vector3.zero;
            result = y;
            if (y <= 0f)
            {
                y = 1000f;
            }
            s_TempV3.Set(x, y + floorHeightOffset, z);
            RaycastHit hit;
            if (Physics.Raycast(s_TempV3, Vector3.down, out hit, 1000f, s_FloorLayer))
            {
                result = hit.point.y;
                normal = hit.normal;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the caller's Offset instead of floorHeightOffset for the start height, while
        /// keeping the 1000-unit reach.
        /// </summary>
        public static bool GetFloorHeightWithOffset(float x, float y, float z, float Offset, out float result)
        {
            result = y;
            if (y <= 0f)
            {
                y = 1000f;
            }
            s_TempV3.Set(x, y + Offset, z);
            RaycastHit hit;
            if (Physics.Raycast(s_TempV3, Vector3.down, out hit, 1000f, s_FloorLayer))
            {
                result = hit.point.y;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Box cast of half-extent size over the full 1000-unit reach; result is the contact point,
        /// or the input point on a miss.
        /// </summary>
        public static bool GetFloorValidPosition(float x, float y, float z, out Vector3 result, float size = 1)
        {
            result = new Vector3(x, y, z);
            if (y <= 0f)
            {
                y = 1000f;
            }
            s_TempV3.Set(x, y + floorHeightOffset, z);
            RaycastHit hit;
            if (Physics.BoxCast(s_TempV3, new Vector3(size, size, size), Vector3.down, out hit, Quaternion.identity, 1000f, s_FloorLayer))
            {
                result = hit.point;
                return true;
            }
            return false;
        }

        /// <summary>
        /// NavMesh.Raycast reports a hit when the straight walk from start to end is blocked, and
        /// it is given all areas here. Without a hit the outputs stay at the end point.
        /// </summary>
        public static bool GetNavMeshRaycast(float sx, float sy, float sz, float ex, float ey, float ez, out float rx, out float ry, out float rz, float hitSubDis = 0)
        {
            s_TempV3.Set(sx, sy, sz);
            s_TempV3_2.Set(ex, ey, ez);
            rx = ex;
            ry = ey;
            rz = ez;
            UnityEngine.AI.NavMeshHit hit;
            Vector3 ir = s_TempV3_2;
            if (UnityEngine.AI.NavMesh.Raycast(s_TempV3, ir, out hit, -1))
            {
                if (hitSubDis > 0f)
                {
                    // Pulls the hit back toward the start: a hit at (10,0,0) from (0,0,0) with
                    // hitSubDis 2 becomes (8,0,0). A hitSubDis larger than the hit distance moves
                    // the point past the start.
                    hit.position -= (hit.position - s_TempV3).normalized * hitSubDis;
                }
                rx = hit.position.x;
                ry = hit.position.y;
                rz = hit.position.z;
            }
            return hit.hit;
        }

        /// <summary>
        /// Resamples a polyline at roughly step intervals, always keeping the first point; a null
        /// or empty input returns null.
        /// </summary>
        public static Vector3[] GetPathPoints(Vector3[] path, float step)
        {
            if (path == null)
            {
                return null;
            }
            if (path.Length < 1)
            {
                return null;
            }
            List<Vector3> list = new List<Vector3>();
            for (int i = 0; i < path.Length; i++)
            {
                if (i == 0)
                {
                    list.Add(path[0]);
                }
                else
                {
                    Vector3 vector = (Vector3)(path[i] - path[i - 1]);
                    vector = vector.normalized;
                    // The segment count is distance/step rounded half up: length 10 with step 3
                    // gives 3.33, so 3 segments and points at 3, 6 and 10; step 4 gives 2.5, so 3
                    // segments and points at 4, 8 and 10.
                    float num2 = Vector3.Distance(path[i], path[i - 1]) / step;
                    int num3 = (int)num2;
                    if ((num2 - num3) >= 0.5f)
                    {
                        num3++;
                    }
                    // A segment shorter than half a step rounds to zero and adds nothing, not even
                    // its end point, though the next segment is still measured from that end
                    // point.
                    if (num3 >= 1)
                    {
                        for (int j = 1; j < num3; j++)
                        {
                            Vector3 item = (vector * j) * step;
                            item += path[i - 1];
                            list.Add(item);
                        }
                        list.Add(path[i]);
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Casts against floor and wall layers only as far as the end point; on a hit the outputs
        /// are the contact point, otherwise they stay at the end. Equal start and end give a
        /// zero-length ray.
        /// </summary>
        public static bool GetRaycastObstruct(float sx, float sy, float sz, float ex, float ey, float ez, out float rx, out float ry, out float rz)
        {
            s_TempV3.Set(sx, sy, sz);
            s_TempV3_2.Set(ex, ey, ez);
            rx = ex;
            ry = ey;
            rz = ez;
            Vector3 direction = (s_TempV3_2 - s_TempV3).normalized;
            float distance = Vector3.Distance(s_TempV3, s_TempV3_2);
            RaycastHit hit;
            if (Physics.Raycast(s_TempV3, direction, out hit, distance, s_FloorLayer | s_WallLayer))
            {
                rx = hit.point.x;
                ry = hit.point.y;
                rz = hit.point.z;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same as GetRaycastObstruct but only walls count, so floor geometry between the points is
        /// ignored.
        /// </summary>
        public static bool GetRaycastWallObstruct(float sx, float sy, float sz, float ex, float ey, float ez, out float rx, out float ry, out float rz)
        {
            s_TempV3.Set(sx, sy, sz);
            s_TempV3_2.Set(ex, ey, ez);
            rx = ex;
            ry = ey;
            rz = ez;
            Vector3 direction = (s_TempV3_2 - s_TempV3).normalized;
            float distance = Vector3.Distance(s_TempV3, s_TempV3_2);
            RaycastHit hit;
            if (Physics.Raycast(s_TempV3, direction, out hit, distance, s_WallLayer))
            {
                rx = hit.point.x;
                ry = hit.point.y;
                rz = hit.point.z;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same downward probe as GetFloorHeight, against the water layer.
        /// </summary>
        public static bool GetWaterSurfaceHeight(float x, float y, float z, out float result)
        {
            result = y;
            if (y <= 0f)
            {
                y = 1000f;
            }
            s_TempV3.Set(x, y + floorHeightOffset, z);
            RaycastHit hit;
            if (Physics.Raycast(s_TempV3, Vector3.down, out hit, 1000f, s_WaterSurface))
            {
                result = hit.point.y;
                return true;
            }
            return false;
        }

        /// <summary>
        /// x and y are GUI camera screen coordinates; the point is mapped through the viewport into
        /// the main camera and the resulting ray must hit floor within 1000 units, leaving result
        /// at zero otherwise.
        /// </summary>
        public static bool GetWoldPos(float x, float y, out Vector3 result)
        {
            Vector3 vector = new Vector3(x, y, 0f);
            result = Vector3.zero;
            vector = XCamera.mainCamera.ViewportToScreenPoint(XCamera.guiCamera.ScreenToViewportPoint(vector));
            RaycastHit hit;
            if (Physics.Raycast(XCamera.mainCamera.ScreenPointToRay(vector), out hit, 1000f, s_FloorLayer))
            {
                result = hit.point;
                return true;
            }
            return false;
        }
    }
}
