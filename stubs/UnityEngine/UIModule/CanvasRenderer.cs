// Stand-in for UnityEngine (the Unity engine, not available here): CanvasRenderer, which keeps the mesh a UI graphic hands it
// when it rebuilds and the alpha that cross-fades change; nothing is drawn.
namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        private float m_Alpha = 1f;
        private Mesh m_Mesh;

        public void SetAlpha(float alpha)
        {
            m_Alpha = alpha;
        }

        public float GetAlpha()
        {
            return m_Alpha;
        }

        public void SetMesh(Mesh mesh)
        {
            m_Mesh = mesh;
        }

        public Mesh GetMesh()
        {
            return m_Mesh;
        }

        public void Clear()
        {
            m_Mesh = null;
        }
    }
}
