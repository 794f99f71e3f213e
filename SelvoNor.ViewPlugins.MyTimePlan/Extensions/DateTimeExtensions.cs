using System;

namespace SelvoNor.ViewPlugins.MyTimePlan.Extensions
{
    /// <summary>
    ///     Extension methods for the DateTime struct.
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        ///     Converts a DateTime struct to a double representing the number of milliseconds since 1970-01-01 00:00:00.000:UTC.
        /// </summary>
        /// <param name="value">the DateTime struct to extend</param>
        /// <returns>a double representing the number of milliseconds since 1970-01-01 00:00:00.000:UTC</returns>
        public static double ToUnixTotalMilliseconds(this DateTime value)
        {
            // ToUniversalTime treats Unspecified kind as local, so a UTC value must carry
            // DateTimeKind.Utc. Example: 1970-01-02 00:00 UTC gives 86400000.
            return value.ToUniversalTime().Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }
    }
}
