/*
 * Binds script expressions to public properties of .NET objects through reflection.
 * expressionProperty reads a dotted chain that starts at the object held by a parser.ThisRef.
 * Compile must run first: it resolves each token to a PropertyInfo and chooses the script value
 * kind from the last property's type. Every later read or write walks the stored PropertyInfo
 * chain on whatever object thisRef holds at that moment. assignmentProperty uses such a property
 * as an assignment target. Its base gets an expressionLocals used for typing and printing, while
 * the actual writes go through expressionProperty.SetValue, which converts the value to the
 * property type.
 */
using System;
using System.Text;
using System.Reflection;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.Script
{
    /// <summary>
    /// Assignment of a property on a dataobject object
    /// </summary>
    public class assignmentProperty : baseAssignment, expression
    {
        /// <summary>
        /// The property target. Reads of the current value and all writes go through it, not
        /// through the base variable.
        /// </summary>
        expressionProperty local;

        /// <summary>
        /// The base expressionLocals is named from ClassName and tokens[1] only, so a printed
        /// assignment shows just the first property. It takes local.type as it stands when this
        /// constructor runs.
        /// </summary>
        public assignmentProperty(expressionProperty local, expression ex, Operator opr, bool PreOperator) : base(new expressionLocals(local.ClassName + "." + local.tokens[1], local.type), ex, opr, PreOperator)
        {
            this.local = local;
        }

        /// <summary>
        /// Reads the right side in the property's own kind and maps that kind's empty value (0, the
        /// empty string, DateTime.MinValue) to null. A missing right side also gives null. A null
        /// value reaches SetGetValue, where the type conversion step is skipped.
        /// </summary>
        object getValue()
        {
            if (right != null)
            {
                var type = local.type;
                switch (type) {
                case ValueType.String:     string value  = right.sValue(); if (!String.IsNullOrEmpty(value)) return value;  break;
                case ValueType.Int:        long lvalue = right.IntValue(); if (lvalue != 0) return lvalue; break; 
                case ValueType.Double:     double dvalue = right.Value(); if (dvalue != 0d) return dvalue; break;
                case ValueType.Date:       DateTime datevalue = right.dValue(); if (datevalue != DateTime.MinValue) return datevalue; break;
                }
            }
            return null;
        }

        /// <summary>
        /// Plain assignment writes the value and reports whether SetValue returned non-null, so
        /// assigning 0 evaluates false. Compound forms only report whether the right side was
        /// non-empty and write nothing.
        /// </summary>
        public bool Evaluate()
        {
            var value = getValue();
            if (direction == 0)
                return ((local.SetValue(value) != null));
            return (value != null);
        }

        public long IntValue()
        {
            long value;
            // getValue has already applied the property's kind, so the boxed value is normally
            // long, double, DateTime or string. The last branch parses any other type from its
            // text.
            var lvalue = getValue();
            if (lvalue == null)
                value = 0;
            else if (lvalue.GetType() == typeof(long))
                value = (long)lvalue;
            else if (lvalue.GetType() == typeof(double))
                value = NumberConvert.ToLong((double)lvalue);
            else if (lvalue.GetType() == typeof(DateTime))
                 value = expressionLocals.Date2Long((DateTime)lvalue);
            else
                value = NumberConvert.ToInt(lvalue.ToString());
            // Plain assignment stores the boxed right-side value, not the converted number, and
            // SetGetValue then converts it to the property type.
            if (direction == 0) {
                local.SetValue(lvalue);
                return value;
            }

            // For += and -=, the current property value is read first. With the property at 5 and
            // a right side of 3, += stores 8 and returns 8. Without a right side the operator is
            // ++ or --: postfix forms store 6 (or 4) and return 5, and prefix forms return the new
            // value.
            var original = local.IntValue();
            if (direction == 1)
            {
                if (this.right != null)
                { local.SetValue(original + value); return original + value; }
                else if (!PreOperator)
                { local.SetValue(original + 1); return original; }
                else
                { local.SetValue(original + 1); return original + 1; }
            }
            else
            {
                if (this.right != null)
                { local.SetValue(original - value); return original - value; }
                else if (!PreOperator)
                { local.SetValue(original - 1); return original; }
                else
                { local.SetValue(original - 1); return original - 1; }
            }
        }

        public double Value()
        {
            double value;
            var lvalue = getValue();
            if (lvalue == null)
                value = 0d;
            else if (lvalue.GetType() == typeof(double))
                value = (double)lvalue;
            else if (lvalue.GetType() == typeof(long))
                value = (long)lvalue;
            else if (lvalue.GetType() == typeof(DateTime))
                                 value = expressionLocals.Date2Long((DateTime)lvalue);
            else
                value = NumberConvert.ToDoubleNoThousandSeperator(lvalue.ToString());

            if (direction == 0) {
                local.SetValue(lvalue);
                return value;
            }

            // Same arithmetic as IntValue but on doubles read through local.Value. The double
            // result is written back and turned into the property type by Convert.ChangeType in
            // SetGetValue.
            var original = local.Value();
            if (direction == 1)
            {
                if (this.right != null)
                { local.SetValue(original + value); return original + value; }
                else if (!PreOperator)
                { local.SetValue(original + 1); return original; }
                else
                { local.SetValue(original + 1); return original + 1; }
            }
            else
            {
                if (this.right != null)
                { local.SetValue(original - value); return original - value; }
                else if (!PreOperator)
                { local.SetValue(original - 1); return original; }
                else
                { local.SetValue(original - 1); return original - 1; }
            }
        }

        /// <summary>
        /// Unlike the numeric accessors, this path keeps empty values: a missing right side clears
        /// the property to null, and each of the four kinds is stored as read, 0 included. The
        /// direction is not consulted here, so += assigns.
        /// </summary>
        public string sValue()
        {
            if (right == null)
                local.SetValue(null);
            else
            {
                var type = local.type;
                switch (type)
                {
                    case ValueType.String:
                        var value = right.sValue();
                        local.SetValue(value);
                        return value;
                    case ValueType.Double:
                        var dvalue = right.Value();
                        local.SetValue(dvalue);
                        return Convert.ToString(dvalue);
                    case ValueType.Int:
                        var lvalue = right.IntValue();
                        local.SetValue(lvalue);
                        return NumberConvert.ToString(lvalue);
                    case ValueType.Date:
                        var datevalue = right.dValue();
                        local.SetValue(datevalue);
                        return Convert.ToString(datevalue);
                }
            }
            return null;
        }

        /// <summary>
        /// Works like sValue, but a missing right side writes DateTime.MinValue. The date returned
        /// is derived from the stored value with NumberConvert.ToDate or Long2Date.
        /// </summary>
        public DateTime dValue()
        {
            if (right == null)
                local.SetValue(DateTime.MinValue);
            else
            {
                var type = local.type;
                switch (type)
                {
                    case ValueType.String:
                        var value = right.sValue();
                        local.SetValue(value);
                        return NumberConvert.ToDate(value);
                    case ValueType.Double:
                        var dvalue = right.Value();
                        local.SetValue(dvalue);
                        return expressionLocals.Long2Date(dvalue);
                    case ValueType.Int:
                        var lvalue = right.IntValue();
                        local.SetValue(lvalue);
                        return expressionLocals.Long2Date(lvalue);
                    case ValueType.Date:
                        var datevalue = right.dValue();
                        local.SetValue(datevalue);
                        return datevalue;
                }
            }
            return DateTime.MinValue;
        }

        public StringBuilder ToString(StringBuilder s, int space)
        {
            return base.toString(s, space, null);
        }
    }

    /// <summary>
    /// read a property value from a dataobject object.
    /// </summary> 
    public class expressionProperty : expressionString, expression
    {
        /// <summary>
        /// Source of the root object. thisRef.obj is read again on every access.
        /// </summary>
        internal readonly parser.ThisRef thisRef;
        /// <summary>
        /// tokens[0] is not resolved; tokens[1..] are the property names, walked in order.
        /// </summary>
        internal readonly string[] tokens;

        internal ValueType type;
        /// <summary>
        /// Indexed by token position. Slot 0 stays null because resolving and walking both start at
        /// 1.
        /// </summary>
        readonly PropertyInfo[] propInfo;
        /// <summary>
        /// Passed to every GetValue and SetValue call but not assigned in this class, so it stays
        /// null, which reflection treats as a non-indexed property access.
        /// </summary>
        object[] index;

        public expressionProperty(parser.ThisRef thisRef, string[] tokens) : base(thisRef.Name, tokens[1], null)
        {
            this.thisRef = thisRef;
            this.tokens = tokens;
            this.propInfo = new PropertyInfo[tokens.Length];
        }

        public ValueType expType
        {
            get { return type; }
        }

        /// <summary>
        /// Truth goes through Value, so a text property whose parse gives 0 or NaN reads false.
        /// </summary>
        public bool Evaluate()
        {
            return Value() == 0 ? false : true;
        }

        public long IntValue()
        {
            var val = SetGetValue(null, DoSet: false);
            if (val != null)
            {
                // Only a boxed long or double is unboxed directly. An int, short or decimal
                // property fails both tests and is parsed from its text.
                if (val is long)
                    return (long)val;
                else if (val is double)
                    return (long)(double)val;
                else if (val is bool)
                    return ((bool)val) ? 1 : 0;
                else
                    return NumberConvert.ToInt(val.ToString());
            }
            return 0;
        }

        public double Value()
        {
            var val = SetGetValue(null, DoSet: false);
            if (val != null)
            {
                // A float or decimal property is not a boxed double, so it takes the text path. A
                // NaN from that parse falls through to 0.
                if (val is double)
                    return (double)val;
                else if (val is bool)
                    return ((bool)val) ? 1d : 0d;
                else {
                    var value = NumberConvert.ToDouble(val.ToString());
                    if (!Double.IsNaN(value)) return value;
                }
            }
            return 0;
        }

        public string sValue()
        {
            var val = SetGetValue(null, DoSet: false);
            if (val != null)
                return val.ToString();
            return null;
        }

        public DateTime dValue()
        {
            var val = SetGetValue(null, DoSet: false);
            if (val != null)
            {
                // A bool true reads as the current UTC time and false as DateTime.MinValue. Any
                // other value is parsed with the date format from settings.
                if (val is DateTime)
                    return (DateTime)val;
                else if (val is bool)
                    return ((bool)val) ? DateTime.UtcNow : DateTime.MinValue;
                else
                    return StringSplit.DateParse(val.ToString(), Common.DateFormat.FromSettings);
            }
            return DateTime.MinValue;
        }

        // set a property
        internal object SetValue(object newValue)
        {
            return SetGetValue(newValue, DoSet: true);
        }

        // set or get a property
        private object SetGetValue(object newValue, bool DoSet)
        {
            // Walks the compiled chain on the bound object; an unbound extern (still the record
            // type given at compile time) or a null step reads as null.
            var obj = thisRef.obj;
            // Intermediate steps use propInfo[1] to propInfo[last-1]. With a single property token
            // the loop does not run, and obj is the root itself.
            var last = tokens.Length - 1;
            for (int i = 1; i < last && obj != null; i++)
                obj = propInfo[i].GetValue(obj, index);
            if (obj == null || obj is Type)
                return null;
            var pi = propInfo[last];
            if (!DoSet)
                return pi.GetValue(obj, index);
            // Converts to the underlying type of a Nullable<T> property; for example, a long 5
            // written to an int? property becomes the int 5 through Convert.ChangeType with the
            // invariant culture. Enums are built with Enum.ToObject, because ChangeType does not
            // produce enum values.
            var t = Nullable.GetUnderlyingType(pi.PropertyType) ?? pi.PropertyType;
            if (newValue != null && !t.IsInstanceOfType(newValue))
                newValue = t.IsEnum ? Enum.ToObject(t, newValue) : Convert.ChangeType(newValue, t, System.Globalization.CultureInfo.InvariantCulture);
            pi.SetValue(obj, newValue, index);
            // Returns the converted value, so callers see null only when null was written or the
            // walk stopped early.
            return newValue;
        }

        /// <summary>
        /// Resolves tokens[1..] as public properties (case-insensitive) from the extern's object or
        /// type, and sets the value type from the last one. Returns the name that was not found.
        /// </summary>
        public string Compile()
        {
            // thisRef.obj may hold a Type or an instance; either one gives the type whose
            // properties are searched.
            var t = thisRef.obj as Type ?? thisRef.obj?.GetType();
            for (int i = 1; i < tokens.Length; i++)
            {
                // A null t, which comes from a null root, makes the first property token report as
                // not found.
                var pi = t == null ? null : Array.Find(t.GetProperties(), p => string.Equals(p.Name, tokens[i], StringComparison.OrdinalIgnoreCase));
                if (pi == null)
                    return tokens[i];
                propInfo[i] = pi;
                t = pi.PropertyType;
            }
            // Kind rules: DateTime is Date; double, float and decimal are Double; other primitives
            // (int, long, bool, char and so on) and enums are Int; everything else, strings
            // included, is String.
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (t == typeof(DateTime))
                type = ValueType.Date;
            else if (t == typeof(double) || t == typeof(float) || t == typeof(decimal))
                type = ValueType.Double;
            else if (t.IsPrimitive || t.IsEnum)
                type = ValueType.Int;
            else
                type = ValueType.String;
            return null;
        }

        /// <summary>
        /// Prints ClassName followed by each property token, so tokens {"Order","Line","Qty"} print
        /// as Order.Line.Qty, since tokens[0] is skipped.
        /// </summary>
        public StringBuilder ToString(StringBuilder s, int space)
        {
            s.Append(ClassName);
            int i = 1;
            var len = tokens.Length;
            while (i < len)
                s.Append('.').Append(tokens[i++]);
            return s;
        }

    }
}
