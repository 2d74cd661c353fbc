/*
 * Static helpers that treat a type's default (null, empty string, zero, DateTime.MinValue,
 * Guid.Empty) as "no value". HasValue tests for it, ValueNull turns it into null, and Value turns
 * null back into the default, so ValueNull followed by Value gives back an equal value. The
 * GetHashCode overloads give null a fixed hash, and IsValidEAN checks a barcode's check digit.
 */
using System;
using Torlatec.Common;

namespace Torlatec.Common.Utility
{
    using System.Runtime.CompilerServices;

    public static class Util
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasValue(string val) { return !string.IsNullOrEmpty(val); }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasValue(Guid? val) { return val != null; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasValue(Guid val) { return val != Guid.Empty; }

        /// <summary>
        /// DateTime.MinValue, which is also what default(DateTime) holds, counts as unset.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasValue(DateTime val) { return val != DateTime.MinValue; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasValue(DateTime? val) { return val != null; }

        /// <summary>
        /// -0.0 compares equal to 0d and so also counts as no value, while NaN counts as a value.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasValue(double val) { return val != 0d; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasValue(float val) { return val != 0f; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasValue(long val) { return val != 0; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasValue(int val) { return val != 0; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasValue(short val) { return val != 0; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasValue(byte val) { return val != 0; }

        /// <summary>
        /// For the nullable overloads any non-null value counts, including zero, unlike the plain
        /// overloads.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasValue(double? val) { return val != null; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasValue(float? val) { return val != null; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasValue(long? val) { return val != null; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasValue(int? val) { return val != null; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasValue(short? val) { return val != null; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasValue(byte? val) { return val != null; }

        /// <summary>
        /// Only false maps to null; true comes back as true.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool? ValueNull(bool val) { return val ? val : (bool?)null; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte? ValueNull(byte val) { return (val == 0) ? (byte?)null : val; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static short? ValueNull(short val) { return (val == 0) ? (short?)null : val; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int? ValueNull(int val) { return (val == 0) ? (int?)null : val; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static long? ValueNull(long val) { return (val == 0L) ? (long?)null : val; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double? ValueNull(double val) { return (val == 0d) ? (double?)null : val; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float? ValueNull(float val) { return (val == 0f) ? (float?)null : val; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static DateTime? ValueNull(DateTime val) { return (val == DateTime.MinValue) ? (DateTime?)null : val; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Guid? ValueNull(Guid val) { return (val == Guid.Empty) ? (Guid?)null : val; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string Value(string val) { return val; }

        /// <summary>
        /// Null becomes Guid.Empty, the same value that ValueNull(Guid) maps to null.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Guid Value(Guid? val) { return (val == null) ? Guid.Empty : val.GetValueOrDefault(); }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool Value(bool? val) { return val.GetValueOrDefault(); }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool Value(bool val) { return val; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double Value(double val) { return val; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double Value(double? val) { return val.GetValueOrDefault(); }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float Value(float val) { return val; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float Value(float? val) { return val.GetValueOrDefault(); }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static long Value(long? val)  { return val.GetValueOrDefault(); }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int Value(int? val) { return val.GetValueOrDefault(); }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static short Value(short? val) { return val.GetValueOrDefault(); }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte Value(byte? val) { return val.GetValueOrDefault(); }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static long Value(long val) { return val; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int Value(int val) { return val; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static short Value(short val) { return val; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte Value(byte val) { return val; }

        /// <summary>
        /// Null becomes DateTime.MinValue, matching what HasValue(DateTime) treats as unset.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static DateTime Value(DateTime? val) { return (val == null) ? DateTime.MinValue : val.GetValueOrDefault(); }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static DateTime Value(DateTime val) { return val; }

        /// <summary>
        /// Null hashes to 1, the same result GetHashCode(int) gives for 0.
        /// </summary>
        public static int GetHashCode(string s) { return s == null ? 1 : s.GetHashCode(); }
        /// <summary>
        /// Adds 1, so 0 hashes to 1, the same result the other overloads give for null.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GetHashCode(int s) { return s + 1; }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GetHashCode(short s) { return s + 1; }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GetHashCode(byte s) { return s + 1; }
        /// <summary>
        /// A present value is returned without the +1, so 5 hashes to 5 here but to 6 through
        /// GetHashCode(int).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GetHashCode(int? s) { return s == null ? 1 : s.GetValueOrDefault(); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GetHashCode(short? s) { return s == null ? 1 : s.GetValueOrDefault(); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GetHashCode(byte? s) { return s == null ? 1 : s.GetValueOrDefault(); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GetHashCode(DateTime s) { return s.GetHashCode(); }


        /// <summary>
        /// Returns Type.Name, so the namespace is left off and a generic type keeps its
        /// backtick-and-arity suffix.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string ClassName(Type t) { return t.Name; }

        /// <summary>
        /// Accepts null or empty as valid, checks codes of 8, 12, 13 or 14 characters and rejects
        /// any other length; a non-digit before the last character fails. For "96385074", the first
        /// seven digits weighted 3,1,3,1,3,1,3 sum to 86. That gives check digit (10 - 6) % 10 = 4,
        /// which matches the last character.
        /// </summary>
        public static bool IsValidEAN(string code)
        {
            int len = code == null ? 0 : code.Length;
            if (len == 13)
            {
                // A leading '0' adds nothing to the sum, but it gives a 13-digit code the same
                // even length as the others, so the weights line up from the left in the same way.
                code = '0' + code; len = 14;
            }
            switch (len)
            {
                case 0:
                    return true;
                case 8:
                case 12:
                case 14:
                    len--;
                    int checksum_digit = code[len] - 48; int sum = 0;
                    char c;

                    for (int i = 0; i < len; i++)
                    {
                        c = code[i];
                        if (c < '0' || c > '9') return false;
                        // Weight is 3 at even positions and 1 at odd ones. With an even total
                        // length, this puts weight 3 on the digit just before the check digit.
                        sum += (c - 48) * (1 + ((1 - (i & 1)) * 2));
                    }

                    // The outer % 10 turns a sum that is already a multiple of 10 into check digit
                    // 0 rather than 10.
                    int r = (10 - (sum % 10)) % 10;
                    return r == checksum_digit;
            }
            return false;
        }

    }
}
