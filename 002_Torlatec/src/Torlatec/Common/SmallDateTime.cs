using System;

namespace Torlatec.Common
{
    /// <summary>
    /// A date and time as whole seconds from 1980-01-01 in a uint (4 bytes little-endian on the
    /// wire); 0 means null / DateTime.MinValue. Range up to 2116; earlier dates are clamped to the
    /// first second.
    /// </summary>
    public static class SmallDateTime
    {
        static readonly DateTime Base = new DateTime(1980, 1, 1);

        public static uint Pack(DateTime d)
        {
            if (d == DateTime.MinValue)
                return 0;
            var sec = (d - Base).Ticks / TimeSpan.TicksPerSecond;
            if (sec < 1)
                return 1;
            if (sec > uint.MaxValue)
                return uint.MaxValue;
            return (uint)sec;
        }

        public static DateTime Unpack(uint v)
        {
            if (v == 0)
                return DateTime.MinValue;
            return Base.AddSeconds(v);
        }

        /// <summary>
        /// Milliseconds from then to now, both Environment.TickCount values (wrap-around safe).
        /// </summary>
        public static int MSDif(int now, int then)
        {
            return unchecked(now - then);
        }
    }
}
