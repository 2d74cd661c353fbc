/*
 * Evaluates script expressions. FunctionCall runs a user function: it evaluates the arguments,
 * writes them into the locals the function shares across all its calls, and resets the other
 * locals. It then evaluates the body in the requested type and, for nested calls, restores the
 * locals saved on entry. printFormat passes its evaluated arguments to String.Format. Jump holds a
 * typed value with loop-control fields and converts it to each value type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Torlatec.Common.Utility;

namespace Torlatec.Script
{
    public class FunctionCall : expression
    {
        readonly expression[] parameters;
        readonly expressionFunction func;

        public string Name { get { return func.Name; } }
        public int numberOfParameters { get { return func.numberOfParameters; } }

        public FunctionCall(expressionFunction func, expression[] parameters)
        {
            this.func = func;
            this.parameters = parameters;
        }

        public ValueType expType { get { return func.expType; } }

        /// <summary>
        /// Truth is decided by the result's runtime type: a nonzero number, a date other than
        /// MinValue, or a non-empty string. A null result is false.
        /// </summary>
        public bool Evaluate()
        {
            object exp = Call(func.expType);
            if (exp == null)
                return false;
            else if (exp is long)
                return (long)exp != 0;
            else if (exp is double)
                return (double)exp != 0;
            else if (exp is DateTime)
                return (DateTime)exp != DateTime.MinValue;
            else
                return exp.ToString() != String.Empty;
        }

        public long IntValue()
        {
            // A null result, as returned past the depth limit, becomes 0.
            object exp = Call(ValueType.Int);
            if (exp == null)
                return 0;
            return (long)exp;
        }

        public double Value()
        {
            object exp = Call(ValueType.Double);
            if (exp == null)
                return 0;
            return (double)exp;
        }

        public string sValue()
        {
            return Convert.ToString(Call(ValueType.String));
        }

        public DateTime dValue()
        {
            object exp = Call(ValueType.Date);
            if (exp == null)
                return DateTime.MinValue;
            return (DateTime)exp;
        }

        /// <summary>
        /// Locals belong to the function, so a recursive call would overwrite its caller's values.
        /// Above depth 1, every local is copied into arrays first and written back after the body
        /// returns. For example, when f calls f, the outer call saves nothing, while the inner one
        /// saves the outer values and then restores them.
        /// </summary>
        private object Call(ValueType expType)
        {
            var locals = func.locals;
            var n = func.numberOfParameters;
            double[] dblValue = null;
            long[] intValue = null;
            string[] strValue = null;
            DateTime[] dateValue = null;

            func.callDepth++;
            if (func.callDepth > 1)
            {
                // Past 100 nested calls, returns null without evaluating the body.
                if (func.callDepth > 100)
                    return null;
                int x = locals.Count;
                if (x > 0)
                {
                    dblValue = new double[x];
                    intValue = new long[x];
                    strValue = new string[x];
                    dateValue = new DateTime[x];
                    while (--x >= 0)
                    {
                        dblValue[x] = locals[x].DblValue;
                        intValue[x] = locals[x].intValue;
                        strValue[x] = locals[x].strValue;
                        dateValue[x] = locals[x].dateValue;
                    }
                }
            }
            // Assumes the first n locals are the parameters, in declaration order, and that
            // parameters holds at least n expressions. All arguments are evaluated before any
            // slot is set, so an argument that reads a parameter sees the caller's value.
            var args = new object[n];
            for (int i = 0; i < n; i++)
            {
                switch (locals[i].type)
                {
                    case ValueType.Int:
                        args[i] = parameters[i].IntValue();
                        break;
                    case ValueType.Double:
                        args[i] = parameters[i].Value();
                        break;
                    case ValueType.String:
                        args[i] = parameters[i].sValue();
                        break;
                    case ValueType.Date:
                        args[i] = parameters[i].dValue();
                        break;
                }
            }
            // Each parameter slot takes only the field matching its declared type; its other
            // fields keep whatever they held.
            for (int i = 0; i < n; i++)
            {
                expressionLocals t = locals[i];
                switch (t.type)
                {
                    case ValueType.Int:
                        t.intValue = (long)args[i];
                        break;
                    case ValueType.Double:
                        t.DblValue = (double)args[i];
                        break;
                    case ValueType.String:
                        t.strValue = (string)args[i];
                        break;
                    case ValueType.Date:
                        t.dateValue = (DateTime)args[i];
                        break;
                }
            }
            {
                // Locals after the parameters are reset to 0, null or MinValue, so the body never
                // sees values left from an earlier call.
                int i = func.locals.Count;
                while (--i >= n)
                {
                    var t = locals[i];
                    t.DblValue = 0; t.intValue = 0; t.strValue = null; t.dateValue = DateTime.MinValue;
                }
            }

            object obj = null;
            // Only the requested type is evaluated; any other expType leaves obj null.
            switch (expType)
            {
                case ValueType.Int:
                    obj = func.IntValue();
                    break;
                case ValueType.Double:
                    obj = func.Value();
                    break;
                case ValueType.String:
                    obj = func.sValue();
                    break;
                case ValueType.Date:
                    obj = func.dValue();
                    break;
            }
            func.callDepth--;
            // Values are restored only when this call saved them, that is, a nested call of a
            // function with at least one local.
            if (dblValue != null)
            {
                int i = dblValue.Length;
                while (--i >= 0)
                {
                    locals[i].DblValue = dblValue[i];
                    locals[i].intValue = intValue[i];
                    locals[i].strValue = strValue[i];
                    locals[i].dateValue = dateValue[i];
                }
            }
            return obj;
        }

        /// <summary>
        /// Rebuilds the call as Name(arg, arg), looping over numberOfParameters rather than the
        /// length of parameters.
        /// </summary>
        public StringBuilder ToString(StringBuilder s, int space)
        {
            expressionFormat.Append(s, Name, space).Append('(');
            for (var i = 0; i < numberOfParameters; i++)
            {
                if (i > 0)
                    s.Append(", ");
                var ex = parameters[i];
                ex.ToString(s, 0);
            }
            return s.Append(')');
        }
    }

    /// <summary>
    /// The of Class printFormat
    /// </summary>
    public class printFormat : expression
    {
        private readonly List<expression> ex;
        private readonly string format;
        /// <summary>
        /// Set when String.Format throws. That call returns the error text; every later run returns
        /// null at once.
        /// </summary>
        private bool errorInformat;
        /// <summary>
        /// In ToString, 0 renders as Print, 1 as Write and any other value as Format.
        /// </summary>
        private byte typeOfFmt;

        /// <summary>
        /// Prints the format.
        /// </summary>
        /// <param name="format">The format.</param>
        public printFormat(string format, List<expression> ex, byte typeOfFmt)
        {
            this.ex = ex;
            this.format = format;
            this.typeOfFmt = typeOfFmt;
        }

        public ValueType expType { get { return ValueType.String; } }

        public string sValue()
        {
            return run();
        }

        /// <summary>
        /// Evaluates the arguments and discards the text; the numeric, boolean and date views
        /// always give 0, false or MinValue.
        /// </summary>
        public long IntValue()
        {
            run();
            return 0;
        }

        /// <summary>
        /// Evaluates this instance.
        /// </summary>
        /// <returns>true or false on the expression</returns>
        public bool Evaluate()
        {
            run();
            return false;
        }

        /// <summary>
        /// Values this instance.
        /// </summary>
        /// <returns>result of evaluation</returns>
        public double Value()
        {
            run();
            return 0;
        }

        /// <summary>
        /// Values the d.
        /// </summary>
        /// <returns></returns>
        public DateTime dValue()
        {
            run();
            return DateTime.MinValue;
        }

        /// <summary>
        /// Runs this instance.
        /// </summary>
        /// <returns></returns>
        private string run()
        {
            if (errorInformat)
                return null;
            var printStr = format;
            // With no argument list, or an empty one, the format text is returned without going
            // through String.Format, so "{0}" stays literal.
            if (ex != null)
            {
                var c = ex.Count;
                if (c != 0)
                {
                    var ve = new object[c];
                    for (var i = 0; i < c; i++)
                    {
                        var expr = ex[i];
                        // Arguments with any other expType stay null, and String.Format renders
                        // null as empty.
                        switch (expr.expType)
                        {
                            case ValueType.Int:
                                ve[i] = expr.IntValue();
                                break;
                            case ValueType.Double:
                                ve[i] = expr.Value();
                                break;
                            case ValueType.String:
                                ve[i] = expr.sValue();
                                break;
                            case ValueType.Date:
                                ve[i] = expr.dValue();
                                break;
                        }
                    }
                    try
                    {
                        // "{0}-{1}" with 3 and 4 gives "3-4"; "{2}" with two arguments throws,
                        // which the catch turns into the error state.
                        printStr = String.Format(format, ve);
                    }
                    catch
                    {
                        errorInformat = true;
                        printStr = "Illegal format string";
                    }
                }
            }
            return printStr;
        }

        public StringBuilder ToString(StringBuilder s, int space)
        {
            if (typeOfFmt == 0)
                expressionFormat.Append(s, "Print(\"", space);
            else if (typeOfFmt == 1)
                expressionFormat.Append(s, "Write(\"", space);
            else
                expressionFormat.Append(s, "Format(\"", space);

            s.Append(format).Append("\"");
            if (ex != null)
            {
                int x = ex.Count;
                if (x != 0)
                {
                    for (int i = 0; i < x; i++)
                    {
                        s.Append(", ");
                        ex[i].ToString(s, 0);

                    }
                }
            }
            return s.Append(')');
        }
    }

    /// <summary>
    /// Holds one value whose active field is chosen by type, plus the break flag, break type and
    /// loop count.
    /// </summary>
    public class Jump
    {
        public long intValue;
        public double DblValue;
        public string strValue;
        public DateTime dateValue;
        public ValueType type;
        public bool DoBreak, IsInt;
        public JumpType breakType;
        public int loopCount;

        /// <summary>
        /// Doubles are truncated toward zero, so 2.9 gives 2 and -2.9 gives -2; an unknown type
        /// gives 0.
        /// </summary>
        public long IntValue()
        {
            switch (type)
            {
                case ValueType.Double: return (long)DblValue;
                case ValueType.Int: return intValue;
                case ValueType.String: return NumberConvert.ToInt(strValue);
                case ValueType.Date: return expressionLocals.Date2Long(dateValue);
            }
            return 0;
        }

        public double Value()
        {
            switch (type)
            {
                case ValueType.Double: return DblValue;
                case ValueType.Int: return intValue;
                case ValueType.String: return NumberConvert.ToDouble(strValue);
                case ValueType.Date: return expressionLocals.Date2Long(dateValue);
            }
            return 0;
        }

        public string sValue()
        {
            switch (type)
            {
                case ValueType.Double: return Convert.ToString(DblValue);
                case ValueType.Int: return NumberConvert.ToString(intValue);
                case ValueType.String: return strValue;
                case ValueType.Date: return Convert.ToString(dateValue);
            }
            return null;
        }

        public DateTime dValue()
        {
            switch (type)
            {
                case ValueType.Double: return expressionLocals.Long2Date(DblValue);
                case ValueType.Int: return expressionLocals.Long2Date(intValue);
                // Convert.ToDateTime throws on unparseable text but returns DateTime.MinValue for
                // a null string.
                case ValueType.String: return Convert.ToDateTime(strValue);
                case ValueType.Date: return dateValue;
            }
            return DateTime.MinValue;
        }
    }
}
