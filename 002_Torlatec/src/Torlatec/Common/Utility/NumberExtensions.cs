namespace Torlatec.Common.Utility
{
    /// <summary>
    /// Extension forms of Util.Value and NumberConvert for fields and properties.
    /// </summary>
    public static class NumberExtensions
    {
        public static byte Value(this byte val) { return val; }

        public static string ToStringNull(this int val) { return NumberConvert.ToStringNull(val); }

        public static long ToInt(this string val) { return NumberConvert.ToInt(val); }
    }
}
