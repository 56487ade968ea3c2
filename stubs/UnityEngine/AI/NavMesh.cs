// Stand-in for UnityEngine (the Unity engine, not available here): UnityEngine.AI NavMesh queries, NavMeshPath, NavMeshHit,
// NavMeshQueryFilter, NavMeshPathStatus, OffMeshLink.
// Plain: no mesh is baked, so the stand-in's mesh is everywhere and of area "Walkable" (0). SamplePosition returns the
// input point, a path from A to B is the straight segment, NavMesh.Raycast is never blocked and there is no edge to find.
// A query whose area mask leaves out Walkable finds nothing. Area names beyond Unity's three built-in ones get the next
// free index the first time they are asked for, as if the project had defined them.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete = 0,
        PathPartial = 1,
        PathInvalid = 2
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }

        public int mask { get; set; }

        public bool hit { get; set; }
    }

    public struct NavMeshQueryFilter
    {
        private Dictionary<int, float> m_Costs;

        public int areaMask { get; set; }

        public void SetAreaCost(int areaIndex, float cost)
        {
            if (m_Costs == null)
            {
                m_Costs = new Dictionary<int, float>();
            }
            m_Costs[areaIndex] = cost;
        }
    }

    public class NavMeshPath
    {
        private Vector3[] m_Corners = new Vector3[0];

        public Vector3[] corners
        {
            get { return (Vector3[])m_Corners.Clone(); }
        }

        public NavMeshPathStatus status { get; private set; } = NavMeshPathStatus.PathInvalid;

        public void ClearCorners()
        {
            m_Corners = new Vector3[0];
            status = NavMeshPathStatus.PathInvalid;
        }

        internal void Set(NavMeshPathStatus newStatus, params Vector3[] newCorners)
        {
            status = newStatus;
            m_Corners = newCorners;
        }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        private const int WalkableMask = 1;

        private static readonly List<string> s_Areas = new List<string> { "Walkable", "Not Walkable", "Jump" };

        public static int GetAreaFromName(string areaName)
        {
            int index = s_Areas.IndexOf(areaName);
            if (index < 0 && !string.IsNullOrEmpty(areaName) && s_Areas.Count < 32)
            {
                s_Areas.Add(areaName);
                index = s_Areas.Count - 1;
            }
            return index;
        }

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            bool found = (areaMask & WalkableMask) != 0;
            hit = new NavMeshHit { position = found ? sourcePosition : Vector3.zero, mask = found ? WalkableMask : 0, hit = found };
            return found;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            if ((areaMask & WalkableMask) == 0)
            {
                path.Set(NavMeshPathStatus.PathInvalid);
                return false;
            }
            path.Set(NavMeshPathStatus.PathComplete, sourcePosition, targetPosition);
            return true;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, NavMeshQueryFilter filter, NavMeshPath path)
        {
            return CalculatePath(sourcePosition, targetPosition, filter.areaMask, path);
        }

        // True when something blocks the way; here only a mask without Walkable does, at the start.
        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
        {
            bool open = (areaMask & WalkableMask) != 0;
            hit = new NavMeshHit { position = open ? targetPosition : sourcePosition, mask = open ? WalkableMask : 0, hit = !open };
            return !open;
        }

        public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return false;
        }
    }

    public class OffMeshLink : Behaviour
    {
        public Transform startTransform { get; set; }

        public Transform endTransform { get; set; }

        public int area { get; set; }

        public bool biDirectional { get; set; } = true;

        // Link end points would be re-read from the transforms; there is no mesh to connect.
        public void UpdatePositions()
        {
        }
    }
}
