// Stand-in for UnityEngine (the Unity engine, not available here): ImageConversion (EncodeToPNG, EncodeToJPG, LoadImage), real PNG and JPEG through SkiaSharp.
using System.IO;
using SkiaSharp;

namespace UnityEngine
{
    public static class ImageConversion
    {
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            return Encode(tex, SKEncodedImageFormat.Png, 100, tex.format == TextureFormat.RGB24);
        }

        public static byte[] EncodeToJPG(this Texture2D tex)
        {
            return EncodeToJPG(tex, 75);
        }

        public static byte[] EncodeToJPG(this Texture2D tex, int quality)
        {
            return Encode(tex, SKEncodedImageFormat.Jpeg, Mathf.Clamp(quality, 1, 100), true);
        }

        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            return LoadImage(tex, data, false);
        }

        // A PNG loads as RGBA32 and a JPEG as RGB24, as Unity loads them; anything else is refused.
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
        {
            // markNonReadable is ignored in this stub; in Unity, true drops the texture's CPU copy
            // so its pixels can no longer be read.
            if (tex == null || data == null)
            {
                return false;
            }
            using (SKCodec codec = SKCodec.Create(new MemoryStream(data)))
            {
                if (codec == null || (codec.EncodedFormat != SKEncodedImageFormat.Png && codec.EncodedFormat != SKEncodedImageFormat.Jpeg))
                {
                    return false;
                }
                SKImageInfo info = new SKImageInfo(codec.Info.Width, codec.Info.Height, SKColorType.Rgba8888, SKAlphaType.Unpremul);
                SKCodecResult result = codec.GetPixels(info, out byte[] rgba);
                if (result != SKCodecResult.Success && result != SKCodecResult.IncompleteInput)
                {
                    return false;
                }
                // The image's top row comes first; the texture's bottom row does.
                Color32[] pixels = new Color32[info.Width * info.Height];
                for (int i = 0; i < pixels.Length; i++)
                {
                    int o = ((info.Height - 1 - i / info.Width) * info.Width + i % info.Width) * 4;
                    pixels[i] = new Color32(rgba[o], rgba[o + 1], rgba[o + 2], rgba[o + 3]);
                }
                tex.Reinitialize(info.Width, info.Height, codec.EncodedFormat == SKEncodedImageFormat.Png ? TextureFormat.RGBA32 : TextureFormat.RGB24, pixels);
                return true;
            }
        }

        private static byte[] Encode(Texture2D tex, SKEncodedImageFormat format, int quality, bool opaque)
        {
            int width = tex.width;
            int height = tex.height;
            byte[] rgba = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color32 c = tex.ReadPixel(x, height - 1 - y);
                    int o = (y * width + x) * 4;
                    rgba[o] = c.r;
                    rgba[o + 1] = c.g;
                    rgba[o + 2] = c.b;
                    rgba[o + 3] = opaque ? (byte)255 : c.a;
                }
            }
            SKImageInfo info = new SKImageInfo(width, height, SKColorType.Rgba8888, opaque ? SKAlphaType.Opaque : SKAlphaType.Unpremul);
            using (SKImage image = SKImage.FromPixelCopy(info, rgba))
            using (SKData encoded = image.Encode(format, quality))
            {
                return encoded.ToArray();
            }
        }
    }
}
