using System;

namespace Torlatec.Common
{
    /// <summary>
    /// A date as a 16-bit day number from 1900-01-01, written as 2 bytes little-endian. The low
    /// byte is never 0 (each high byte holds 255 days with low byte 1..255), so a first byte 0 in
    /// the stream means null / DateTime.MinValue, and Pack(MinValue) is 0. The high byte runs from
    /// -128 upward, so packed values compare (as signed shorts) in date order. Range 1900-01-01 to
    /// 2078-09-23; dates outside are clamped, the time of day is dropped.
    /// </summary>
    public static class SmallDate
    {
        static readonly DateTime Base = new DateTime(1900, 1, 1);
        const int MaxDay = 256 * 255 - 1;

        public static short Pack(DateTime d)
        {
            if (d == DateTime.MinValue)
                return 0;
            var day = (int)(d.Date - Base).TotalDays;
            if (day < 0)
                day = 0;
            else if (day > MaxDay)
                day = MaxDay;
            return (short)((((day / 255) - 128) << 8) | (day % 255 + 1));
        }

        public static DateTime Unpack(short v)
        {
            var low = v & 0xff;
            if (low == 0)
                return DateTime.MinValue;
            var high = (v >> 8) + 128;
            return Base.AddDays(high * 255 + low - 1);
        }
    }
}
