// Stand-in for UnityEngine (the Unity engine, not available here): Graphics, GL, Gizmos and ScalableBufferManager; nothing is
// drawn, and the buffer manager keeps its scale factors.
namespace UnityEngine
{
    public sealed class Graphics
    {
        // The one visible effect of a blit here: the destination gets the source's pixels (scaled, material
        // ignored) and becomes the active render texture. A null destination is the screen.
        public static void Blit(Texture source, RenderTexture dest)
        {
            if (dest != null)
            {
                dest.CopyPixelsFrom(source);
            }
            RenderTexture.active = dest;
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            Blit(source, dest);
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
            Blit(source, dest);
        }

        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties)
        {
        }
    }

    public sealed class GL
    {
        public const int LINES = 1;

        public static void PushMatrix()
        {
        }

        public static void PopMatrix()
        {
        }

        public static void MultMatrix(Matrix4x4 m)
        {
        }

        public static void Begin(int mode)
        {
        }

        public static void End()
        {
        }

        public static void Color(Color c)
        {
        }

        public static void Vertex3(float x, float y, float z)
        {
        }
    }

    public sealed class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }

    public static class ScalableBufferManager
    {
        public static float widthScaleFactor { get; private set; } = 1f;

        public static float heightScaleFactor { get; private set; } = 1f;

        // Dynamic resolution changes only what a real camera would draw; the factors are kept.
        public static void ResizeBuffers(float widthScale, float heightScale)
        {
            widthScaleFactor = widthScale;
            heightScaleFactor = heightScale;
        }
    }
}
