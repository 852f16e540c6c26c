/*
 * Turns server timestamps, in milliseconds since the Unix epoch, into DateTime values and keeps
 * one shared offset from the device clock to the server clock; AdjustedFromServer adds that
 * offset, which stays zero until UpdateDateTimeServerOffset has run.
 */
using System;

namespace Core.Common.Helper
{
    public static class ConversionMethods
    {
        private static TimeSpan _DateTimeServerOffset;

        public static void UpdateDateTimeServerOffset(long serverTime)
        {
            var serverDateTime = DateFromServer(serverTime);
            var deviceDate = DateTime.UtcNow;
            // Positive when the server is ahead: server 12:00:05 against device 12:00:00 gives +5
            // s.
            _DateTimeServerOffset = serverDateTime.Subtract(deviceDate);
        }

        public static DateTime AdjustedFromServer(this DateTime time)
        {
            return time + _DateTimeServerOffset;
        }

        public static DateTime DateFromServer(long milliseconds)
        {
            var epoch = new DateTime(1970, 1, 1);
            return epoch.AddMilliseconds(milliseconds);
        }

        public static float PaintHueToHsvHue(this float value)
        {
            return value / 360f;
        }
    }
}
