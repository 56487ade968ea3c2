// Stand-in for UnityEngine (the Unity engine, not available here): Mesh data and the MeshFilter that holds it.

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private int[] m_Triangles = new int[0];

        // Arrays go in and come out as copies, as in Unity.
        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set
            {
                // Unity logs an error when the new array is smaller than what the triangles
                // reference, but this stub takes any length.
                m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])m_Normals.Clone(); }
            set { m_Normals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])m_Triangles.Clone(); }
            set
            {
                // Unity also rejects an index count that is not a multiple of three and
                // recalculates bounds here, but this stub does neither.
                int[] indices = value ?? new int[0];
                foreach (int index in indices)
                {
                    if (index < 0 || index >= m_Vertices.Length)
                    {
                        Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
                        return;
                    }
                }
                m_Triangles = (int[])indices.Clone();
            }
        }

        public Bounds bounds { get; set; }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            for (int i = 1; i < m_Vertices.Length; i++)
            {
                b.Encapsulate(new Bounds(m_Vertices[i], Vector3.zero));
            }
            bounds = b;
        }
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField]
        private Mesh m_Mesh;
        private bool m_OwnsMesh;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set
            {
                m_Mesh = value;
                m_OwnsMesh = false;
            }
        }

        // The first read makes this filter's own copy of a shared mesh, as in Unity.
        public Mesh mesh
        {
            get
            {
                if (!m_OwnsMesh || m_Mesh == null)
                {
                    Mesh copy = m_Mesh == null ? new Mesh() : Instantiate(m_Mesh);
                    copy.name = (m_Mesh == null ? string.Empty : m_Mesh.name) + " Instance";
                    m_Mesh = copy;
                    m_OwnsMesh = true;
                }
                return m_Mesh;
            }
            set
            {
                m_Mesh = value;
                m_OwnsMesh = false;
            }
        }
    }
}
