/*
 * Holds a literal script value of one of four kinds and answers every expression accessor by
 * converting that literal when it is read. The constructor that is called fixes the kind in type.
 * The numeric constructors fill both intVal and r, so the Int and Double paths can each read their
 * own field without converting again. String and date literals fill only their own field. Negate
 * flips both numeric fields. Conversions between dates and numbers go through
 * expressionLocals.Date2Long and Long2Date, and ToString writes the literal back in script syntax.
 */
using System;
using System.Text;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.Script
{
    public class ConstValue : expression
    {
        private long intVal;
        private double r;
        private string s;
        private DateTime d;
        private ValueType type;

        public ConstValue(double rVal)
        {
            r = rVal;
            // The cast truncates toward zero, so 2.7 gives intVal 2 and -2.7 gives -2. IntValue on
            // a Double constant returns this truncated value, not a rounded one.
            intVal = (long)rVal;
            type = ValueType.Double;
        }
        public ConstValue(long rVal)
        {
            r = (double)rVal;
            intVal = rVal;
            type = ValueType.Int;
        }
        /// <summary>
        /// Only s and type are set here, so both numeric fields keep their default of zero.
        /// </summary>
        public ConstValue(string s)
        {
            this.s = s;
            type = ValueType.String;
        }
        public ConstValue(DateTime d)
        {
            this.d = d;
            type = ValueType.Date;
        }

        public ValueType expType
        {
            get { return type; }
        }
        /// <summary>
        /// Both numeric fields are flipped so that Value and IntValue stay consistent. The fields s
        /// and d are left alone, so every reading of a string or date constant is the same after
        /// Negate.
        /// </summary>
        public void Negate()
        {
            r = -r;
            intVal = -intVal;
        }

        /// <summary>
        /// A number is true when it is non-zero, a string when it is non-empty, and a date when it
        /// is anything but DateTime.MinValue. A kind outside the four reads false.
        /// </summary>
        public bool Evaluate()
        {
            switch (type)
            {
                case ValueType.Double: return r == 0 ? false : true;
                case ValueType.Int: return intVal == 0 ? false : true;
                case ValueType.String: return string.IsNullOrEmpty(s) ? false : true;
                case ValueType.Date: return d == DateTime.MinValue ? false : true;
            }
            return false;
        }
        /// <summary>
        /// A Double constant returns its truncated intVal rather than rounding r. A string is
        /// parsed with NumberConvert.ToInt, and a date becomes its Date2Long number.
        /// </summary>
        public long IntValue()
        {
            switch (type)
            {
                case ValueType.Double: return intVal;
                case ValueType.Int: return intVal;
                case ValueType.String: return NumberConvert.ToInt(s);
                case ValueType.Date: return expressionLocals.Date2Long(d);
                default: return intVal;
            }
        }

        public double Value()
        {
            switch (type)
            {
                case ValueType.Double: return r;
                case ValueType.Int: return r;
                case ValueType.String: return NumberConvert.ToDouble(s);
                case ValueType.Date: return expressionLocals.Date2Long(d);
                default: return r;
            }
        }

        public string sValue()
        {
            switch (type)
            {
                // Convert.ToString formats with the current culture, so the decimal separator in
                // the text follows the running culture.
                case ValueType.Double: return Convert.ToString(r);
                case ValueType.Int: return NumberConvert.ToString(intVal);
                case ValueType.String: return s;
                case ValueType.Date: return Convert.ToString(d);
                default: return s;
            }
        }

        public DateTime dValue()
        {
            switch (type)
            {
                case ValueType.Double: return expressionLocals.Long2Date(r);
                case ValueType.Int: return expressionLocals.Long2Date(intVal);
                // Convert.ToDateTime parses with the current culture and throws FormatException on
                // text it cannot read.
                case ValueType.String: return Convert.ToDateTime(s);
                case ValueType.Date: return d;
                default: return d;
            }
        }

        /// <summary>
        /// Writes the literal in script form: a string is wrapped in double quotes with s appended
        /// exactly as stored, and the space argument is not used.
        /// </summary>
        public StringBuilder ToString(StringBuilder sb, int space)
        {
            switch (type)
            {
                case ValueType.Double: return sb.Append(r);
                case ValueType.Int: return NumberConvert.AppendNum(sb, intVal);
                case ValueType.String: return sb.Append('"').Append(s).Append('"');
                case ValueType.Date: return sb.Append(d);
                default: return sb.Append(r);
            }
        }
    }
}
