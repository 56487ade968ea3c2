/*
 * Static scene queries for gameplay code: Unity physics casts against the Floor and Wall layers
 * give ground heights and wall hits, and NavMesh calls give paths, reachability, snapped positions
 * and area names. Most methods write their inputs into shared static scratch vectors before
 * casting. They report misses with 0 or Vector3.zero rather than a flag, so callers compare
 * against those values. Multi-value results come back as a returned x, with y and z passed through
 * out or ref parameters.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

namespace SelneRo.Scene
{
    public class SceneUtil
    {
        public static float floorHeightOffset = 2;
        /// <summary>
        /// Scratch vectors shared by the methods below; each method writes them before casting, so
        /// no query relies on values left by another.
        /// </summary>
        static Vector3 point1 = Vector3.zero;
        static Vector3 point2 = Vector3.zero;
        static Vector3 dir = Vector3.zero;
        public static Ray ray = new Ray();
        /// <summary>
        /// Bit masks for the Floor and Wall physics layers.
        /// </summary>
        static int floorLayer = 1 << LayerMask.NameToLayer("Floor");
        static int wallLayer = 1 << LayerMask.NameToLayer("Wall");

        static int area_water = NavMesh.GetAreaFromName(CENaveshArea.water);
        static int area_Shoal = NavMesh.GetAreaFromName(CENaveshArea.Shoal);
        static int area_Jump = NavMesh.GetAreaFromName(CENaveshArea.Jump);
        static int area_Roof = NavMesh.GetAreaFromName(CENaveshArea.Roof);
        static int area_Walkable = NavMesh.GetAreaFromName(CENaveshArea.Walkable);
        static int area_Indoor = NavMesh.GetAreaFromName(CENaveshArea.Indoor);
        /// <summary>
        /// Union of the six named NavMesh areas; path, reachability, NavMeshRaycast2 and area-name
        /// queries search only these.
        /// </summary>
        static int area_mask =
                1 << area_water
                | 1 << area_Shoal
                | 1 << area_Jump
                | 1 << area_Roof
                | 1 << area_Walkable
                | 1 << area_Indoor;

        /// <summary>
        /// Hits only the Floor layer; the ray parameter, not the static ray field, is used.
        /// </summary>
        public static bool RayRaycaset(Ray ray, float maxDis, out RaycastHit hit)
        {
            if (Physics.Raycast(ray, out hit, maxDis, floorLayer))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 地形高度，非导航
        /// </summary>
        public static float GetTerrainHeight(float x, float z, bool bPlan = true)
        {
            // The cast starts 1000 units up and reaches 2000 down, covering heights from 1000 to
            // -1000.
            float y = 1000.0f;

            point1.x = x;
            point1.y = y;
            point1.z = z;

            RaycastHit hit;
            if (Physics.Raycast(point1, Vector3.down, out hit, y * 2.0f, floorLayer))
            {
                return hit.point.y;
            }
            else if(bPlan)
            {
                // When the thin ray misses, a sphere of radius 1 sweeps the same path and can
                // catch floor within a unit of the ray. When both miss, 0 is returned, the same
                // value as a floor at height 0.
                if (Physics.SphereCast(point1, 1.0f, Vector3.down, out hit, y * 2.0f, floorLayer))
                {
                    return hit.point.y;
                }
            }

            return 0;
        }

        public static float GetTerrainHeight(float x,float y,float z, bool bPlan = true)
        {
            float height = y;
            // A height at or below zero falls back to 1000. Otherwise the cast starts
            // floorHeightOffset above y and runs 2*y, so y = 5 starts at 7 and reaches down to -3.
            if(height <= 0)
            {
                height = 1000.0f;
            }

            point1.x = x;
            point1.y = height + floorHeightOffset;
            point1.z = z;

            RaycastHit hit;
            if (Physics.Raycast(point1, Vector3.down, out hit, height * 2.0f, floorLayer))
            {
                return hit.point.y;
            }
            else if(bPlan)
            {
                if (Physics.SphereCast(point1, 1.0f, Vector3.down, out hit, height * 2.0f, floorLayer))
                {
                    return hit.point.y;
                }
            }

            return 0;
        }

        static public float GetFloorHeight(float x, float y, float z)
        {
            point1.x = x;
            point1.y = y;
            point1.z = z;

            RaycastHit hit;
            // Only floor below the given point and within 100 units is found.
            if (Physics.Raycast(point1, Vector3.down, out hit, 100.0f, floorLayer))
            {
                return hit.point.y;
            }
            return 0;
        }
        static public float GetFloorHeight2(float x, float y, float z)
        {
            point1.x = x;
            point1.y = y;
            point1.z = z;

            RaycastHit hit;
            // Same query swept with a 0.5-radius sphere, so it can land on floor slightly off the
            // vertical line.
            if (Physics.SphereCast(point1, 0.5f, Vector3.down, out hit, 100.0f, floorLayer))
            {
                return hit.point.y;
            }
            return 0;
        }

        /// <summary>
        /// 不是很精确
        /// </summary>
        public static float GetSuperFloorHeight(float x, float z, int maxY, string layerName, out float fy, out float fz)
        {
            // Returns x, with y and z through out parameters; a precise downward ray is tried
            // first, and Vector3.zero from it means no hit.
            int layerMask = 1 << LayerMask.NameToLayer(layerName);
            Vector3 floor = GetFloorPoint(x, z, maxY, layerMask);
            if(floor != Vector3.zero)
            {
                fy = floor.y;
                fz = floor.z;

                return floor.x;
            }

            point1.x = x;
            point1.y = maxY;
            point1.z = z;

            ray.origin = point1;
            ray.direction = Vector3.down;

            RaycastHit hit;
            // Success is read from hit.point rather than from the return value: a miss leaves it
            // at Vector3.zero. If both casts miss, the input x and z come back with y 0.
            Physics.SphereCast(ray, 2.5f, out hit, (float)maxY * 2, layerMask);
            if (hit.point != Vector3.zero)
            {
                fy = hit.point.y;
                fz = hit.point.z;

                return hit.point.x;
            }
            fy = 0;
            fz = z;
            return x;
        }

        public static Vector3 GetFloorPoint(float x, float z, int maxY, int layerMask)
        {
            point1.x = x;
            point1.y = maxY;
            point1.z = z;

            RaycastHit hit;
            // Casts from maxY down 2*maxY, so maxY = 50 covers heights 50 to -50; a miss returns
            // Vector3.zero.
            if (Physics.Raycast(point1, Vector3.down, out hit, (float)maxY * 2, layerMask))
            {
                return hit.point;
            }

            return Vector3.zero;
        }
        
        public static float GetPointHeight(float x, float z, int maxY, string layerName)
        {
            // Same ray as GetFloorPoint but against a named layer, returning only the height, or 0
            // on a miss.
            int layerMask = 1 << LayerMask.NameToLayer(layerName);

            point1.x = x;
            point1.y = maxY;
            point1.z = z;

            RaycastHit hit;
            if (Physics.Raycast(point1, Vector3.down, out hit, (float)maxY * 2, layerMask))
            {
                return hit.point.y;
            }
            return 0;
        }

        public static NavMeshPath FindNavMeshPath(Vector3 sourcePos, Vector3 targetPos)
        {
            NavMeshPath result = new NavMeshPath();
            NavMesh.CalculatePath(sourcePos, targetPos, area_mask, result);
            // On failure the source is snapped onto any NavMesh area within 3 units and the path
            // is tried once more. Null means both tries failed, and a partial path is returned as
            // success.
            if (result.status == NavMeshPathStatus.PathInvalid || result.corners.Length == 0)
            {
                NavMesh.CalculatePath(SceneUtil.NavMeshSamplePosition(sourcePos.x, sourcePos.y, sourcePos.z, 3, -1), targetPos, area_mask, result);
                if (result.status == NavMeshPathStatus.PathInvalid || result.corners.Length == 0)
                {
                    return null;
                }
                return result;
            }

            return result;
        }
        public static bool PathUnimpeded(float sx, float sy, float sz, float dx, float dy, float dz)
        {
            NavMeshPath result = new NavMeshPath();

            point1.x = sx;
            point1.y = sy;
            point1.z = sz;

            point2.x = dx;
            point2.y = dy;
            point2.z = dz;

            NavMesh.CalculatePath(point1, point2, area_mask, result);
            // Only a complete path counts; a partial one reports blocked.
            if (result.status == NavMeshPathStatus.PathComplete)
            {
                return true;
            }
            else { return false; }
        }
        public static float GetNavMeshHeight(float x, float z)
        {
            float h = GetPointHeight(x, z, 1500, "Floor");
            // A 0 from the Floor ray is taken as a miss, and the NavMesh is sampled within 1 unit
            // of (x, 0, z) instead.
            if (h == 0)
                h = NavMeshSamplePosition(x, h, z, 1, -1).y;
            return h;
        }
        public static Vector3 NavMeshSamplePosition(float x, float y, float z, float maxDistance, int areaMask = -1)
        {
            Vector3 result = Vector3.zero;
            result.x = x;
            result.y = y;
            result.z = z;
            NavMeshHit hit;
            if (NavMesh.SamplePosition(result, out hit, maxDistance, areaMask))
            {
                return hit.position;
            }

            // With no NavMesh point within maxDistance, the input position is returned unchanged.
            return result;
        }

        public static NavMeshHit NavMeshRaycast(float sx,float sy ,float sz ,float ex,float ey,float ez , int areaMask=-1)
        {
           
            point1.x = sx;
            point1.y = sy;
            point1.z = sz;
            point2.x = ex;
            point2.y = ey;
            point2.z = ez;

            NavMeshHit hit;
            // The result is returned whether or not the line was blocked; callers check hit.hit.
            NavMesh.Raycast(point1, point2, out hit, areaMask);
            return hit;
        }

        /// <summary>
        /// 返回高度x,高度y,高度z
        /// </summary>
        public static float NavMeshRaycast2(float sx, float sy, float sz, float ex, float ey, float ez,ref float y,ref float z)
        {

            point1.x = sx;
            point1.y = sy;
            point1.z = sz;
            point2.x = ex;
            point2.y = ey;
            point2.z = ez;

            NavMeshHit hit;
            // NavMesh.Raycast is true when the line is stopped before the end point. That stop
            // point is returned as x with y and z, and all three are 0 when the line is clear.
            if (NavMesh.Raycast(point1, point2, out hit, area_mask))
            {
                y = hit.position.y;
                z = hit.position.z;
                return hit.position.x;
            }
            else
            {
                y = 0;
                z = 0;
                return 0;
            }
        }

        /// <summary>
        /// 静态场景壁障
        /// </summary>
        public static float WallRaycast(float beginX, float beginY, float beginZ, float dirX, float dirY, float dirZ, ref float y, ref float z,
            float maxdis = 1)
        {
            point1.x = beginX;
            point1.y = beginY;
            point1.z = beginZ;

            // The second triple is a direction, not an end point; the ray runs maxdis along it on
            // the Wall layer.
            point2.x = dirX;
            point2.y = dirY;
            point2.z = dirZ;

            RaycastHit hit;
            if (Physics.Raycast(point1, point2, out hit, maxdis, wallLayer))
            {
                y = hit.point.y;
                z = hit.point.z;
                return hit.point.x;
            }
            else
            {
                y = 0;
                z = 0;
                return 0;
            }
        }
        public static bool CrashWallEx2(Vector3 start, Vector3 dir, float dis = 1)
        {
            RaycastHit hit;
            if (Physics.Raycast(start, dir, out hit, dis, wallLayer))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public static bool CrashWallEx(out Vector3 hitPoint, Vector3 position, Vector3 dir, float maxdis = 1)
        {
            // hitPoint stays Vector3.zero on a miss.
            hitPoint = Vector3.zero;
            RaycastHit hit;
            if (Physics.Raycast(position, dir, out hit, maxdis, wallLayer))
            {
                hitPoint = hit.point;
                return true;
            }
            else
            {
                return false;
            }
        }
        public static float CrashWallTest(float beginX, float beginY, float beginZ, float dirX, float dirY, float dirZ, float maxDistance = 1)
        {
            point1.x = beginX;
            point1.y = beginY;
            point1.z = beginZ;

            dir.x = dirX;
            dir.y = dirY;
            dir.z = dirZ;

            RaycastHit hit;
            // A wall hit along dir returns 1 and takes precedence. Otherwise 2 means a 0.5 sphere
            // found floor below within maxDistance, and 0 means neither.
            if (Physics.Raycast(point1, dir, out hit, maxDistance, wallLayer))
            {
                return 1;
            }

            if (Physics.SphereCast(point1, 0.5f, Vector3.down, out hit, maxDistance, floorLayer))
            {
                return 2;
            }

            return 0;
        }


        public static string GetNavAreaNameBymask(int mask)
        {
            // Only masks naming exactly one area match; a combined mask returns none.
            if (mask == (1 << area_Jump))
            {
                return CENaveshArea.Jump;
            }
            else if (mask == (1 << area_water))
            {
                return CENaveshArea.water;
            }
            else if (mask == (1 << area_Shoal))
            {
                return CENaveshArea.Shoal;
            }
            else if (mask == (1 << area_Walkable))
            {
                return CENaveshArea.Walkable;
            }
            else if (mask == (1 << area_Roof))
            {
                return CENaveshArea.Roof;
            }
            else if (mask == (1 << area_Indoor))
            {
                return CENaveshArea.Indoor;
            }
            return "none";
        }
        public static string GetPointNavAreaName(float x, float y, float z)
        {
            point1.x = x;
            point1.y = y;
            point1.z = z;
            NavMeshHit hit;
            // Samples within 5 units among the six areas, then names the area of the nearest point
            // from its mask.
            if (NavMesh.SamplePosition(point1, out hit, 5, area_mask))
            {
                return GetNavAreaNameBymask(hit.mask);
            }
            return "none";
        }
        
        /// <summary>
        /// Viewport bounds: x and y from 0 to 1 cover the screen.
        /// </summary>
        static Rect rect = new Rect(0, 0, 1, 1);
        /// <summary>
        /// 判断某坐标点是否在摄像机范围
        /// </summary>
        public static bool IsAPointInACamera(Camera cam,Vector3 wordPos)
        {
            Vector3 tempP = cam.WorldToViewportPoint(wordPos);
            bool isInRect = rect.Contains(tempP);
            bool isNear = false;
            // Viewport z is the distance in front of the camera, so points behind it or past the
            // far plane are rejected even when x and y fall inside.
            if (tempP.z >= cam.nearClipPlane && tempP.z <= cam.farClipPlane)
            {
                isNear = true;
            }
            return isInRect && isNear;
        }
    }

}
