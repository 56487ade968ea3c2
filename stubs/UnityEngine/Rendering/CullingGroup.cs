// Stand-in for UnityEngine (the Unity engine, not available here): CullingGroup, BoundingSphere and CullingGroupEvent, with real frustum and distance tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct BoundingSphere
    {
        public Vector3 position;
        public float radius;
    }

    public struct CullingGroupEvent
    {
        private readonly int m_Index;
        private readonly bool m_IsVisible;
        private readonly bool m_WasVisible;
        private readonly int m_CurrentDistance;
        private readonly int m_PreviousDistance;

        internal CullingGroupEvent(int index, bool isVisible, bool wasVisible, int currentDistance, int previousDistance)
        {
            m_Index = index;
            m_IsVisible = isVisible;
            m_WasVisible = wasVisible;
            m_CurrentDistance = currentDistance;
            m_PreviousDistance = previousDistance;
        }

        public int index
        {
            get { return m_Index; }
        }

        public bool isVisible
        {
            get { return m_IsVisible; }
        }

        public bool hasBecomeVisible
        {
            get { return m_IsVisible && !m_WasVisible; }
        }

        public bool hasBecomeInvisible
        {
            get { return !m_IsVisible && m_WasVisible; }
        }

        public int currentDistance
        {
            get { return m_CurrentDistance; }
        }

        public int previousDistance
        {
            get { return m_PreviousDistance; }
        }
    }

    // Updated when its target camera renders, as in Unity. A sphere is visible when it meets the camera's frustum;
    // its distance band is the number of bounding distances that the gap from the reference point to the sphere's
    // surface reaches. Every sphere starts invisible in band 0.
    public class CullingGroup : IDisposable
    {
        public delegate void StateChanged(CullingGroupEvent sphere);

        private static readonly List<CullingGroup> s_Groups = new List<CullingGroup>();

        private BoundingSphere[] m_Spheres = new BoundingSphere[0];
        private int m_Count;
        private float[] m_Distances = new float[0];
        private Transform m_ReferenceTransform;
        private bool[] m_Visible = new bool[0];
        private int[] m_Bands = new int[0];
        private bool m_Disposed;

        public CullingGroup()
        {
            lock (s_Groups)
            {
                s_Groups.Add(this);
            }
        }

        public StateChanged onStateChanged { get; set; }

        public bool enabled { get; set; } = true;

        public Camera targetCamera { get; set; }

        public void Dispose()
        {
            m_Disposed = true;
            onStateChanged = null;
            targetCamera = null;
            lock (s_Groups)
            {
                s_Groups.Remove(this);
            }
        }

        // The array is kept, not copied: later changes to its elements are seen, as in Unity.
        public void SetBoundingSpheres(BoundingSphere[] array)
        {
            m_Spheres = array ?? new BoundingSphere[0];
            m_Count = m_Spheres.Length;
            Resize();
        }

        public void SetBoundingSphereCount(int count)
        {
            m_Count = Math.Clamp(count, 0, m_Spheres.Length);
            Resize();
        }

        public void SetBoundingDistances(float[] distances)
        {
            m_Distances = distances ?? new float[0];
        }

        public void SetDistanceReferencePoint(Transform transform)
        {
            m_ReferenceTransform = transform;
        }

        public bool IsVisible(int index)
        {
            return index >= 0 && index < m_Count && m_Visible[index];
        }

        public int GetDistance(int index)
        {
            return index >= 0 && index < m_Count ? m_Bands[index] : 0;
        }

        // Fills result with the indices of spheres whose visibility equals visible, from firstIndex on.
        public int QueryIndices(bool visible, int[] result, int firstIndex)
        {
            int found = 0;
            for (int i = Math.Max(0, firstIndex); i < m_Count && found < result.Length; i++)
            {
                if (m_Visible[i] == visible)
                {
                    result[found++] = i;
                }
            }
            return found;
        }

        private void Resize()
        {
            if (m_Visible.Length < m_Count)
            {
                Array.Resize(ref m_Visible, m_Count);
                Array.Resize(ref m_Bands, m_Count);
            }
        }

        internal static void UpdateGroups(Camera camera)
        {
            List<CullingGroup> groups;
            lock (s_Groups)
            {
                groups = new List<CullingGroup>(s_Groups);
            }
            foreach (CullingGroup group in groups)
            {
                if (!group.m_Disposed && group.enabled && group.targetCamera == camera && camera != null)
                {
                    group.Update(camera);
                }
            }
        }

        private void Update(Camera camera)
        {
            Plane[] planes = GeometryUtility.CalculateFrustumPlanes(camera);
            Vector3 reference = m_ReferenceTransform != null ? m_ReferenceTransform.position : Vector3.zero;
            for (int i = 0; i < m_Count && i < m_Spheres.Length && !m_Disposed; i++)
            {
                BoundingSphere sphere = m_Spheres[i];
                // Only the six frustum planes decide visibility here. Unity's culling group also
                // applies static occlusion culling when the camera uses it.
                bool visible = true;
                foreach (Plane plane in planes)
                {
                    if (plane.GetDistanceToPoint(sphere.position) < -sphere.radius)
                    {
                        visible = false;
                        break;
                    }
                }
                float gap = Math.Max(0f, Vector3.Distance(reference, sphere.position) - sphere.radius);
                int band = 0;
                while (band < m_Distances.Length && gap >= m_Distances[band])
                {
                    band++;
                }
                bool wasVisible = m_Visible[i];
                int previousBand = m_Bands[i];
                m_Visible[i] = visible;
                m_Bands[i] = band;
                if ((visible != wasVisible || band != previousBand) && onStateChanged != null)
                {
                    CullingGroupEvent e = new CullingGroupEvent(i, visible, wasVisible, band, previousBand);
                    EngineLoop.Call(() => onStateChanged(e));
                }
            }
        }
    }
}
