// Stand-in for UnityEngine (the Unity engine, not available here): ImageConversion (EncodeToPNG, EncodeToJPG, LoadImage) over a stand-in image format.
using System;
using System.IO;

namespace UnityEngine
{
    // No PNG or JPEG codec is available here, so images are written in a stand-in format: the ASCII magic
    // "UPIX", one byte 'P' (EncodeToPNG) or 'J' (EncodeToJPG, alpha dropped), the width and height as 32-bit
    // little-endian integers, then width*height RGBA bytes, bottom row first. LoadImage reads that format
    // fully; a real PNG or JPEG gives its true size from its header and opaque white pixels.
    public static class ImageConversion
    {
        private static readonly byte[] s_Magic = { (byte)'U', (byte)'P', (byte)'I', (byte)'X' };

        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            return Encode(tex, (byte)'P');
        }

        public static byte[] EncodeToJPG(this Texture2D tex)
        {
            return Encode(tex, (byte)'J');
        }

        public static byte[] EncodeToJPG(this Texture2D tex, int quality)
        {
            return Encode(tex, (byte)'J');
        }

        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            return LoadImage(tex, data, false);
        }

        // A PNG-tagged image loads as RGBA32 and a JPG-tagged one as RGB24, as Unity loads the real formats.
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
        {
            if (tex == null || data == null)
            {
                return false;
            }
            if (data.Length >= 13 && data.AsSpan(0, 4).SequenceEqual(s_Magic))
            {
                int width = BitConverter.ToInt32(data, 5);
                int height = BitConverter.ToInt32(data, 9);
                if (width < 0 || height < 0 || data.Length < 13 + (long)width * height * 4)
                {
                    return false;
                }
                Color32[] pixels = new Color32[width * height];
                for (int i = 0; i < pixels.Length; i++)
                {
                    int o = 13 + i * 4;
                    pixels[i] = new Color32(data[o], data[o + 1], data[o + 2], data[o + 3]);
                }
                tex.Reinitialize(width, height, data[4] == (byte)'J' ? TextureFormat.RGB24 : TextureFormat.RGBA32, pixels);
                return true;
            }
            if (ReadPngSize(data, out int w, out int h) || ReadJpegSize(data, out w, out h))
            {
                Color32[] pixels = new Color32[w * h];
                Array.Fill(pixels, new Color32(255, 255, 255, 255));
                tex.Reinitialize(w, h, data[0] == 0x89 ? TextureFormat.RGBA32 : TextureFormat.RGB24, pixels);
                return true;
            }
            return false;
        }

        private static byte[] Encode(Texture2D tex, byte kind)
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(s_Magic);
                writer.Write(kind);
                writer.Write(tex.width);
                writer.Write(tex.height);
                for (int y = 0; y < tex.height; y++)
                {
                    for (int x = 0; x < tex.width; x++)
                    {
                        Color32 c = tex.ReadPixel(x, y);
                        writer.Write(c.r);
                        writer.Write(c.g);
                        writer.Write(c.b);
                        writer.Write(kind == (byte)'J' ? (byte)255 : c.a);
                    }
                }
                writer.Flush();
                return stream.ToArray();
            }
        }

        private static int BigEndian(byte[] data, int offset, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++)
            {
                value = (value << 8) | data[offset + i];
            }
            return value;
        }

        private static bool ReadPngSize(byte[] data, out int width, out int height)
        {
            width = height = 0;
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (data.Length < 24 || !data.AsSpan(0, 8).SequenceEqual(signature))
            {
                return false;
            }
            width = BigEndian(data, 16, 4);
            height = BigEndian(data, 20, 4);
            return width > 0 && height > 0;
        }

        // Walks the JPEG segments to the first start-of-frame marker, which holds the size.
        private static bool ReadJpegSize(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
            {
                return false;
            }
            int pos = 2;
            while (pos + 4 <= data.Length)
            {
                if (data[pos] != 0xFF)
                {
                    return false;
                }
                byte marker = data[pos + 1];
                if (marker == 0xFF)
                {
                    pos++;
                    continue;
                }
                int length = BigEndian(data, pos + 2, 2);
                bool startOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if (startOfFrame && pos + 9 <= data.Length)
                {
                    height = BigEndian(data, pos + 5, 2);
                    width = BigEndian(data, pos + 7, 2);
                    return width > 0 && height > 0;
                }
                pos += 2 + length;
            }
            return false;
        }
    }
}
