/*
 * Packs two to four values in [0,1] into one float. Each value is quantized to a fixed bit width
 * and shifted into its own bit range.
 */
using UnityEngine;
public static class Packer
{
    // 浮点数存储颜色，放大区间
    // [0-1] 的float4 ==> [0-63]的Int4
    public static float ToFloat(float x, float y, float z, float w)
    {
        x = x < 0 ? 0 : 1 < x ? 1 : x;
        y = y < 0 ? 0 : 1 < y ? 1 : y;
        z = z < 0 ? 0 : 1 < z ? 1 : z;
        w = w < 0 ? 0 : 1 < w ? 1 : w;
        // Each channel takes 6 bits, with x lowest. The sum stays below 2^24, so the float holds
        // it exactly. For example, (1,0,0,0) gives 63 and (0,1,0,0) gives 4032.
        return (Mathf.FloorToInt(w * 63) << 18) + (Mathf.FloorToInt(z * 63) << 12) + (Mathf.FloorToInt(y * 63) << 6) + Mathf.FloorToInt(x * 63);
    }
    public static float ToFloat(Vector4 factor)
    {
        return ToFloat(Mathf.Clamp01(factor.x), Mathf.Clamp01(factor.y), Mathf.Clamp01(factor.z), Mathf.Clamp01(factor.w));
    }

    // [0-1] 的float3 ==> [0-255]的Int3
    public static float ToFloat(float x, float y, float z)
    {
        x = x < 0 ? 0 : 1 < x ? 1 : x;
        y = y < 0 ? 0 : 1 < y ? 1 : y;
        z = z < 0 ? 0 : 1 < z ? 1 : z;
        return (Mathf.FloorToInt(z * 255) << 16) + (Mathf.FloorToInt(y * 255) << 8) + Mathf.FloorToInt(x * 255);
    }

    // [0-1] 的float2 --> [0-4095]的Int 2
    public static float ToFloat(float x, float y)
    {
        x = x < 0 ? 0 : 1 < x ? 1 : x;
        y = y < 0 ? 0 : 1 < y ? 1 : y;
        // Each channel takes 12 bits. For (0.5,0.5), each value floors to 2047, giving
        // 2047*4096+2047 = 8386559.
        return (Mathf.FloorToInt(y * 4095) << 12) + Mathf.FloorToInt(x * 4095);
    }
}
