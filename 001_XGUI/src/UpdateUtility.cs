using System;

public static class UpdateUtility
{
    // Seconds since 1970-01-01 UTC, as request timestamps carry them.
    public static long GetTimeTicks()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }
}
