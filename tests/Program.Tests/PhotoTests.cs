/*
 * Checks the photo tools end to end. First, cutting a texture keeps every other pixel. Then
 * UploadPhoto lowers the JPEG quality over frames until the encoding fits a byte limit, and
 * reports the quality through CompressFunc. Last, ImageExtensionUtil loads a photo by name from
 * its cache path, logging an error when the file is missing and loading it once the file exists.
 * The test removes the file, and the folder if the test made it.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// C7: photos cut down for caching, compressed step by step until they fit, and a photo name without a file.
public class PhotoTests
{
    [Fact]
    public void C7_APhotoIsCutToEveryOtherPixelAndCompressedUntilItFits()
    {
        EngineLoop.Reset();
        Texture2D photo = new Texture2D(4, 4);
        for (int y = 0; y < 4; y++)
        {
            for (int x = 0; x < 4; x++)
            {
                // Red and green rise with x and y, so a cut pixel's colour shows which source
                // pixel it came from.
                photo.SetPixel(x, y, new Color(x / 4f, y / 4f, 0, 1));
            }
        }
        Texture2D cut = ImageExtensionUtil.CutTexture2D(photo, 0.5f);
        Assert.Equal(2, cut.width);
        // Cut pixel (1, 1) has red and green 0.5, which is source pixel (2, 2), since 2 / 4 = 0.5.
        // So cut pixel i comes from source pixel 2i.
        Assert.Equal(0.5f, cut.GetPixel(1, 1).r, 2);
        Assert.Equal(0.5f, cut.GetPixel(1, 1).g, 2);

        Texture2D noise = new Texture2D(64, 64);
        System.Random random = new System.Random(7);
        for (int i = 0; i < 64 * 64; i++)
        {
            // The seeded random noise compresses poorly, so a lower quality really changes the
            // size.
            noise.SetPixel(i % 64, i / 64, new Color((float)random.NextDouble(), (float)random.NextDouble(), (float)random.NextDouble(), 1));
        }
        UploadPhoto upload = new GameObject("Upload").AddComponent<UploadPhoto>();
        int? quality = null;
        upload.CompressFunc.AddListener(q => quality = q);
        upload.CompressTexture(noise, int.MaxValue);
        // With no real limit, 75 is reported at once without running the loop.
        Assert.Equal(75, quality);

        quality = null;
        // Half of the size at quality 75 forces at least one lower step.
        int limit = noise.EncodeToJPG(75).Length / 2;
        upload.CompressTexture(noise, limit);
        Assert.True(EngineLoop.RunUntil(() => quality != null));
        Assert.InRange(quality.Value, 1, 74);
        Assert.True(noise.EncodeToJPG(quality.Value).Length <= limit);

        quality = null;
        upload.CompressTexture(noise, 1);
        EngineLoop.RunFrames(10);
        Assert.Null(quality);
        EngineLoop.RunFrames(10);
        // Nothing fits in one byte. The search reports 0 only after more than 10 frames.
        Assert.Equal(0, quality);

        List<string> log = Run.CaptureLog();
        bool loaded = false;
        ImageExtensionUtil.instance.StartLoadQuaueImage("no such photo.png", (name, sprite) => loaded = true);
        // A missing file logs a line starting with "DownLoadError", and the callback is not
        // called.
        Assert.True(EngineLoop.RunUntil(() => log.Exists(m => m.StartsWith("DownLoadError"))));
        Assert.False(loaded);

        // Once the photo is saved, asking for it again loads it.
        string path = ImageExtensionUtil.instance.GetImagePath("no such photo.png");
        string folder = Path.GetDirectoryName(path);
        // The folder is deleted afterwards only if this test created it.
        bool made = !Directory.Exists(folder);
        Directory.CreateDirectory(folder);
        File.WriteAllBytes(path, cut.EncodeToPNG());
        try
        {
            ImageExtensionUtil.instance.StartLoadQuaueImage("no such photo.png", (name, sprite) => loaded = true);
            Assert.True(EngineLoop.RunUntil(() => loaded));
        }
        finally
        {
            File.Delete(path);
            if (made)
            {
                Directory.Delete(folder);
            }
        }
    }
}
