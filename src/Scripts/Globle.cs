/*
 * Formats a millisecond count as hh:mm:ss.
 */
using System;

namespace Common
{
    public static class Globle
    {
        /// <summary>
        /// 将毫秒转换为 hh:mm:ss
        /// </summary>
        public static string ParseVideoTime(int millseconds)
        {
            TimeSpan ts = TimeSpan.FromMilliseconds(millseconds);
            // TotalHours lets hours pass 24: 90061000 ms gives 25:01:01.
            return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
        }
    }
}
