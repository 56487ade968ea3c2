// Stand-in for UnityEngine (the Unity engine, not available here): Sprite, a rectangle of a texture with a pivot and the UV helper of UnityEngine.Sprites.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Sprite()
        {
        }

        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        // In pixels from the rectangle's bottom-left corner, as in Unity.
        public Vector2 pivot { get; private set; }

        private float m_PixelsPerUnit;

        public Bounds bounds
        {
            get
            {
                Vector2 size = new Vector2(rect.width, rect.height) / m_PixelsPerUnit;
                Vector2 center = new Vector2(rect.width * 0.5f - pivot.x, rect.height * 0.5f - pivot.y) / m_PixelsPerUnit;
                return new Bounds(center, new Vector3(size.x, size.y, 0f));
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        // The pivot is given as a fraction of the rectangle.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture == null)
            {
                Debug.LogError("Sprite.Create: texture is null");
                return null;
            }
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite.rect = rect;
            sprite.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            sprite.m_PixelsPerUnit = pixelsPerUnit;
            return sprite;
        }
    }
}

namespace UnityEngine.Sprites
{
    public sealed class DataUtility
    {
        // The sprite's rectangle in its texture as UV fractions: xMin, yMin, xMax, yMax.
        public static Vector4 GetOuterUV(Sprite sprite)
        {
            Texture2D texture = sprite != null ? sprite.texture : null;
            if (texture == null || texture.width == 0 || texture.height == 0)
            {
                return Vector4.zero;
            }
            Rect r = sprite.rect;
            return new Vector4(r.x / texture.width, r.y / texture.height, (r.x + r.width) / texture.width, (r.y + r.height) / texture.height);
        }
    }
}
