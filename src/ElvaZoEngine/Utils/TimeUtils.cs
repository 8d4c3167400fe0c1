using System;

namespace ElvaZoEngine.Utils
{
    public static class TimeUtils
    {
        /// <summary>
        /// Seconds since 1970-01-01 UTC, now.
        /// </summary>
        public static long SecondTimestamp
        {
            get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
        }
    }
}
