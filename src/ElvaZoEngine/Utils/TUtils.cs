using System;
using System.Net;
using System.Net.Sockets;
using ElvaZoEngine.Utils;

// Global: most of its callers name TUtils without importing ElvaZoEngine.Utils.

/// <summary>
/// Time, bit and network helpers. Times are milliseconds since 1970-01-01 UTC, as the server
/// sends them.
/// </summary>
public static class TUtils
{
    /// <summary>
    /// Layers that the game puts objects on.
    /// </summary>
    public enum Layer
    {
        // Hero models shown inside UI windows go on the UI layer, which the UI camera draws.
        Hero = 5,
    }

    private static readonly DateTime mEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Milliseconds since 1970-01-01 UTC, now.
    /// </summary>
    public static long CurrentTimeMillis
    {
        get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
    }

    /// <summary>
    /// time1 - time2 (milliseconds) as a TimeSpan.
    /// </summary>
    public static TimeSpan DiffTime(long time1, long time2)
    {
        return TimeSpan.FromMilliseconds(time1 - time2);
    }

    /// <summary>
    /// Bit index of value (0 = lowest), as 0 or 1.
    /// </summary>
    public static int GetBit(int value, int index)
    {
        return (value >> index) & 1;
    }

    /// <summary>
    /// Formats milliseconds with a DateTime format. A format with a date part ("yy/MM/dd
    /// HH:mm:ss") shows that moment in local time; one with only hours, minutes and seconds
    /// ("mm:ss", "HH:mm:ss") shows the length of the span, whatever its sign.
    /// </summary>
    public static string FormatTime(long time, string format)
    {
        if (format.IndexOfAny(new char[] { 'y', 'M', 'd' }) >= 0)
        {
            return FormatTimeToDataTime(time).ToString(format);
        }
        long span = Math.Abs(time);
        return mEpoch.AddMilliseconds(span).ToString(format);
    }

    /// <summary>
    /// The local date and time of a moment given in milliseconds since 1970-01-01 UTC.
    /// </summary>
    public static DateTime FormatTimeToDataTime(long time)
    {
        return mEpoch.AddMilliseconds(time).ToLocalTime();
    }

    /// <summary>
    /// Address of a host name or a dotted address; null when it does not resolve.
    /// </summary>
    public static IPAddress GetIpAddressByHost(string host)
    {
        if (string.IsNullOrEmpty(host))
            return null;
        IPAddress address;
        if (IPAddress.TryParse(host, out address))
            return address;
        try
        {
            IPAddress[] addresses = Dns.GetHostAddresses(host);
            for (int i = 0; i < addresses.Length; i++)
            {
                if (addresses[i].AddressFamily == AddressFamily.InterNetwork)
                    return addresses[i];
            }
            return addresses.Length > 0 ? addresses[0] : null;
        }
        catch (Exception e)
        {
            TLog.Warning("resolve host failed", "host:{0},error:{1}", host, e.Message);
            return null;
        }
    }
}
