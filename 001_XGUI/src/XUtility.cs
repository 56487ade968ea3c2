/*
 * Small helpers for display and device state: a byte count as a readable size, a network
 * reachability check, and a packed colour as a Color.
 */
using UnityEngine;

public static class XUtility
{
    private static readonly string[] s_ByteUnits = { "B", "KB", "MB", "GB", "TB" };

    // 1536 -> "1.50 KB"; below 1 KB the count itself, "512 B".
    public static string FormatBytes(long bytes)
    {
        double size = bytes;
        int unit = 0;
        // Division stops at TB, so 2^50 bytes gives "1024.00 TB"; Abs lets negative counts scale
        // too, so -2048 gives "-2.00 KB".
        while (System.Math.Abs(size) >= 1024 && unit < s_ByteUnits.Length - 1)
        {
            size /= 1024;
            unit++;
        }
        return unit == 0 ? bytes + " B" : size.ToString("0.00") + " " + s_ByteUnits[unit];
    }

    public static bool IsNetworkValid()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    // 0xRRGGBBAA, e.g. 0x00FF00FF is opaque green.
    public static void UintToColor(uint rgba, out Color color)
    {
        color = new Color(((rgba >> 24) & 0xff) / 255f, ((rgba >> 16) & 0xff) / 255f, ((rgba >> 8) & 0xff) / 255f, (rgba & 0xff) / 255f);
    }
}
