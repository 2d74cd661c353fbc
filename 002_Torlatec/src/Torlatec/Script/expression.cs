/*
 * Expression nodes that read script variables or apply unary minus. Locals reads a scalar
 * expressionLocals. ALocals reads one element of an array variable at the position computed by its
 * index expression. UnaryMinus negates the numeric readings of another node. Locals also holds the
 * static helpers that add a variable to a list and find one by name. Each node answers every
 * accessor by converting from the variable's declared type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Torlatec.Common.Utility;

namespace Torlatec.Script
{
    public class UnaryMinus : expression
    {
        readonly expression ex;
        ValueType type;
        public UnaryMinus(expression ex)
        {
            this.ex = ex;
            // The operand's kind is read once, here, and decides how the numeric accessors negate.
            type = ex.expType;
        }
        public ValueType expType
        {
            get { return type; }
        }
        public bool Evaluate()
        {
            return ex.Evaluate();
        }

        public long IntValue()
        {
            // Non-Int operands are negated as doubles and truncated toward zero, so 2.6 gives -2.
            if (type != ValueType.Int)
                return (long)(-ex.Value());
            else
                return -ex.IntValue();
        }

        public double Value()
        {
            // Only Double operands negate Value. Any other kind, String and Date included, negates
            // the operand's IntValue.
            if (type == ValueType.Double)
                return -ex.Value();
            else
                return -ex.IntValue();
        }

        public string sValue()
        {
            return ex.sValue();
        }

        public System.DateTime dValue()
        {
            return ex.dValue();
        }

        public StringBuilder ToString(StringBuilder s, int space)
        {
            s.Append('-');
            return ex.ToString(s, 0);
        }
    }

    public class Locals : expression
    {
        public expressionLocals variable;

        /// <summary>
        /// Adds without checking for an existing name. If a name appears twice, findVariable
        /// returns the one added first.
        /// </summary>
        static public expressionLocals addVariable(string Name, ValueType type, List<expressionLocals> locals)
        {
            var local = new expressionLocals(Name, type);
            locals.Add(local);
            return local;
        }

        static public expressionLocals findVariable(string Name, List<expressionLocals> locals)
        {
            foreach (var local in locals)
            {
                // Names match case-insensitively under the current culture, so Total and TOTAL
                // find the same variable.
                if (string.Equals(Name, local.Name, StringComparison.CurrentCultureIgnoreCase))
                    return local;
            }
            return null;
        }

        public Locals(expressionLocals variable)
        {
            this.variable = variable;
        }
        public ValueType expType
        {
            get { return variable.type; }
        }
        public long IntValue()
        {
            return variable.IntValue();
        }

        /// <summary>
        /// Truth is the numeric value, so a string or date variable reads true only if its Value is
        /// non-zero.
        /// </summary>
        public bool Evaluate()
        {
            return variable.Value() == 0 ? false : true;
        }

        public double Value()
        {
            return variable.Value();
        }

        public string sValue()
        {
            return variable.sValue();
        }

        public System.DateTime dValue()
        {
            return variable.dValue();
        }

        public StringBuilder ToString(StringBuilder s, int space)
        {
            return s.Append(variable.Name);
        }
    }

    public class ALocals : expression
    {
        public expressionLocals variable;
        public expression index;

        public ALocals(expressionLocals variable, expression index)
        {
            this.variable = variable;
            this.index = index;
        }

        public ValueType expType
        {
            get
            {
                return variable.type;
            }
        }

        public bool Evaluate()
        {
            // Truth reads the numeric value of the indexed element.
            return Value() == 0d ? false : true;
        }

        public long IntValue()
        {
            // The index is evaluated first, once per call. Each kind then reads its own typed
            // array and converts; for example, a Double element of 3.9 returns 3.
            long ix = index.IntValue();
            switch (variable.type)
            {
                case ValueType.Double: return (long)variable.GetAValue(ix);
                case ValueType.Int: return variable.GetIValue(ix);
                case ValueType.String: return NumberConvert.ToInt(variable.GetsAValue(ix));
                case ValueType.Date: return expressionLocals.Date2Long(variable.GetdAValue(ix));
            }
            return 0;
        }

        public double Value()
        {
            long i = index.IntValue();
            switch (variable.type)
            {
                case ValueType.Double: return variable.GetAValue(i);
                case ValueType.Int: return variable.GetIValue(i);
                case ValueType.String: return NumberConvert.ToDouble(variable.GetsAValue(i));
                case ValueType.Date: return expressionLocals.Date2Long(variable.GetdAValue(i));
            }
            return 0d;
        }

        public string sValue()
        {
            long ix = index.IntValue();
            switch (variable.type)
            {
                case ValueType.Double: return Convert.ToString(variable.GetAValue(ix));
                case ValueType.Int: return NumberConvert.ToString(variable.GetIValue(ix));
                case ValueType.String: return variable.GetsAValue(ix);
                case ValueType.Date: return Convert.ToString(variable.GetdAValue(ix));
            }
            return null;
        }

        public System.DateTime dValue()
        {
            long ix = index.IntValue();
            switch (variable.type)
            {
                case ValueType.Double: return expressionLocals.Long2Date(variable.GetAValue(ix));
                case ValueType.Int: return expressionLocals.Long2Date(variable.GetIValue(ix));
                // Text elements are parsed with Convert.ToDateTime under the current culture.
                case ValueType.String: return Convert.ToDateTime(variable.GetsAValue(ix));
                case ValueType.Date: return variable.GetdAValue(ix);
            }
            return DateTime.MinValue;
        }

        public StringBuilder ToString(StringBuilder s, int space)
        {
            s.Append(variable.Name).Append('[');
            return index.ToString(s, 0).Append(']');
        }
    }

}
