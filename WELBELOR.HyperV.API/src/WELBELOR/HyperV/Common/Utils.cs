using System;

namespace WELBELOR.HyperV.Common
{
    public static class Utils
    {
        /// <summary>
        /// The local time of a Unix time in seconds, as the console sends times.
        /// </summary>
        public static DateTime GetCSharpDateTime(long unixTime)
        {
            return DateTimeOffset.FromUnixTimeSeconds(unixTime).LocalDateTime;
        }
    }
}
