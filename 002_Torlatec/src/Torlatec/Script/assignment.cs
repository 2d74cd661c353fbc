/*
 * Implements script assignment statements: plain =, += and -=, and prefix or postfix ++ and --, on
 * scalar variables (assignment) and on array elements (ArrayAssignment). baseAssignment decodes
 * the operator into direction, holds the right-hand expression, and prints the statement back. The
 * right-hand expression is null for ++ and --. Every accessor performs the assignment as well as
 * returning a value, so reading the same assignment twice assigns twice. The variable's declared
 * type decides which accessor does the numeric work.
 */
using System;
using System.Text;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.Script
{
    // base class for assignment and array assignment
    public class baseAssignment
    {
        protected readonly expression right;
        protected expressionLocals variable;
        protected readonly int direction;
        protected readonly bool PreOperator;

        public baseAssignment(expressionLocals variable, expression ex, Operator opr, bool PreOperator) 
        {
            this.variable = variable;
            right = ex;
            this.PreOperator = PreOperator;
            // PLUSPLUS and ASSIGNMENT_PLUS both map to 1, and MINUSMINUS and ASSIGNMENT_MINUS to
            // -1; any other operator is a plain assignment (0). Later code tells += from ++ only
            // by whether right is null.
            direction = (opr == Operator.ASSIGNMENT_PLUS || opr == Operator.PLUSPLUS) ? 1 : ((opr == Operator.ASSIGNMENT_MINUS || opr == Operator.MINUSMINUS) ?  -1 : 0);
        }

        public ValueType expType
        {
            get
            {
                return variable.type;
            }
        }

        /// <summary>
        /// index is printed in brackets after the name for array targets and is null for scalars.
        /// </summary>
        public StringBuilder toString(StringBuilder s, int space, expression index) 
        {
            if (PreOperator) 
            {
                if (direction == 1)
                    expressionFormat.Append(s, "++", space);
                else
                    expressionFormat.Append(s, "--", space);
                // After a prefix operator the name follows directly, so the indent is applied only
                // once.
                space = 0;
            }

            expressionFormat.Append(s, variable.Name, space);
            if (index != null) 
            {
                s.Append('[');
                index.ToString(s, 0).Append(']');
            }

            if (direction == 0)
                s.Append(" = ");
            else if (direction == 1) 
            {
                // ++ and -- have no right side. The postfix symbol is written here, and the prefix
                // one was already written above, giving x++ or ++x.
                if (right == null)
                    return PreOperator ? s : s.Append("++");
                s.Append(" += ");
            }
            else 
            {
                if (right == null)
                    return PreOperator ? s : s.Append("--");
                s.Append(" -= ");
            }

            return right.ToString(s, 0);
        }
    }

    /// <summary>
    /// Assignment condition for an integer or double. 
    /// </summary>
    public class assignment : baseAssignment, expression
    {
        public assignment(Locals local, expression ex, Operator opr, bool PreOperator) : base(local.variable, ex, opr, PreOperator) 
        {
        }

        public bool Evaluate()
        {
            return Value() == 0 ? false : true;
        }

        /// <summary>
        /// Evaluate the expression and assign it to a variable.
        /// </summary>
        public long IntValue()
        {
            // Int variables are updated in place on intValue. With x at 4, x += 3 returns 7, x++
            // returns 4 and leaves x at 5, and ++x returns 5. Any other type goes through Value
            // and is truncated toward zero.
            if (variable.type == ValueType.Int)
            {
                long value = 0;
                bool bvalue = false;
                if (right != null)
                {
                    value = right.IntValue();
                    bvalue = true;
                }
                if (direction == 0)
                    return variable.intValue = value;
                else if (direction == 1)
                {
                    if (bvalue)
                        return variable.intValue += value;
                    else if (!PreOperator)
                        return variable.intValue++;
                    else
                        return ++variable.intValue;
                }
                else
                {
                    if (bvalue)
                        return variable.intValue -= value;
                    else if (!PreOperator)
                        return variable.intValue--;
                    else
                        return --variable.intValue;
                }

            }
            else
                return (long)Value();
        }

        public double Value()
        {
            // Double variables follow the same steps as Int ones, but on DblValue.
            if (variable.type == ValueType.Double)
            {
                double value = 0d;
                bool bvalue = false;

                if (right != null)
                {
                    value = right.Value();
                    bvalue = true;
                }

                if (direction == 0)
                    return variable.DblValue = value;
                else if (direction == 1)
                {
                    if (bvalue)
                        return variable.DblValue += value;
                    else if (!PreOperator)
                        return variable.DblValue++;
                    else
                        return ++variable.DblValue;
                }
                else
                {
                    if (bvalue)
                        return variable.DblValue -= value;
                    else if (!PreOperator)
                        return variable.DblValue--;
                    else
                        return --variable.DblValue;
                }

            }
            else if (variable.type == ValueType.Int)
            {
                // IntValue sends only non-Int types to Value, and Value sends only Int types back,
                // so the two calls cannot loop.
                return IntValue();
            }
            else
                setValue();

            // String and Date variables reach this point after setValue and read as 0, so Evaluate
            // on them is false.
            return 0d;
        }

        /// <summary>
        /// Stores the value for any type and ignores direction, so += on a string or date variable
        /// assigns. A missing right side leaves the variable unchanged.
        /// </summary>
        private void setValue()
        {
            if (right != null)
            {
                switch (variable.type)
                {
                    case ValueType.String:
                        variable.strValue = right.sValue();
                        break;
                    case ValueType.Int:
                        variable.intValue = right.IntValue();
                        break;
                    case ValueType.Double:
                        variable.DblValue = right.Value();
                        break;
                    case ValueType.Date:
                        variable.dateValue = right.dValue();
                        break;
                }
            }
        }
        /// <summary>
        /// A missing right side clears the variable to null. Otherwise setValue stores the value,
        /// and null is returned whatever was stored.
        /// </summary>
        public string sValue()
        {
            if (right == null)
                return variable.strValue = null;
            setValue();
            return null;
        }

        /// <summary>
        /// A missing right side resets the variable to DateTime.MinValue. Otherwise setValue stores
        /// the value, and DateTime.MinValue is returned.
        /// </summary>
        public DateTime dValue()
        {
            if (right == null)
                return variable.dateValue = DateTime.MinValue;
            setValue();
            return DateTime.MinValue;
        }

        public StringBuilder ToString(StringBuilder s, int space)
        {
            return base.toString(s, space, null);
        }
    }

    /// <summary>
    /// Assign and evaluate an array.
    /// </summary>
    public class ArrayAssignment : baseAssignment, expression
    {
        /// <summary>
        /// Element position. It is evaluated on every accessor call, as the first argument to the
        /// variable's Set or Get method.
        /// </summary>
        readonly expression index;

        public ArrayAssignment(ALocals local, expression ex, Operator opr, bool PreOperator) : base(local.variable, ex, opr, PreOperator) 
        {
            index = local.index;
        }

        public bool Evaluate()
        {
            return Value() == 0 ? false : true;
        }


        public long IntValue()
        {
            if (variable.type == ValueType.Int)
            {
                // SetIValue receives the direction and the right side and performs the update. Its
                // result is returned as is for plain and postfix forms and shifted by one in the
                // direction of change for prefix ++ and --.
                var value = variable.SetIValue(index.IntValue(), direction, right);
                if (!PreOperator)
                    return value;
                if (direction == 1)
                    return value + 1;
                return value - 1;
            }
            else
                return (long)Value();
        }

        public double Value()
        {
            if (variable.type == ValueType.Double) {
                // Same steps as IntValue, but through the double array setter.
                var value = variable.SetAValue(index.IntValue(), direction, right);
                if (!PreOperator)
                    return value;
                if (direction == 1)
                    return value + 1;
                return value - 1;
            }

            else if (variable.type == ValueType.Int) {
                // Int arrays go through IntValue. String and date arrays assign through sValue or
                // dValue, and the result is then converted to a number.
                return IntValue();
            } else if (variable.type == ValueType.String) {
                return NumberConvert.ToDouble(sValue());
            } else if (variable.type == ValueType.Date) {
                return expressionLocals.Date2Long(dValue());
            }
            return 0;
        }
        public string sValue()
        {
            // Only a String array assigns here. For any other type the element is just read as
            // text, with no assignment.
            if (variable.type == ValueType.String)
                return variable.SetsAValue(index.IntValue(), direction, right);
            return variable.GetsAValue(index.IntValue());
        }

        public DateTime dValue()
        {
            if (variable.type == ValueType.Date)
                return variable.SetdAValue(index.IntValue(), direction, right);
            return variable.GetdAValue(index.IntValue());
        }

        public StringBuilder ToString(StringBuilder s, int space)
        {
            return base.toString(s, space, index);
        }
    }

}
