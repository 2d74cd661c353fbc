/*
 * A return statement evaluates its expression in the kind declared on the shared Jump and stores
 * the result there. Each public accessor goes through one of four private helpers. A helper reads
 * ex in its own kind, writes the value into the matching Jump field, sets DoBreak and marks the
 * break as Return. The Jump's type, not the type of ex, decides which helper runs, so the stored
 * field matches the kind of the jump. A Jump type outside the four kinds runs no helper: nothing
 * is stored and no return is signalled.
 */
using System;
using System.Text;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.Script
{
    public class Return : expression
    {
        private readonly expression ex;
        private readonly Jump codeJump;

        public Return(expression ex, Jump codeJump)
        {
            this.ex = ex;
            this.codeJump = codeJump;
        }
            
        public ValueType expType
        {
            // The kind follows the Jump, so an int expression returned from a Double jump reads as
            // Double.
            get { return codeJump.type; }
        }

        public bool Evaluate()
        {
            switch (codeJump.type)
            {
                case ValueType.Double: return value() == 0d ? false : true;
                case ValueType.Int: return intValue() == 0 ? false : true;
                case ValueType.String: return string.IsNullOrEmpty(svalue()) ? false : true;
                case ValueType.Date: return dvalue() == DateTime.MinValue ? false : true;
            }
            return false;
        }
        public long IntValue()
        {
            switch (codeJump.type)
            {
                // A Double jump evaluates and stores the full double, and only the returned copy
                // is truncated: 2.9 stores 2.9 and returns 2.
                case ValueType.Double: return (long)value();
                case ValueType.Int: return intValue();
                case ValueType.String: return NumberConvert.ToInt(svalue());
                case ValueType.Date: return expressionLocals.Date2Long(dvalue());
            }
            return 0;
        }

        public double Value()
        {
            switch (codeJump.type)
            {
                case ValueType.Double: return value();
                case ValueType.Int: return intValue();
                case ValueType.String: return NumberConvert.ToDouble(svalue());
                case ValueType.Date: return expressionLocals.Date2Long(dvalue());
            }
            return 0d;
        }

        public string sValue()
        {
            switch (codeJump.type)
            {
                case ValueType.Double: return Convert.ToString(value());
                case ValueType.Int: return NumberConvert.ToString(intValue());
                case ValueType.String: return svalue();
                case ValueType.Date: return Convert.ToString(dvalue());
            }
            return null;
        }

        public DateTime dValue()
        {
            switch (codeJump.type)
            {
                // Each numeric kind goes through its own setter; for a Double jump the fraction is
                // dropped before conversion to a date.
                case ValueType.Int:
                    return expressionLocals.Long2Date(intValue());
                case ValueType.Double:
                    return expressionLocals.Long2Date((long)value());
                case ValueType.String:
                    return Convert.ToDateTime(svalue());
                case ValueType.Date: return dvalue();
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// The result is written to the Jump before DoBreak is raised, so the value is in place
        /// once the return is marked.
        /// </summary>
        private long intValue()
        {
            var ret = ex.IntValue();
            codeJump.intValue = ret;
            codeJump.DoBreak = true;
            codeJump.breakType = JumpType.Return;
            return ret;
        }
        private double value()
        {
            var value = ex.Value();
            codeJump.DblValue = value;
            codeJump.DoBreak = true;
            codeJump.breakType = JumpType.Return;
            return value;
        }
        private string svalue()
        {
            var value = ex.sValue();
            codeJump.strValue = value;
            codeJump.DoBreak = true;
            codeJump.breakType = JumpType.Return;
            return value;
        }
        private DateTime dvalue()
        {
            var value = ex.dValue();
            codeJump.dateValue = value;
            codeJump.DoBreak = true;
            codeJump.breakType = JumpType.Return;
            return value;
        }
        public StringBuilder ToString(StringBuilder s, int space)
        {
            // The returned expression follows "return " and gets no indent of its own.
            return this.ex.ToString(expressionFormat.Append(s, "return ", space), 0);
        }
    }
}
