/*
 * Evaluates a parsed script held as a tree of expression nodes. compareExpression covers binary
 * arithmetic, comparison and logical operators, IfElseExpression and the loop classes cover
 * control flow, expressionList runs statements in order, and expressionLocals stores one
 * variable's scalar value or sparse array. Each node has the same five getters (Evaluate,
 * IntValue, Value, sValue, dValue), and nodes call the one that matches a child's expType,
 * converting between Int, Double, String and Date as needed, with dates turned into seconds
 * counted from 1900-01-01. Return, break and continue pass through a shared Jump object: once
 * DoBreak is set, expressionList, the loops and expressionStartBase stop and return either the
 * stored return value or a true or false sentinel. expressionStartBase resets that Jump on each
 * top-level call, and the ToString methods rebuild indented script source through
 * expressionFormat.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Torlatec.Common.Utility;

namespace Torlatec.Script
{
    /// <summary>
    /// A binary node for arithmetic, comparison and AND/OR/XOR. The constructor picks its result
    /// type once from the operand types, and the public getters switch on that type, compute the
    /// result through the matching private helper (intValue, value, svalue, dvalue), and then
    /// convert it to the type the caller asked for.
    /// </summary>
    public class compareExpression : expression
    {
        readonly expression left;
        readonly expression right;
        readonly Operator opr;
        /// <summary>
        /// The result type inferred in the constructor. It is never changed afterwards, so operands
        /// are expected to keep their own expType.
        /// </summary>
        ValueType type;

        /// <summary>
        /// Returns false for assignments, if/else, while and array assignment, so only
        /// value-producing nodes count. A nested compareExpression counts only if both of its own
        /// operands pass as well, so the check walks the whole binary subtree.
        /// </summary>
        static bool isCompare(expression ex)
        {
            if (ex is assignment || ex is IfElseExpression || ex is WhileExpression || ex is ArrayAssignment)
                return false;
            if (ex is compareExpression && !((compareExpression)ex).isCompare())
                return false;
            return true;
        }
        public ValueType expType { get { return type; } }
        /// <summary>
        /// True when neither operand subtree contains an assignment, if/else, while loop or array
        /// assignment.
        /// </summary>
        public bool isCompare()
        {
            return isCompare(left) && isCompare(right);
        }

        /// <summary>
        /// Infers the result type. With equal types the right type is used, except Date minus Date,
        /// which becomes Int (seconds). Int mixed with Double gives Double, and any other mix takes
        /// the left type. For example, Int + Double is Double, Date + Int is Date, and String + Int
        /// is String.
        /// </summary>
        public compareExpression(expression left, expression right, Operator opr)
        {
            if (left.expType == right.expType)
            {
                if (left.expType == ValueType.Date && opr == Operator.SUB)
                    type = ValueType.Int;
                else
                    type = right.expType;
            }
            else if (left.expType == ValueType.Int && right.expType == ValueType.Double ||
                     left.expType == ValueType.Double && right.expType == ValueType.Int)
            {
                type = ValueType.Double;
            }
            else
                type = left.expType;

            this.left = left;
            this.right = right;
            this.opr = opr;
        }

        /// <summary>
        /// Gives the operator a truth value. In the first branch, comparisons compare the operands
        /// as the inferred type, and arithmetic operators count as true when the result would be
        /// nonzero, non-empty or not DateTime.MinValue. AND and OR short-circuit through the
        /// operands' own Evaluate. XOR evaluates both sides, and any other operator yields false.
        /// </summary>
        public bool Evaluate()
        {
            // Every operator that the switches below test, comparisons and arithmetic alike, takes
            // this branch, so only AND, OR and XOR reach the code after it.
            if (opr >= Operator.EQ)
            {
                if (type == ValueType.Int)
                {
                    var l = left.IntValue();
                    var r = right.IntValue();
                    switch (opr)
                    {
                        case Operator.EQ:
                            return l == r;
                        case Operator.GT:
                            return l > r;
                        case Operator.GE:
                            return l >= r;
                        case Operator.LT:
                            return l < r;
                        case Operator.LE:
                            return l <= r;
                        case Operator.NE:
                            return l != r;
                        case Operator.ADD:
                            // Arithmetic in a boolean context means "result is nonzero". For
                            // example, 3 + (-3) evaluates to false.
                            return (l + r) != 0;
                        case Operator.SUB:
                            return (l - r) != 0;
                        case Operator.MULT:
                            return (l * r) != 0;
                        case Operator.DIV:
                            // Division is true when both operands are nonzero, and no division is
                            // done. So 1 / 2 counts as true here even though its integer quotient
                            // is 0.
                            return l != 0 && r != 0;
                        case Operator.MODULUS:
                            // A zero on either side gives false before % runs, which keeps the
                            // modulus away from a zero divisor. For example, 6 % 3 is false and 7
                            // % 3 is true.
                            return (r == 0 || l == 0) ? false : (l % r) != 0;
                    }
                    return false;
                }
                else if (type == ValueType.Double)
                {
                    var l = left.Value();
                    var r = right.Value();
                    switch (opr)
                    {
                        case Operator.EQ:
                            return l == r;
                        case Operator.GT:
                            return l > r;
                        case Operator.GE:
                            return l >= r;
                        case Operator.LT:
                            return l < r;
                        case Operator.LE:
                            return l <= r;
                        case Operator.NE:
                            return l != r;
                        case Operator.ADD:
                            return (l + r) != 0d;
                        case Operator.SUB:
                            return (l - r) != 0d;
                        case Operator.MULT:
                            return (l * r) != 0d;
                        case Operator.DIV:
                            return l != 0d && r != 0d;
                        case Operator.MODULUS:
                            return (r == 0d || l == 0d) ? false : (l % r) != 0d;
                    }
                    return false;
                }
                else if (type == ValueType.String)
                {
                    var l = left.sValue();
                    var r = right.sValue();
                    // Strings compare case-insensitively under the current culture, so "abc" ==
                    // "ABC" is true. Every relational case below tests the sign of this one
                    // result.
                    var res = String.Compare(l, r, StringComparison.CurrentCultureIgnoreCase);
                    switch (opr)
                    {
                        case Operator.EQ:
                            return res == 0;
                        case Operator.GT:
                            return res > 0;
                        case Operator.GE:
                            return res >= 0;
                        case Operator.LT:
                            return res < 0;
                        case Operator.LE:
                            return res <= 0;
                        case Operator.NE:
                            return res != 0;
                        case Operator.ADD:
                            // String concatenation counts as true unless both parts are null or
                            // empty. SUB, MULT, DIV and MODULUS on strings fall to the false
                            // below.
                            return String.IsNullOrEmpty(l) && String.IsNullOrEmpty(r) ? false : true;
                    }
                    return false;
                }
                else
                {
                    var l = left.dValue();
                    var r = right.dValue();
                    switch (opr)
                    {
                        case Operator.EQ:
                            return l == r;
                        case Operator.GT:
                            return l > r;
                        case Operator.GE:
                            return l >= r;
                        case Operator.LT:
                            return l < r;
                        case Operator.LE:
                            return l <= r;
                        case Operator.NE:
                            return l != r;
                        case Operator.ADD:
                            // For dates, ADD is true unless both operands are DateTime.MinValue,
                            // the value used throughout for "no date".
                            return l == DateTime.MinValue && r == DateTime.MinValue ? false : true;
                    }
                    return false;
                }
            }
            else if (opr == Operator.AND)
                return left.Evaluate() && right.Evaluate();
            else if (opr == Operator.OR)
                return left.Evaluate() || right.Evaluate();
            else
                return opr == Operator.XOR && (left.Evaluate() ^ right.Evaluate());
        }

        /// <summary>
        /// Computes the result in its inferred type and converts it to long. A Double is truncated,
        /// a String is parsed by NumberConvert, and a Date becomes seconds since 1900-01-01.
        /// </summary>
        public long IntValue()
        {
            switch (type)
            {
                case ValueType.Double: return (long)value();
                case ValueType.Int: return intValue();
                case ValueType.String: return NumberConvert.ToInt(svalue());
                // For example, a Date result of 1900-01-02 00:00 gives 86400.
                case ValueType.Date: return expressionLocals.Date2Long(dvalue());
                default: return 0;
            }
        }

        public double Value()
        {
            switch (type)
            {
                case ValueType.Double: return value();
                case ValueType.Int: return intValue();
                case ValueType.String: return NumberConvert.ToDouble(svalue());
                case ValueType.Date: return expressionLocals.Date2Long(dvalue());
                default: return 0;
            }
        }

        /// <summary>
        /// Text form of the result. Doubles and dates go through Convert.ToString, so the output
        /// follows the current culture, and an unknown type gives null.
        /// </summary>
        public string sValue()
        {
            switch (type)
            {
                case ValueType.Double: return Convert.ToString(value());
                case ValueType.Int: return NumberConvert.ToString(intValue());
                case ValueType.String: return svalue();
                case ValueType.Date: return Convert.ToString(dvalue());
                default: return null;
            }
        }

        /// <summary>
        /// Date form of the result. A String result is parsed by NumberConvert, and a numeric
        /// result is read as seconds after 1900-01-01.
        /// </summary>
        public DateTime dValue()
        {
            switch (type)
            {
                case ValueType.Int:
                // Int and Double results both go through the long-based intValue. Each operand is
                // truncated to long before the arithmetic, so fractional seconds are lost.
                case ValueType.Double: return expressionLocals.Long2Date(intValue());
                case ValueType.String: return NumberConvert.ToDate(svalue());
                case ValueType.Date: return dvalue();
                default: return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Integer arithmetic on the operands' IntValue. Division and modulus by zero give 0 rather
        /// than throwing. Operators that are not arithmetic fall through to Evaluate and give 1 or
        /// 0.
        /// </summary>
        long intValue()
        {
            switch (opr)
            {
                case Operator.ADD:
                    return left.IntValue() + right.IntValue();
                case Operator.SUB:
                    // Date minus date gives whole seconds between them. For example, 1900-01-02
                    // minus 1900-01-01 gives 86400.
                    if (left.expType == ValueType.Date)
                        return (long)(left.dValue() - right.dValue()).TotalSeconds;
                    return left.IntValue() - right.IntValue();
                case Operator.MULT:
                    return left.IntValue() * right.IntValue();
                case Operator.DIV:
                    {
                        var r = right.IntValue();
                        return r == 0 ? 0 : left.IntValue() / r;
                    }
                case Operator.MODULUS:
                    {
                        var r = right.IntValue();
                        return r == 0 ? 0 : left.IntValue() % r;
                    }
            }
            // Comparisons and logical operators give 1 for true and 0 for false when read as a
            // number.
            return Evaluate() ? 1 : 0;
        }

        /// <summary>
        /// Floating-point counterpart of intValue. It uses the operands' Value(), and Date - Date
        /// again yields seconds, here with the fractional part kept.
        /// </summary>
        double value()
        {
            switch (opr)
            {
                case Operator.ADD:
                    return left.Value() + right.Value();
                case Operator.SUB:
                    if (left.expType == ValueType.Date)
                        return (left.dValue() - right.dValue()).TotalSeconds;
                    return left.Value() - right.Value();
                case Operator.MULT:
                    return left.Value() * right.Value();
                case Operator.DIV:
                    {
                        var r = right.Value();
                        var l = left.Value();
                        // A zero divisor yields 0 instead of an infinity.
                        var res = r != 0d ? l / r : 0;
                        if (res != double.NaN)
                            return res;
                        return 0;
                    }
                case Operator.MODULUS:
                    {
                        var r = right.Value();
                        return r == 0d ? 0 : left.Value() % r;
                    }
            }
            return Evaluate() ? 1 : 0;
        }

        /// <summary>
        /// Only ADD produces text, as concatenation of both operands' sValue. Any other operator
        /// gives "1" when true and null when false.
        /// </summary>
        string svalue()
        {
            if (opr == Operator.ADD)
                return left.sValue() + right.sValue();
            return Evaluate() ? "1" : null;
        }

        /// <summary>
        /// Date arithmetic where the right operand counts as seconds. Any exception, such as an
        /// out-of-range AddSeconds, is caught and turned into DateTime.MinValue.
        /// </summary>
        DateTime dvalue()
        {
            try
            {
                switch (opr)
                {
                    case Operator.ADD:
                        // For example, 2000-01-01 00:00 + 90 gives 2000-01-01 00:01:30.
                        return left.dValue().AddSeconds(right.Value());
                    case Operator.SUB:
                        // Date - Date stored as a date offset from DateTime.MinValue. A negative
                        // difference makes AddSeconds throw, and the catch turns that into
                        // MinValue.
                        if (left.expType == ValueType.Date && right.expType == ValueType.Date)
                            return DateTime.MinValue.AddSeconds((left.dValue() - right.dValue()).TotalSeconds);
                        return left.dValue().AddSeconds(-right.Value());
                }
                // Non-arithmetic operators read as dates give the current UTC time for true and
                // MinValue for false.
                return Evaluate() ? DateTime.UtcNow : DateTime.MinValue;
            }
            catch { return DateTime.MinValue; }
        }

        /// <summary>
        /// Writes the left operand, the operator text from parser.oprStr and the right operand,
        /// adding parentheses so the printed text regroups the same way. The space argument is
        /// ignored, and the children are written with no indent.
        /// </summary>
        public StringBuilder ToString(StringBuilder s, int space)
        {
            bool paren = false;
            // A left operand is bracketed only when it is a compareExpression with a different
            // operator. So (a + b) + c prints as a + b + c, while (a + b) * c keeps its brackets.
            if (left.GetType() == typeof(compareExpression))
            {
                var opr = ((compareExpression)left).opr;
                paren = opr != this.opr;
            }
            if (paren)
                s.Append('(');
            left.ToString(s, 0);
            if (paren)
                s.Append(')');
            s.Append(' ').Append(parser.oprStr[(int)opr]).Append(' ');
            paren = false;
            if (right.GetType() == typeof(compareExpression))
            {
                var opr = ((compareExpression)right).opr;
                // The right side is also bracketed for the same operator when that operator is
                // SUB, DIV or MODULUS, because a - (b - c) is not a - b - c. With the same ADD, as
                // in a + (b + c), it prints as a + b + c.
                paren = opr != this.opr || opr == Operator.SUB || opr == Operator.DIV || opr == Operator.MODULUS;
            }
            if (paren)
                s.Append('(');
            right.ToString(s, 0);
            if (paren)
                s.Append(')');
            return s;
        }
    }

    public class ExpessionContext
    {
        public int CurIndex;
        public IList<UserMethod> MethodList;
    }
    public abstract class UserMethod
    {
        public abstract long FindToken(string Token);
        public abstract string Name { get; }
        public abstract long IntValue(long TokenValue);
        public abstract long Index(long IndexValue);
    }
    /// <summary>
    /// One script variable: a name, a type, one scalar slot per type, and optional sparse arrays.
    /// An array index is split into a chunk key (index &gt;&gt; 7) and a slot (index &amp; 127),
    /// and each chunk is a 128-element array created on first write, so large or scattered indexes
    /// use memory only for chunks that are touched.
    /// </summary>
    public class expressionLocals
    {
        public readonly string Name;

        public ValueType type;
        public long intValue;
        public double DblValue;
        public string strValue;
        public DateTime dateValue;
        public Dictionary<long, double[]> AValue;
        public Dictionary<long, long[]> IValue;
        public Dictionary<long, string[]> sAValue;
        public Dictionary<long, DateTime[]> dAValue;

        /// <summary>
        /// Seconds since 1900-01-01 00:00. Dates before that give negative numbers. For example,
        /// 1900-01-01 00:01 gives 60.
        /// </summary>
        internal static long Date2Long(DateTime d)
        {
            return (long)(d - new DateTime(1900, 1, 1)).TotalSeconds;
        }
        /// <summary>
        /// Inverse of Date2Long. Zero or a negative count gives DateTime.MinValue, so a numeric 0
        /// reads back as "no date".
        /// </summary>
        internal static DateTime Long2Date(long num)
        {
            if (num > 0)
                return new DateTime(1900, 1, 1).AddSeconds(num);
            return DateTime.MinValue;
        }
        internal static DateTime Long2Date(double num)
        {
            if (num > 0)
                return new DateTime(1900, 1, 1).AddSeconds(num);
            return DateTime.MinValue;
        }
        /// <summary>
        /// These getters read the slot for the declared type and convert it. They return the scalar
        /// slot only, never array contents.
        /// </summary>
        public long IntValue()
        {
            switch (type)
            {
                case ValueType.Double: return (long)DblValue;
                case ValueType.Int: return intValue;
                case ValueType.String: return NumberConvert.ToInt(strValue);
                case ValueType.Date: return Date2Long(dateValue);
                default: return 0;
            }
        }

        public double Value()
        {
            switch (type)
            {
                case ValueType.Double: return DblValue;
                case ValueType.Int: return intValue;
                case ValueType.String: return NumberConvert.ToDouble(strValue);
                case ValueType.Date: return Date2Long(dateValue);
                default: return 0;
            }
        }

        public string sValue()
        {
            switch (type)
            {
                case ValueType.Double: return Convert.ToString(DblValue);
                case ValueType.Int: return NumberConvert.ToString(intValue);
                case ValueType.String: return strValue;
                case ValueType.Date: return Convert.ToString(dateValue);
                default: return null;
            }
        }

        public DateTime dValue()
        {
            switch (type)
            {
                case ValueType.Double: return Long2Date(DblValue);
                case ValueType.Int: return Long2Date(intValue);
                case ValueType.String: return NumberConvert.ToDate(strValue);
                case ValueType.Date: return dateValue;
                default: return DateTime.MinValue;
            }
        }

        public expressionLocals(string Name, ValueType type)
        {
            this.Name = Name;
            this.type = type;
        }

        /// <summary>
        /// Creates the chunk dictionary for the declared type. The Set*Value methods need it to
        /// exist first. An unlisted type creates nothing.
        /// </summary>
        public void DeclareAsArray()
        {
            switch (type)
            {
                case ValueType.Int: IValue = new Dictionary<long, long[]>(); break;
                case ValueType.Double: AValue = new Dictionary<long, double[]>(); break;
                case ValueType.String: sAValue = new Dictionary<long, string[]>(); break;
                case ValueType.Date: dAValue = new Dictionary<long, DateTime[]>(); break;
            }
        }

        /// <summary>
        /// Resets the scalars and zeroes the contents of existing array chunks. The chunks stay
        /// allocated and keep their keys. Only the first non-null dictionary in the order Double,
        /// String, Int, Date is cleared.
        /// </summary>
        public void Clear()
        {
            DblValue = 0;
            intValue = 0;
            dateValue = DateTime.MinValue;
            strValue = null;
            if (AValue != null)
            {
                foreach (var value in AValue.Values)
                    Array.Clear(value, 0, value.Length);
            }
            else if (sAValue != null)
            {
                foreach (var value in sAValue.Values)
                    Array.Clear(value, 0, value.Length);
            }
            else if (IValue != null)
            {
                foreach (var value in IValue.Values)
                    Array.Clear(value, 0, value.Length);
            }
            else if (dAValue != null)
            {
                foreach (var value in dAValue.Values)
                    Array.Clear(value, 0, value.Length);
            }
        }

        /// <summary>
        /// True only when the Double or Int chunk dictionary exists. expressionFunction.ToString
        /// uses this to decide whether to print a parameter as an array.
        /// </summary>
        public bool IsArray { get { return AValue != null || IValue != null; } }
        /// <summary>
        /// For example, index 300 gives chunk 2 and slot 44. A negative index such as -1 gives
        /// chunk -1 and slot 127, because &gt;&gt; keeps the sign and &amp; 127 is never negative.
        /// A missing dictionary or chunk reads as null.
        /// </summary>
        public string GetsAValue(long index)
        {
            var u = index >> 7;
            var l = (int)(index & 127);
            string[] values;
            if (sAValue != null && sAValue.TryGetValue(u, out values))
                return values[l];
            return null;
        }
        /// <summary>
        /// Same chunk and slot split as GetsAValue. An unwritten chunk reads as DateTime.MinValue.
        /// </summary>
        public DateTime GetdAValue(long index)
        {
            var u = index >> 7;
            var l = (int)(index & 127);
            DateTime[] values;
            if (dAValue != null && dAValue.TryGetValue(u, out values))
                return values[l];
            return DateTime.MinValue;
        }

        /// <summary>
        /// Unwritten chunks read as 0.
        /// </summary>
        public double GetAValue(long index)
        {
            var u = index >> 7;
            var l = (int)(index & 127);
            double[] values;
            if (AValue != null && AValue.TryGetValue(u, out values))
                return values[l];
            return 0;
        }

        /// <summary>
        /// Unwritten chunks read as 0.
        /// </summary>
        public long GetIValue(long index)
        {
            var u = index >> 7;
            var l = (int)(index & 127);
            long[] values;
            if (IValue != null && IValue.TryGetValue(u, out values))
                return values[l];
            return 0;
        }

        /// <summary>
        /// Writes right's date into the slot when direction is 0 and returns it, with a null right
        /// writing MinValue. Any other direction returns MinValue and leaves the slot alone, though
        /// the chunk is still created.
        /// </summary>
        public DateTime SetdAValue(long index, int direction, expression right)
        {
            DateTime rightValue = DateTime.MinValue;
            if (right != null)
                rightValue = right.dValue();

            var u = index >> 7;
            var l = (int)(index & 127);

            DateTime[] values;
            // Needs DeclareAsArray to have created dAValue. Unlike the other setters, this one
            // always creates the chunk, even for a MinValue write.
            if (!dAValue.TryGetValue(u, out values))
            {
                values = new DateTime[128];
                dAValue.Add(u, values);
            }
            if (direction == 0)
                return values[l] = rightValue;
            
            return DateTime.MinValue;
        }

        /// <summary>
        /// Writes right's text into the slot when direction is 0. A null right stores null, and any
        /// other direction returns null without a write.
        /// </summary>
        public string SetsAValue(long index, int direction, expression right)
        {
            string rightValue = null;
            if (right != null)
                rightValue = right.sValue();

            var u = index >> 7;
            var l = (int)(index & 127);

            string[] values;
            if (!sAValue.TryGetValue(u, out values))
            {
                // Writing null into a chunk that does not exist is skipped, because an empty chunk
                // already reads as null. This keeps the storage sparse.
                if (rightValue == null && direction == 0)
                    return null;
                values = new string[128];
                sAValue.Add(u, values);
            }
            if (direction == 0)
                return values[l] = rightValue;
            return null;
        }

        /// <summary>
        /// Direction 0 assigns. Direction 1 adds right, or increments by one when right is null.
        /// Any other direction subtracts, or decrements by one when right is null. The method
        /// returns the resulting value, except in the increment and decrement cases.
        /// </summary>
        public double SetAValue(long index, int direction, expression right)
        {
            double rightValue = 0;
            if (right != null)
                rightValue = right.Value();

            var u = index >> 7;
            var l = (int)(index & 127);

            double[] values;
            if (!AValue.TryGetValue(u, out values))
            {
                // Assigning 0 to an unwritten chunk is skipped, since it already reads as 0. An
                // increment still creates the chunk.
                if (rightValue == 0 && direction == 0)
                    return 0;
                values = new double[128];
                AValue.Add(u, values);
            }
            if (direction == 0)
                return values[l] = rightValue;
            else if (direction == 1)
            {
                // A postfix increment, so the value before the change is returned. For example, a
                // slot holding 5 returns 5 and then holds 6.
                if (right == null)
                    return values[l]++;
                return values[l] += rightValue;
            }
            else
            {
                if (right == null)
                    return values[l]--;
                return values[l] -= rightValue;
            }
        }

        /// <summary>
        /// Long version of SetAValue with the same direction codes, sparse skip and postfix return
        /// for a null right.
        /// </summary>
        public long SetIValue(long index, int direction, expression right)
        {
            long rightValue = 0;
            if (right != null)
                rightValue = right.IntValue();

            var u = index >> 7;
            var l = (int)(index & 127);

            long[] values;
            if (!IValue.TryGetValue(u, out values))
            {
                if (rightValue == 0 && direction == 0)
                    return 0;
                values = new long[128];
                IValue.Add(u, values);
            }
            if (direction == 0)
                return values[l] = rightValue;
            else if (direction == 1)
            {
                if (right == null)
                    return values[l]++;
                return values[l] += rightValue;
            }
            else
            {
                if (right == null)
                    return values[l]--;
                return values[l] -= rightValue;
            }
        }
    }

    /// <summary>
    /// Text helpers used by the ToString methods to indent generated script source.
    /// </summary>
    public class expressionFormat
    {
        /// <summary>
        /// Writes space blanks before text, and none when space is 0 or negative. For example,
        /// space 4 with "}" writes "    }".
        /// </summary>
        public static StringBuilder Append(StringBuilder s, string text, int space)
        {
            while (--space >= 0)
                s.Append(' ');
            return s.Append(text);
        }

        public static StringBuilder AppendLine(StringBuilder s, string text, int space)
        {
            while (--space >= 0)
                s.Append(' ');
            return s.AppendLine(text);
        }

        /// <summary>
        /// Adds a newline unless the builder already ends with '\n', so blocks close on their own
        /// line. The builder must not be empty.
        /// </summary>
        public static void ConditionalAppendLine(StringBuilder s)
        {
            if (s[s.Length - 1] != '\n')
                s.AppendLine();
        }
    }

    /// <summary>
    /// A user-defined script function: its body, its local variables (parameters first) and its
    /// name. Running it goes through the inherited expressionStartBase getters, which reset the
    /// shared Jump.
    /// </summary>
    public class expressionFunction : expressionStartBase, expression
    {
        public readonly List<expressionLocals> locals;
        public readonly int numberOfParameters;
        public readonly string Name;
        public int callDepth;

        public expressionFunction(expression ex, Jump codeJump, List<expressionLocals> locals, int numberOfParameters, string Name, ValueType type)
            : base(ex, codeJump, type)
        {
            this.locals = locals;
            this.numberOfParameters = numberOfParameters;
            this.Name = Name;
        }

        static void SetType(StringBuilder s, ValueType type)
        {
            switch (type)
            {
                case ValueType.Int: s.Append("int "); break;
                case ValueType.Double: s.Append("double "); break;
                case ValueType.String: s.Append("string "); break;
                case ValueType.Date: s.Append("Date "); break;
            }
        }

        /// <summary>
        /// Prints the function header, then the body indented four more spaces inside braces.
        /// </summary>
        public StringBuilder ToString(StringBuilder s, int space)
        {
            expressionFormat.Append(s, "function ", space);
            SetType(s, type);
            s.Append(Name).Append('(');
            // The first numberOfParameters locals are the parameters. For example, "a" (Int) and
            // "b" (Double) print as "function int f(int a, double b)".
            for (int i = 0; i < numberOfParameters; i++)
            {
                var loc = locals[i];
                SetType(s, loc.type);
                s.Append(loc.Name);
                if (loc.IsArray)
                    s.Append("[]");
                s.Append(", ");
            }
            if (numberOfParameters > 0)
                s.Length = s.Length - 2;
            s.AppendLine(")");
            expressionFormat.AppendLine(s, "{", space);
            ex.ToString(s, space + 4);
            expressionFormat.ConditionalAppendLine(s);
            return expressionFormat.AppendLine(s, "}", space);
        }
    }

    /// <summary>
    /// Entry point around a body expression. Each getter clears the Jump's loop counter and break
    /// flag, runs the body, and if a break or return escaped, converts the Jump's stored state into
    /// the result.
    /// </summary>
    public class expressionStartBase
    {
        internal readonly expression ex;
        internal readonly Jump codeJump;
        protected readonly ValueType type;

        public expressionStartBase(expression ex, Jump codeJump, ValueType type)
        {
            this.ex = ex;
            this.codeJump = codeJump;
            this.type = type;
        }

        /// <summary>
        /// Runs the body for its side effects by calling the getter that matches the body's type
        /// and discarding the result. Unlike the getters, it does not look at the Jump afterwards.
        /// </summary>
        public void Run()
        {
            // The reset comes first so the loop guard's count starts at zero and a flag left over
            // from an earlier run does not stop this one.
            codeJump.loopCount = 0;
            codeJump.DoBreak = false;
            switch (ex.expType)
            {
                case ValueType.Double: ex.Value(); break;
                case ValueType.Int: ex.IntValue(); break;
                case ValueType.String: ex.sValue(); break;
                case ValueType.Date: ex.dValue(); break;
            }
        }

        public ValueType expType { get { return type; } }

        /// <summary>
        /// A pending return is read as truthy by the function's declared type: nonzero, non-empty,
        /// or not MinValue. Any other break gives true only for Continue. With no break, the body's
        /// own result is used.
        /// </summary>
        public bool Evaluate()
        {
            codeJump.loopCount = 0;
            codeJump.DoBreak = false;

            var res = ex.Evaluate();

            if (codeJump.DoBreak)
            {
                if (codeJump.breakType == JumpType.Return)
                {
                    switch (type)
                    {
                        case ValueType.Double: return codeJump.DblValue != 0d;
                        case ValueType.Int: return codeJump.intValue != 0;
                        case ValueType.String: return !String.IsNullOrEmpty(codeJump.strValue);
                        case ValueType.Date: return codeJump.dateValue != DateTime.MinValue;
                    }
                }
                else
                    return codeJump.breakType == JumpType.Continue;
            }

            return res;
        }

        /// <summary>
        /// A return gives the Jump's stored value. Other breaks give 1 for Continue and 0
        /// otherwise.
        /// </summary>
        public long IntValue()
        {
            codeJump.loopCount = 0;
            codeJump.DoBreak = false;

            var res = ex.IntValue();

            if (codeJump.DoBreak)
            {
                if (codeJump.breakType == JumpType.Return)
                    return codeJump.IntValue();
                return codeJump.breakType == JumpType.Continue ? 1 : 0;
            }

            return res;
        }

        /// <summary>
        /// Same break handling as IntValue, through the Jump's double value.
        /// </summary>
        public double Value()
        {
            codeJump.loopCount = 0;
            codeJump.DoBreak = false;

            var res = ex.Value();

            if (codeJump.DoBreak)
            {
                if (codeJump.breakType == JumpType.Return)
                    return codeJump.Value();
                return codeJump.breakType == JumpType.Continue ? 1 : 0;
            }

            return res;
        }

        /// <summary>
        /// A pending Continue gives "1" and another non-return break gives null.
        /// </summary>
        public string sValue()
        {
            codeJump.loopCount = 0;
            codeJump.DoBreak = false;

            var res = ex.sValue();

            if (codeJump.DoBreak)
            {
                if (codeJump.breakType == JumpType.Return)
                    return codeJump.sValue();
                return (codeJump.breakType == JumpType.Continue) ? "1" : null;
            }

            return res;
        }

        /// <summary>
        /// A pending Continue gives the current UTC time and another non-return break gives
        /// MinValue, the date forms of true and false.
        /// </summary>
        public DateTime dValue()
        {
            codeJump.loopCount = 0;
            codeJump.DoBreak = false;

            var res = ex.dValue();

            if (codeJump.DoBreak)
            {
                if (codeJump.breakType == JumpType.Return)
                    return codeJump.dValue();
                return (codeJump.breakType == JumpType.Continue) ? DateTime.UtcNow : DateTime.MinValue;
            }

            return res;
        }
    }

    /// <summary>
    /// Top-level compiled script: the main body plus its external references and functions. Host
    /// objects are bound through SetExtern before running.
    /// </summary>
    public class expressionStart : expressionStartBase, expression
    {
        readonly List<parser.ThisRef> thisRefs;
        readonly List<expressionFunction> functions;
        readonly int localFunctionOffset;

        public expressionStart(List<parser.ThisRef> thisRefs, expression ex, Jump codeJump, List<expressionFunction> functions, int localFunctionOffset, ValueType type)
            : base(ex, codeJump, type)
        {
            this.thisRefs = thisRefs;
            this.localFunctionOffset = localFunctionOffset;
            if (functions != null)
                this.functions = functions;
        }

        /// <summary>
        /// Binds obj to the first external reference with this exact, case-sensitive name. Unknown
        /// names are ignored.
        /// </summary>
        public void SetExtern(string Name, object obj)
        {
            foreach (var value in thisRefs)
            {
                if (value.Name == Name)
                {
                    value.obj = obj;
                    return;
                }
            }
        }

        /// <summary>
        /// Prints the script's own function definitions, each followed by a blank line, and then
        /// the main body.
        /// </summary>
        public StringBuilder ToString(StringBuilder s, int space)
        {
            if (functions != null)
            {
                var fnCount = functions.Count;
                // Functions before localFunctionOffset are not printed here.
                for (var x = localFunctionOffset; x < fnCount; x++)
                {
                    functions[x].ToString(s, 0);
                    s.AppendLine();
                }
            }
            return ex.ToString(s, 0);
        }

        /// <summary>
        /// Renders the whole script as text, starting with a 100-character buffer.
        /// </summary>
        public override string ToString()
        {
            return ToString(new StringBuilder(100), 0).ToString();
        }
    }

    /// <summary>
    /// A statement sequence held as a singly linked list. Each getter runs the statements in order
    /// and returns the last one's value, stopping early when a statement leaves its Jump flagged.
    /// </summary>
    public class expressionList : expression
    {
        /// <summary>
        /// The following statement, or null at the end of the list.
        /// </summary>
        public expressionList next;
        public readonly expression ex;
        public readonly Jump codeJump;
        readonly ValueType type;

        public expressionList(expression ex, Jump codeJump, ValueType type)
        {
            this.ex = ex;
            this.codeJump = codeJump;
            this.type = type;
        }

        public ValueType expType { get { return type; } }

        /// <summary>
        /// True when the list's final value is non-empty, nonzero or not MinValue for its declared
        /// type. An unlisted type gives false.
        /// </summary>
        public bool Evaluate()
        {
            object lastValue = null;
            switch (type)
            {
                case ValueType.String:
                    var s = sValue();
                    if (!String.IsNullOrEmpty(s))
                        lastValue = s;
                    break;
                case ValueType.Int:
                    var l = IntValue();
                    if (l != 0)
                        lastValue = l;
                    break;
                case ValueType.Double:
                    var d = Value();
                    if (d != 0)
                        lastValue = d;
                    break;
                case ValueType.Date:
                    var dt = dValue();
                    if (dt != DateTime.MinValue)
                        lastValue = dt;
                    break;
            }
            return lastValue != null;
        }

        /// <summary>
        /// Each statement is read as a date, even if its own type differs. Only the last value is
        /// kept.
        /// </summary>
        public DateTime dValue()
        {
            DateTime lastValue = DateTime.MinValue;
            var exp = this;
            do
            {
                lastValue = exp.ex.dValue();
                var callJump = exp.codeJump;
                // A flagged Jump stops the sequence right away. The flag is not cleared here, so
                // the enclosing loop or entry point sees it too.
                if (callJump.DoBreak)
                {
                    if (callJump.breakType == JumpType.Return)
                        return callJump.dValue();
                    // For a break that is not a return, Continue gives the current UTC time and
                    // any other type gives MinValue.
                    return callJump.breakType == JumpType.Continue ? DateTime.UtcNow : DateTime.MinValue;
                }
                exp = exp.next;
            }
            while (exp != null);
            return lastValue;
        }

        /// <summary>
        /// Same flow as dValue. A Continue gives "1" and another break gives null.
        /// </summary>
        public string sValue()
        {
            string lastValue = null;
            var exp = this;
            do
            {
                lastValue = exp.ex.sValue();
                var callJump = exp.codeJump;
                if (callJump.DoBreak)
                {
                    if (callJump.breakType == JumpType.Return)
                        return callJump.sValue();
                    return callJump.breakType == JumpType.Continue ? "1" : null;
                }
                exp = exp.next;
            }
            while (exp != null);
            return lastValue;
        }

        /// <summary>
        /// Same flow as dValue, with 1 for Continue and 0 for any other non-return break.
        /// </summary>
        public double Value()
        {
            double lastValue = 0d;
            var exp = this;
            do
            {
                lastValue = exp.ex.Value();
                var callJump = exp.codeJump;
                if (callJump.DoBreak)
                {
                    if (callJump.breakType == JumpType.Return)
                        return callJump.Value();
                    return callJump.breakType == JumpType.Continue ? 1 : 0;
                }
                exp = exp.next;
            }
            while (exp != null);
            return lastValue;
        }

        /// <summary>
        /// Same flow as dValue, with long results.
        /// </summary>
        public long IntValue()
        {
            long lastValue = 0;
            var exp = this;
            do
            {
                lastValue = exp.ex.IntValue();
                var callJump = exp.codeJump;
                if (callJump.DoBreak)
                {
                    if (callJump.breakType == JumpType.Return)
                        return callJump.IntValue();
                    return callJump.breakType == JumpType.Continue ? 1 : 0;
                }
                exp = exp.next;
            }
            while (exp != null);
            return lastValue;
        }

        /// <summary>
        /// Writes each statement at the same indent. A ";" and newline go between statements, and
        /// none go after the last one.
        /// </summary>
        public StringBuilder ToString(StringBuilder s, int space)
        {
            ex.ToString(s, space);
            if (next == null)
                return s;
            // No semicolon after an if/else, because its text already ends with a closing brace
            // and a newline.
            if (ex.GetType() != typeof(IfElseExpression))
                s.AppendLine(";");
            return next.ToString(s, space);
        }
    }

    /// <summary>
    /// If/else node. The condition is read with Evaluate, and only the chosen branch runs. A
    /// missing branch yields the type's empty value: false, 0, null or MinValue.
    /// </summary>
    public class IfElseExpression : expression
    {
        readonly expression compare;
        readonly expression trueExpr;
        readonly expression falseExpr;
        readonly ValueType type;

        public IfElseExpression(expression compare, expression trueExpr, expression falseExpr)
        {
            this.compare = compare;
            this.trueExpr = trueExpr;
            this.falseExpr = falseExpr;
            // The result type comes from the true branch, then from the false branch, and is
            // String when both are null.
            if (trueExpr != null)
                type = trueExpr.expType;
            else if (falseExpr != null)
                type = falseExpr.expType;
            else
                type = ValueType.String;
        }

        public ValueType expType { get { return type; } }

        /// <summary>
        /// Each getter evaluates the condition once and then asks the chosen branch for the same
        /// kind of value.
        /// </summary>
        public bool Evaluate()
        {
            if (compare.Evaluate())
                return trueExpr != null && trueExpr.Evaluate();
            return falseExpr != null && falseExpr.Evaluate();
        }

        public long IntValue()
        {
            if (compare.Evaluate())
                return trueExpr != null ? trueExpr.IntValue() : 0;
            if (falseExpr != null)
                return falseExpr.IntValue();
            return 0;
        }

        public double Value()
        {
            if (compare.Evaluate())
                return trueExpr != null ? trueExpr.Value() : 0;
            if (falseExpr != null)
                return falseExpr.Value();
            return 0;
        }

        public string sValue()
        {
            if (compare.Evaluate())
                return trueExpr != null ? trueExpr.sValue() : null;
            if (falseExpr != null)
                return falseExpr.sValue();
            return null;
        }

        public DateTime dValue()
        {
            if (compare.Evaluate())
                return trueExpr != null ? trueExpr.dValue() : DateTime.MinValue;
            if (falseExpr != null)
                return falseExpr.dValue();
            return DateTime.MinValue;
        }

        /// <summary>
        /// Prints "if (condition)" and the true block, then an else block only when falseExpr
        /// exists. The bodies are indented four more spaces.
        /// </summary>
        public StringBuilder ToString(StringBuilder s, int space)
        {
            expressionFormat.Append(s, "if (", space);
            compare.ToString(s, 0).AppendLine(")");
            expressionFormat.AppendLine(s, "{", space);
            if (trueExpr != null)
                trueExpr.ToString(s, space + 4);
            expressionFormat.ConditionalAppendLine(s);
            expressionFormat.AppendLine(s, "}", space);
            if (falseExpr != null)
            {
                expressionFormat.AppendLine(s, "else", space);
                expressionFormat.AppendLine(s, "{", space);
                falseExpr.ToString(s, space + 4);
                expressionFormat.ConditionalAppendLine(s);
                expressionFormat.AppendLine(s, "}", space);
            }

            return s;
        }
    }

    /// <summary>
    /// Shared loop driver with optional init and step expressions, a condition and a body. It
    /// always reports type Double, signals a normal finish as 1 (or "1" or UtcNow), and turns a
    /// caught break into 0 while passing a return outward.
    /// </summary>
    public class loopExpression
    {
        protected readonly expression init;
        protected readonly expression compare;
        protected readonly expression step;
        protected readonly expression body;
        protected readonly Jump codeJump;

        public loopExpression(expression init, expression compare, expression step, expression body, Jump codeJump)
        {
            this.init = init;
            this.compare = compare;
            this.step = step;
            this.body = body;
            this.codeJump = codeJump;
        }

        /// <summary>
        /// Fixed at Double whatever the body's type, so a loop used as a statement is run through
        /// Value().
        /// </summary>
        public ValueType expType { get { return ValueType.Double; } }

        /// <summary>
        /// True after a normal finish, or when a return passed through carries a nonzero value.
        /// </summary>
        public bool Evaluate()
        {
            return Value() != 0d;
        }

        /// <summary>
        /// loop() false means the loop was left early. A Return keeps DoBreak set and returns the
        /// stored value, so enclosing lists and the entry point also stop.
        /// </summary>
        public long IntValue()
        {
            if (loop())
                return 1;
            if (codeJump.breakType == JumpType.Return)
                return codeJump.IntValue();
            // A break other than Return ends only this loop, so the flag is cleared here.
            codeJump.DoBreak = false;
            return 0;
        }

        /// <summary>
        /// Same as IntValue, through the Jump's double value.
        /// </summary>
        public double Value()
        {
            if (loop())
                return 1;
            if (codeJump.breakType == JumpType.Return)
                return codeJump.Value();
            codeJump.DoBreak = false;
            return 0;
        }

        /// <summary>
        /// Same as IntValue, giving "1" on a normal finish and null after a break.
        /// </summary>
        public string sValue()
        {
            if (loop())
                return "1";
            if (codeJump.breakType == JumpType.Return)
                return codeJump.sValue();
            codeJump.DoBreak = false;
            return null;
        }

        /// <summary>
        /// Same as IntValue, giving UtcNow on a normal finish and MinValue after a break.
        /// </summary>
        public DateTime dValue()
        {
            if (loop())
                return DateTime.UtcNow;
            if (codeJump.breakType == JumpType.Return)
                return codeJump.dValue();
            codeJump.DoBreak = false;
            return DateTime.MinValue;
        }

        /// <summary>
        /// Returns true when the condition turns false, and false when a break, a return or the
        /// iteration guard ends the loop.
        /// </summary>
        bool loop()
        {
            // init and step may be null, as for while loops, and are run through Value() for their
            // side effects. compare must not be null.
            for (init?.Value(); compare.Evaluate(); step?.Value())
            {
                // loopCount is shared by every loop using this Jump and is reset only by
                // expressionStartBase. The pass that takes the total above 1,000,000, counted
                // across nested and later loops in the same call, forces a return with every value
                // zeroed.
                if (++codeJump.loopCount > 1000000)
                {
                    codeJump.breakType = JumpType.Return;
                    codeJump.intValue = 0;
                    codeJump.DblValue = 0d;
                    codeJump.strValue = null;
                    codeJump.dateValue = DateTime.MinValue;
                    codeJump.DoBreak = true;
                    return false;
                }
                body.Value();

                // Continue clears the flag and goes on to step and the condition. Any other break
                // leaves the flag set and ends the loop.
                if (codeJump.DoBreak)
                {
                    if (codeJump.breakType != JumpType.Continue)
                        return false;
                    codeJump.DoBreak = false;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the closing ")" of the loop header, then the body in braces four spaces deeper.
        /// </summary>
        protected StringBuilder ToStringBody(StringBuilder s, int space)
        {
            s.AppendLine(")");
            expressionFormat.AppendLine(s, "{", space);
            body.ToString(s, space + 4);
            expressionFormat.ConditionalAppendLine(s);
            // The closing brace has no newline after it, so the enclosing list or
            // ConditionalAppendLine ends the line.
            return expressionFormat.Append(s, "}", space);
        }
    }

    /// <summary>
    /// A while loop: a loopExpression with no init or step, so the condition is checked before
    /// every pass.
    /// </summary>
    public class WhileExpression : loopExpression, expression
    {
        public WhileExpression(expression compare, expression body, Jump codeJump) : base(null, compare, null, body, codeJump)
        {
        }

        /// <summary>
        /// Writes "while (", the condition with no indent, and the shared body layout.
        /// </summary>
        public StringBuilder ToString(StringBuilder s, int space)
        {
            expressionFormat.Append(s, "while (", space);
            compare.ToString(s, 0);
            return ToStringBody(s, space);
        }
    }
}
