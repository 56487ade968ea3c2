// Stand-in for UnityEngine (the Unity engine, not available here): Texture, Texture2D with real pixels, RenderTexture and its descriptor.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;
        // Pixels bottom row first, as Unity counts rows; null until something writes them.
        internal Color32[] m_Pixels;

        public int width
        {
            get { return m_Width; }
        }

        public int height
        {
            get { return m_Height; }
        }

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;

        public int anisoLevel { get; set; } = 1;

        public TextureDimension dimension { get; set; } = TextureDimension.Tex2D;

        internal override Object CloneAsset()
        {
            Texture copy = (Texture)base.CloneAsset();
            copy.m_Pixels = m_Pixels == null ? null : (Color32[])m_Pixels.Clone();
            return copy;
        }

        internal Color32 ReadPixel(int x, int y)
        {
            if (m_Pixels == null || m_Width <= 0 || m_Height <= 0)
            {
                return new Color32(0, 0, 0, 255);
            }
            if (wrapMode == TextureWrapMode.Clamp)
            {
                x = Math.Clamp(x, 0, m_Width - 1);
                y = Math.Clamp(y, 0, m_Height - 1);
            }
            else
            {
                x = ((x % m_Width) + m_Width) % m_Width;
                y = ((y % m_Height) + m_Height) % m_Height;
            }
            return m_Pixels[y * m_Width + x];
        }

        internal void EnsurePixels()
        {
            if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height)
            {
                m_Pixels = new Color32[Math.Max(0, m_Width * m_Height)];
            }
        }

        // Nearest-pixel copy of another texture's pixels, scaled to this size; a source without pixels leaves none.
        internal void CopyPixelsFrom(Texture source)
        {
            if (source == null || source.m_Pixels == null || m_Width <= 0 || m_Height <= 0)
            {
                m_Pixels = null;
                return;
            }
            EnsurePixels();
            for (int y = 0; y < m_Height; y++)
            {
                int sy = y * source.m_Height / m_Height;
                for (int x = 0; x < m_Width; x++)
                {
                    m_Pixels[y * m_Width + x] = source.m_Pixels[sy * source.m_Width + x * source.m_Width / m_Width];
                }
            }
        }
    }

    public sealed class Texture2D : Texture
    {
        private static Texture2D s_White;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// The mipChain argument is ignored, so no mip levels are kept, while Unity allocates a
        /// full mip chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
            format = textureFormat;
            EnsurePixels();
        }

        public TextureFormat format { get; private set; }

        public static Texture2D whiteTexture
        {
            get
            {
                if (!IsAlive(s_White))
                {
                    s_White = new Texture2D(4, 4);
                    s_White.name = "UnityWhite";
                    for (int i = 0; i < s_White.m_Pixels.Length; i++)
                    {
                        s_White.m_Pixels[i] = new Color32(255, 255, 255, 255);
                    }
                }
                return s_White;
            }
        }

        /// <summary>
        /// Only RGB24 counts as a format without alpha here, while Unity also drops alpha in other
        /// formats without an alpha channel, such as RGB565 or R8.
        /// </summary>
        private bool HasAlpha
        {
            get { return format != TextureFormat.RGB24; }
        }

        public Color GetPixel(int x, int y)
        {
            return ReadPixel(x, y);
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height)
            {
                return;
            }
            Color32 c = color;
            if (!HasAlpha)
            {
                c.a = 255;
            }
            m_Pixels[y * m_Width + x] = c;
        }

        /// <summary>
        /// Unity uploads the CPU pixels to the GPU here, but this stub keeps only the CPU pixels,
        /// so there is nothing to upload.
        /// </summary>
        public void Apply()
        {
        }

        // Compression changes nothing that can be read back here.
        public void Compress(bool highQuality)
        {
        }

        // Reads from RenderTexture.active, or from the screen when none is active; nothing is drawn, so
        // a screen or a render texture that nothing has blitted to reads as opaque black.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            // The recalculateMipMaps argument is ignored, since no mip levels are kept.
            RenderTexture from = RenderTexture.active;
            int sx = (int)source.x;
            int sy = (int)source.y;
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int px = sx + x;
                    int py = sy + y;
                    Color32 c = new Color32(0, 0, 0, 255);
                    if (from != null && from.m_Pixels != null && px >= 0 && py >= 0 && px < from.width && py < from.height)
                    {
                        c = from.m_Pixels[py * from.width + px];
                    }
                    SetPixel(destX + x, destY + y, c);
                }
            }
        }

        internal void Reinitialize(int width, int height, TextureFormat textureFormat, Color32[] pixels)
        {
            m_Width = width;
            m_Height = height;
            format = textureFormat;
            m_Pixels = pixels;
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// Released temporaries stay in this list for the rest of the run however long they go
        /// unused, while Unity frees pooled temporaries that are not used for a few frames.
        /// </summary>
        private static readonly List<RenderTexture> s_FreeTemporaries = new List<RenderTexture>();
        private readonly int m_Depth;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
            : this(new RenderTextureDescriptor(width, height, format, depth))
        {
        }

        public RenderTexture(RenderTextureDescriptor desc)
        {
            m_Width = desc.width;
            m_Height = desc.height;
            m_Depth = desc.depthBufferBits;
            format = desc.colorFormat;
            antiAliasing = Math.Max(1, desc.msaaSamples);
            useMipMap = desc.useMipMap;
            autoGenerateMips = desc.autoGenerateMips;
        }

        public static RenderTexture active { get; set; }

        public RenderTextureFormat format { get; set; }

        public int antiAliasing { get; set; }

        public bool useMipMap { get; set; }

        public bool autoGenerateMips { get; set; }

        public bool isPowerOfTwo { get; set; }

        public void DiscardContents()
        {
            m_Pixels = null;
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            return GetTemporary(new RenderTextureDescriptor(width, height, RenderTextureFormat.Default, depthBuffer));
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            return GetTemporary(new RenderTextureDescriptor(width, height, format, depthBuffer));
        }

        // A released temporary of the same size, format and depth is handed out again, as Unity pools them.
        public static RenderTexture GetTemporary(RenderTextureDescriptor desc)
        {
            if (desc.msaaSamples < 1)
            {
                desc.msaaSamples = 1;
            }
            lock (s_FreeTemporaries)
            {
                for (int i = 0; i < s_FreeTemporaries.Count; i++)
                {
                    RenderTexture rt = s_FreeTemporaries[i];
                    // Only size, color format, depth and sample count are compared, so useMipMap
                    // and autoGenerateMips may differ from the request, while Unity matches the
                    // whole descriptor.
                    if (IsAlive(rt) && rt.m_Width == desc.width && rt.m_Height == desc.height && rt.format == desc.colorFormat
                        && rt.m_Depth == desc.depthBufferBits && rt.antiAliasing == desc.msaaSamples)
                    {
                        s_FreeTemporaries.RemoveAt(i);
                        return rt;
                    }
                }
            }
            RenderTexture created = new RenderTexture(desc);
            created.name = "TempBuffer " + created.GetInstanceID() + " " + desc.width + "x" + desc.height;
            return created;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (!IsAlive(temp))
            {
                return;
            }
            if (active == temp)
            {
                active = null;
            }
            temp.DiscardContents();
            lock (s_FreeTemporaries)
            {
                if (!s_FreeTemporaries.Contains(temp))
                {
                    s_FreeTemporaries.Add(temp);
                }
            }
        }
    }

    public struct RenderTextureDescriptor
    {
        public RenderTextureDescriptor(int width, int height, RenderTextureFormat colorFormat, int depthBufferBits)
        {
            this.width = width;
            this.height = height;
            this.colorFormat = colorFormat;
            this.depthBufferBits = depthBufferBits;
            msaaSamples = 1;
            useMipMap = false;
            autoGenerateMips = true;
        }

        public int width { get; set; }

        public int height { get; set; }

        public RenderTextureFormat colorFormat { get; set; }

        public int depthBufferBits { get; set; }

        public int msaaSamples { get; set; }

        public bool useMipMap { get; set; }

        public bool autoGenerateMips { get; set; }
    }
}
