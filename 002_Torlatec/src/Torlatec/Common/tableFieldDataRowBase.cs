/*
 * Holds one row of field values in a sparse object array indexed by field number. Reads never
 * throw on a missing array or an out-of-range index; they return null, 0, false or
 * DateTime.MinValue instead. The setValue overloads treat each type's empty value as no value:
 * they clear the slot instead of storing it. When a non-empty value lands past the end, the array
 * grows to index + 10. The static _get helpers add a null check on the row itself.
 */
using System;

namespace Torlatec.Common
{
    public class TableFieldDataRowBase
    {
        /// <summary>
        /// Stays null until the first value is stored. Count reports this array's length, trailing
        /// empty slots included, not the number of set values.
        /// </summary>
        public object[] _data;

        /// <summary>
        /// Unlike setValue, the setter stores zero and other empty values as given and only ignores
        /// null. Setting index 3 on an empty row grows it to 13 slots.
        /// </summary>
        public object this[int index]
        {
            get
            {
                if (_data == null || index < 0 || index >= _data.Length)
                    return null;
                return _data[index];
            }
            set
            {
                if (_data == null || index < 0 || index >= _data.Length)
                {
                    if (value == null)
                        return;
                    Array.Resize(ref _data, index + 10);
                }
                _data[index] = value;
            }
        }

        public int Count => _data != null ? _data.Length : 0;

        public static Int64 _getInt64(TableFieldDataRowBase fields, int index)
        {
            if (fields != null)
                return fields.getInt64(index);
            return 0;
        }

        public Int64 getInt64(int index)
        {
            if (_data == null || index < 0 || index >= _data.Length)
                return 0;
            var t = _data[index];
            if (t == null)
                return 0;
            // Throws if the stored value cannot be converted. Doubles are rounded to even, so 2.5
            // gives 2 and 3.5 gives 4.
            return Convert.ToInt64(t);
        }

        public static DateTime _getDateTime(TableFieldDataRowBase fields, int index)
        {
            if (fields != null)
                return fields.getDateTime(index);
            return DateTime.MinValue;
        }

        public static DateTime? _getDateTimeNull(TableFieldDataRowBase fields, int index)
        {
            // Goes through getDateTime, so a conversion failure still throws. A stored MinValue,
            // an empty slot and a null row all come back as null.
            var val = _getDateTime(fields, index);
            return (val != DateTime.MinValue) ? (DateTime?)val : null;
        }

        public DateTime getDateTime(int index)
        {
            if (_data == null || index < 0 || index >= _data.Length)
                return DateTime.MinValue;
            var t = _data[index];
            if (t == null)
                return DateTime.MinValue;
            return Convert.ToDateTime(t);
        }

        /// <summary>
        /// Unlike getDateTime, any failure yields null, including a stored value that is not
        /// IConvertible, whose cast also sits inside the try.
        /// </summary>
        public DateTime? getDateTimeNull(int index)
        {
            if (_data == null || index < 0 || index >= _data.Length)
                return null;
            var t = _data[index];
            if (t == null)
                return null;
            try
            {
                var v = ((IConvertible)t).ToDateTime(null);
                return (v != DateTime.MinValue) ? (DateTime?)v : null;
            }
            catch { return null; }
        }

        public static double _getDouble(TableFieldDataRowBase fields, int index)
        {
            if (fields != null)
                return fields.getDouble(index);
            return 0;
        }

        public double getDouble(int index)
        {
            if (_data == null || index < 0 || index >= _data.Length)
                return 0;
            var v = _data[index];
            if (v == null)
                return 0d;
            return Convert.ToDouble(v);
        }

        public static float _getSingle(TableFieldDataRowBase fields, int index)
        {
            if (fields != null)
                return fields.getSingle(index);
            return 0;
        }

        public float getSingle(int index)
        {
            if (_data == null || index < 0 || index >= _data.Length)
                return 0;
            var v = _data[index];
            if (v == null)
                return 0f;
            return Convert.ToSingle(v);
        }

        public static bool _getBoolean(TableFieldDataRowBase fields, int index)
        {
            return fields != null ? fields.getBoolean(index) : false;
        }

        /// <summary>
        /// A value that is present but fails conversion counts as true; for example, the string
        /// "yes" makes Boolean parsing throw, so the result is true.
        /// </summary>
        public bool getBoolean(int index)
        {
            if (_data == null || index < 0 || index >= _data.Length)
                return false;
            var val = _data[index];
            if (val == null)
                return false;
            try
            {
                return ((IConvertible)val).ToBoolean(null);
            }
            catch { return true; }
        }

        public static string _getString(TableFieldDataRowBase fields, int index)
        {
            return fields?.getString(index);
        }

        public string getString(int index)
        {
            if (_data == null || index < 0 || index >= _data.Length)
                return null;
            return _data[index]?.ToString();
        }

        /// <summary>
        /// Zero clears the slot, so getDouble still reads 0 afterwards but getString returns null.
        /// </summary>
        public void setValue(int index, double value)
        {
            var d = _data;
            if (value == 0)
            {
                if (_data != null && index >= 0 && index < _data.Length)
                    _data[index] = null;
                return;
            }
            if (index < 0)
                return;
            if (d == null || index >= d.Length)
            {
                // Array.Resize replaces _data with a new array, so d is reloaded; otherwise the
                // write would go to the old array.
                Array.Resize(ref _data, index + 10);
                d = _data;
            }

            d[index] = value;
        }

        public void setValue(int index, Int64 value)
        {
            var d = _data;
            if (value == 0)
            {
                if (d != null && index >= 0 && index < d.Length)
                    d[index] = null;
                return;
            }
            if (index < 0)
                return;
            if (d == null || index >= d.Length)
            {
                Array.Resize(ref _data, index + 10);
                d = _data;
            }

            d[index] = value;
        }

        public void setValue(int index, float value)
        {
            var d = _data;
            if (value == 0f)
            {
                if (d != null && index >= 0 && index < d.Length)
                    d[index] = null;
                return;
            }
            if (index < 0)
                return;
            if (d == null || index >= d.Length)
            {
                Array.Resize(ref _data, index + 10);
                d = _data;
            }

            d[index] = value;
        }

        public void setValue(int index, DateTime value)
        {
            var d = _data;
            if (value == DateTime.MinValue)
            {
                if (_data != null && index >= 0 && index < _data.Length)
                    _data[index] = null;
                return;
            }
            if (index < 0)
                return;
            if (d == null || index >= d.Length)
            {
                Array.Resize(ref _data, index + 10);
                d = _data;
            }

            d[index] = value;
        }

        /// <summary>
        /// Null and MinValue both clear the slot. Other values are stored as a plain DateTime,
        /// which getDateTimeNull reads back unchanged.
        /// </summary>
        public void setValue(int index, DateTime? value)
        {
            if (!value.HasValue || value.Value == DateTime.MinValue)
            {
                if (_data != null && index >= 0 && index < _data.Length)
                    _data[index] = null;
                return;
            }
            if (index < 0)
                return;
            var d = _data;
            if (d == null || index >= d.Length)
            {
                Array.Resize(ref _data, index + 10);
                d = _data;
            }

            d[index] = value.Value;
        }

        /// <summary>
        /// False clears the slot, and getBoolean returns false for an empty slot, so reading it
        /// back still gives false.
        /// </summary>
        public void setValue(int index, bool value)
        {
            if (value == false)
            {
                if (_data != null && index >= 0 && index < _data.Length)
                    _data[index] = null;
                return;
            }
            if (index < 0)
                return;
            var d = _data;
            if (d == null || index >= d.Length)
            {
                Array.Resize(ref _data, index + 10);
                d = _data;
            }

            d[index] = value;
        }

        public void setValue(int index, string value)
        {
            // An empty string clears the slot like null does, so getString then returns null
            // rather than an empty string.
            if (string.IsNullOrEmpty(value))
            {
                var d = _data;
                if (d != null && index >= 0 && index < d.Length)
                    d[index] = null;
                return;
            }
            if (index < 0)
                return;
            if (_data == null || index >= _data.Length)
                Array.Resize(ref _data, index + 10);
            _data[index] = value;
        }

        /// <summary>
        /// Only null clears here; a boxed zero, false or MinValue is stored as it is.
        /// </summary>
        public void setValue(int index, object value)
        {
            if (value == null)
            {
                if (_data != null && index >= 0 && index < _data.Length)
                    _data[index] = null;
                return;
            }
            if (index < 0)
                return;
            if (_data == null || index >= _data.Length)
                Array.Resize(ref _data, index + 10);
            _data[index] = value;
        }
    }
}
