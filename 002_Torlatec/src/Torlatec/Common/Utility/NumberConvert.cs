using System;
using System.Globalization;
using System.Text;

namespace Torlatec.Common.Utility
{
    /// <summary>
    /// Culture-independent number conversions. Text that does not parse gives 0 for the integer
    /// methods, NaN for the floating-point methods and DateTime.MinValue for ToDate.
    /// </summary>
    public static class NumberConvert
    {
        public static string ToString(long Value)
        {
            return Value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Null for 0, so an unset number shows as an empty key or text.
        /// </summary>
        public static string ToStringNull(long Value)
        {
            return Value == 0 ? null : Value.ToString(CultureInfo.InvariantCulture);
        }

        public static StringBuilder AppendNum(StringBuilder sb, long Value)
        {
            return sb.Append(Value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Rounds to the nearest whole number, halves away from zero, so 12.34 * 100 (which is
        /// 1233.9999...) gives 1234.
        /// </summary>
        public static long ToLong(double Value)
        {
            return (long)Math.Round(Value, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Parses a whole number (optional sign, surrounding blanks allowed). Returns 0 for null
        /// or text that is not a whole number.
        /// </summary>
        public static long ToInt(string Value)
        {
            long v;
            if (Value != null && long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
                return v;
            return 0;
        }

        /// <summary>
        /// Parses a number that may carry thousand separators. When both '.' and ',' occur, the
        /// last one is the decimal separator; a single kind of separator is the decimal separator
        /// when it occurs once and a thousand separator when it occurs more than once.
        /// Returns NaN when the text does not parse.
        /// </summary>
        public static double ToDouble(string Value)
        {
            if (Value == null)
                return double.NaN;
            var s = Value.Trim();
            int lastDot = s.LastIndexOf('.');
            int lastComma = s.LastIndexOf(',');
            char dec;
            if (lastDot >= 0 && lastComma >= 0)
                dec = lastDot > lastComma ? '.' : ',';
            else if (lastDot >= 0)
                dec = s.IndexOf('.') == lastDot ? '.' : '\0';
            else if (lastComma >= 0)
                dec = s.IndexOf(',') == lastComma ? ',' : '\0';
            else
                dec = '\0';

            var sb = new StringBuilder(s.Length);
            foreach (var c in s)
            {
                if (c == '.' || c == ',')
                {
                    if (c == dec)
                        sb.Append('.');
                }
                else
                    sb.Append(c);
            }
            return ParseInvariant(sb.ToString());
        }

        /// <summary>
        /// Exact decimal reading of a stored single, so 7.45f gives 7.45 and not 7.4499998.
        /// </summary>
        public static double ToDouble(float Value)
        {
            if (float.IsNaN(Value) || float.IsInfinity(Value))
                return Value;
            return (double)(decimal)Value;
        }

        /// <summary>
        /// Parses a number without thousand separators: '.' and ',' both mean the decimal point.
        /// Returns NaN when the text does not parse.
        /// </summary>
        public static double ToDoubleNoThousandSeperator(string Value)
        {
            if (Value == null)
                return double.NaN;
            return ParseInvariant(Value.Trim().Replace(',', '.'));
        }

        public static float ToFloat(string Value)
        {
            return (float)ToDouble(Value);
        }

        /// <summary>
        /// Reads a date in the configured date order (see StringSplit.DateParse).
        /// </summary>
        public static DateTime ToDate(string Value)
        {
            return StringSplit.DateParse(Value, DateFormat.FromSettings);
        }

        /// <summary>
        /// The digits of a text number, e.g. "INV-0123" gives 123. KeepText is true when the text
        /// is more than the number (other characters, leading zeros), so callers keep the text form
        /// beside the number. Digits beyond the range of a long are dropped.
        /// </summary>
        public static long GetOnlyNumbers(string Value, out bool KeepText)
        {
            KeepText = false;
            if (string.IsNullOrEmpty(Value))
                return 0;
            long n = 0;
            foreach (var c in Value)
            {
                if (c >= '0' && c <= '9')
                {
                    if (n > (long.MaxValue - (c - '0')) / 10)
                    {
                        KeepText = true;
                        break;
                    }
                    n = n * 10 + (c - '0');
                }
            }
            if (!KeepText)
                KeepText = Value != n.ToString(CultureInfo.InvariantCulture);
            return n;
        }

        public static long GetOnlyNumbers(string Value)
        {
            bool keepText;
            return GetOnlyNumbers(Value, out keepText);
        }

        static double ParseInvariant(string s)
        {
            double d;
            if (s.Length > 0 && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return d;
            return double.NaN;
        }
    }
}
