/*
 * Each small utility is checked against a fixed input and its expected output.
 */
using System;
using UnityEngine;
using Xunit;

// C11: the small utilities: MD5, float packing for shaders, raycast sort, IP and base64 helpers.
public class UtilityTests
{
    [Fact]
    public void C11_SmallUtilitiesGiveTheirWorkedValues()
    {
        Assert.Equal("5d41402abc4b2a76b9719d911017c592", MD5Utility.StringMd5("hello"));

        Assert.Equal(63f, Packer.ToFloat(1, 0, 0, 0));
        Assert.Equal(16642111f, Packer.ToFloat(new Vector4(2, -1, 0.5f, 1)));
        Assert.Equal(127f, Packer.ToFloat(0.5f, 0, 0));
        Assert.Equal(8386559f, Packer.ToFloat(0.5f, 0.5f));

        // The hits are boxed in an object array because RayHitComparer is used to sort objects;
        // they end up ordered by ascending distance.
        object[] hits = { new RaycastHit { distance = 5 }, new RaycastHit { distance = 1 }, new RaycastHit { distance = 3 } };
        Array.Sort(hits, new RayHitComparer());
        Assert.Equal(new[] { 1f, 3f, 5f }, Array.ConvertAll(hits, h => ((RaycastHit)h).distance));

        // Base64 of "abc" is "YWJj", and decoding that gives back "abc".
        Assert.Equal("YWJj", SdkPhpUtil.EncodeBase64("utf-8", "abc"));
        Assert.Equal("abc", SdkPhpUtil.DecodeBase64("utf-8", "YWJj"));
        // The address comes back exactly as given, even with a 256 octet.
        Assert.Equal("10.0.0.256", SdkPhpUtil.PickIPAddress("10.0.0.256"));
    }
}
