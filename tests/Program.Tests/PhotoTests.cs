using UnityEngine;
using Xunit;

// C7: photos cut down for caching, and compressed step by step until they fit.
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
                photo.SetPixel(x, y, new Color(x / 4f, y / 4f, 0, 1));
            }
        }
        Texture2D cut = ImageExtensionUtil.CutTexture2D(photo, 0.5f);
        Assert.Equal(2, cut.width);
        Assert.Equal(0.5f, cut.GetPixel(1, 1).r, 2);
        Assert.Equal(0.5f, cut.GetPixel(1, 1).g, 2);

        UploadPhoto upload = new GameObject("Upload").AddComponent<UploadPhoto>();
        int? quality = null;
        upload.CompressFunc.AddListener(q => quality = q);
        upload.CompressTexture(photo, int.MaxValue);
        Assert.Equal(75, quality);

        quality = null;
        upload.CompressTexture(photo, 1);
        EngineLoop.RunFrames(10);
        Assert.Null(quality);
        EngineLoop.RunFrames(10);
        Assert.Equal(0, quality);
    }
}
