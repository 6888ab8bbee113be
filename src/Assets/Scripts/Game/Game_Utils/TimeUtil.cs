using System;

public static class TimeUtil
{
    /// <summary>
    /// Seconds since 1970-01-01 UTC.
    /// </summary>
    public static int GetCurentUnixTimeStamp()
    {
        return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }
}
