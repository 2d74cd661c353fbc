/*
 * Wraps a DateTime so that dates on or before noon of 1 January 1900 display as an empty string
 * and later dates display in the current culture's short date pattern; ordering and equality use
 * the wrapped value.
 */
using System;
using System.Globalization;

namespace Torlatec.ClientTools.Util
{
    #region Utilities

    public struct EmptyDateTime : IComparable, IComparable<EmptyDateTime>, IEquatable<EmptyDateTime>, IFormattable

    {
        /// <summary>
        /// Wrapped value; ordering compares its Ticks.
        /// </summary>
        public DateTime date;

        public EmptyDateTime(DateTime dateTime)
        {
            date = dateTime;
        }

        /// <summary>
        /// Orders by date like CompareTo(EmptyDateTime). A non-EmptyDateTime argument throws
        /// InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            var myDate = ((EmptyDateTime)obj).date;
            return date.Ticks.CompareTo(myDate.Ticks);
        }

        public int CompareTo(EmptyDateTime other)
        {
            return date.Ticks.CompareTo(other.date.Ticks);
        }

        public bool Equals(EmptyDateTime other)
        {
            return other.date.Equals(date);
        }


        public override string ToString()
        {
            if (!SqlServerValidDateTime)
                return string.Empty;

            return date.ToString(DateTimeFormatInfo.CurrentInfo.ShortDatePattern);
        }

        /// <summary>
        /// The output does not depend on format; it matches ToString().
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            var date = this.date.ToString(DateTimeFormatInfo.CurrentInfo.ShortDatePattern);
            if (!SqlServerValidDateTime)
                return string.Empty;

            return Convert.ToString(date, formatProvider);
        }

        /// <summary>
        /// True only for dates after 1 January 1900, 12:00.
        /// </summary>
        private bool SqlServerValidDateTime { get { return date > new DateTime(1900, 1, 1, 12, 0, 0); } }
    }


    #endregion
}
