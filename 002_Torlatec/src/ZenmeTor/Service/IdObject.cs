using System;

namespace ZenmeTor.Service
{
    /// <summary>
    /// Boxing cache: returns one shared boxed object for common values (small numbers, zero,
    /// booleans, MinValue), so values stored as object do not allocate each time.
    /// </summary>
    public static class IdObject
    {
        public static readonly char[] SemicolonArr = new char[] { ';' };

        const int Low = -128, High = 1023;
        static readonly object[] longs = new object[High - Low + 1];
        static readonly object[] bytes = new object[256];
        static readonly object True = true, False = false;
        static readonly object DoubleZero = 0d, FloatZero = 0f, DateMin = DateTime.MinValue;

        public static object get(bool v) { return v ? True : False; }

        public static object get(long v)
        {
            if (v < Low || v > High)
                return v;
            return longs[v - Low] ?? (longs[v - Low] = v);
        }

        public static object get(byte v)
        {
            return bytes[v] ?? (bytes[v] = v);
        }

        public static object get(double v)
        {
            return v == 0d && !double.IsNegative(v) ? DoubleZero : v;
        }

        public static object get(float v)
        {
            return v == 0f && !float.IsNegative(v) ? FloatZero : v;
        }

        public static object get(DateTime v)
        {
            return v == DateTime.MinValue ? DateMin : v;
        }
    }
}
