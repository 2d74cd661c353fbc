/*
 * Passes the numeric value of the wrapped expression ex through as a Double, and derives the text,
 * integer, date and truth forms from that one Value so that they all agree with it.
 */
using Torlatec.Common;
using Torlatec.DataModel;
using System;

namespace Torlatec.Script
{
    public class expressionDebug : expressionString, expression
    {
        public expressionDebug(expression ex, expression arg2) : base("Debug", "Log", null)
        {
            this.ex = ex;
            this.arg2 = arg2;
            _offset = -1;
        }

        public ValueType expType { get { return ValueType.Double; } }

        public string sValue()
        {
            return Convert.ToString(Value());
        }

        public DateTime dValue()
        {
            return expressionLocals.Long2Date(Value());
        }

        public long IntValue()
        {
            // The cast drops any fraction toward zero, so 2.7 gives 2 and -2.7 gives -2.
            return (long)Value();
        }

        public bool Evaluate()
        {
            return Value() != 0;
        }

        public double Value()
        {
            var value = ex.Value();
            double arg = 0;
            if (arg2 != null)
                arg = arg2.Value();
            return value;
        }
    }
}
