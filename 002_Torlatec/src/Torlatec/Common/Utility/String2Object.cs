using System;
using System.Globalization;

namespace Torlatec.Common.Utility
{
    /// <summary>
    /// Turns text typed by a user into a value of a property's type, for filters and parameters.
    /// </summary>
    public static class String2Object
    {
        /// <summary>
        /// Returns the value as PropType (nullable types as their underlying type), or null when
        /// the text does not parse. Strings come back as they are; numbers use NumberConvert,
        /// dates StringSplit.DateParse in the configured order, enums their name or number.
        /// </summary>
        public static object Parse(string Value, Type PropType)
        {
            if (Value == null)
                return null;
            var type = Nullable.GetUnderlyingType(PropType) ?? PropType;
            if (type == typeof(string))
                return Value;

            var s = Value.Trim();
            if (type.IsEnum)
            {
                object e;
                if (Enum.TryParse(type, s, true, out e))
                    return e;
                return null;
            }
            if (type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(byte))
            {
                long v;
                if (!long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
                    return null;
                if (type == typeof(long))
                    return v;
                if (type == typeof(int))
                    return (v >= int.MinValue && v <= int.MaxValue) ? (object)(int)v : null;
                if (type == typeof(short))
                    return (v >= short.MinValue && v <= short.MaxValue) ? (object)(short)v : null;
                return (v >= byte.MinValue && v <= byte.MaxValue) ? (object)(byte)v : null;
            }
            if (type == typeof(double) || type == typeof(float))
            {
                var d = NumberConvert.ToDouble(s);
                if (double.IsNaN(d))
                    return null;
                if (type == typeof(float))
                    return (float)d;
                return d;
            }
            if (type == typeof(DateTime))
            {
                var date = StringSplit.DateParse(s, DateFormat.FromSettings);
                if (date == DateTime.MinValue)
                    return null;
                return date;
            }
            if (type == typeof(bool))
            {
                bool b;
                if (bool.TryParse(s, out b))
                    return b;
                if (s == "1")
                    return true;
                if (s == "0")
                    return false;
                return null;
            }
            try
            {
                return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
