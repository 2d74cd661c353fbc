/*
 * expressionString is the shared base for named, function-style nodes. It keeps the class and
 * token names used for printing, plus an optional argument whose absolute value is the offset. A
 * constant argument is folded into _offset at construction. Any other argument is kept in ex and
 * marked by _offset -1, so offset evaluates it on each read. ExpressionUserMethod builds on this
 * to read a number from a UserMethod, either by a fixed Id or by that offset.
 */
using System;
using Torlatec.Common.Utility;
using System.Text;

namespace Torlatec.Script
{
    public class expressionString
    {
        internal string ClassName;
        internal string Token;
        protected expression ex;
        internal expression arg2;
        protected int _offset;

        public expressionString(string ClassName, string Token, expression ex)
        {
            this.ClassName = ClassName;
            this.Token = Token;
            // A ConstValue is read once: -3 stores 3, and ex stays null. A null argument leaves
            // _offset at 0.
            if (ex is ConstValue) 
                _offset = (int)Math.Abs(ex.IntValue());
            else if (ex != null)
            {
                this.ex = ex;
                _offset = -1;
            }
        }

        protected int offset
        {
            get
            {
                // A folded constant is returned directly. Otherwise the argument is evaluated and
                // made positive, so -4 reads as 4.
                if (_offset >= 0)
                    return _offset;
                var value = (int)ex.IntValue();
                return (value >= 0) ? value : -value;
            }
        }

        public StringBuilder ToString(StringBuilder s, int space)
        {
            s.Append(ClassName);
            if (!String.IsNullOrWhiteSpace(Token))
                s.Append('.').Append(Token);
            // With a second argument, the first is printed from ex or from the folded _offset,
            // giving forms like Name.Token(2,arg).
            if (arg2 != null)
            {
                if (this.ex != null)
                    this.ex.ToString(s.Append('('), 0).Append(',');
                else
                    NumberConvert.AppendNum(s.Append('('), _offset).Append(',');
                return arg2.ToString(s, 1).Append(')');
            }
            else if (_offset > 0)
                return NumberConvert.AppendNum(s.Append('('), _offset).Append(')');
            else if (_offset == 0) // Handle situations like, GLJournal.Line.Account[0]
                return s;
            else
                return this.ex.ToString(s.Append('('), 0).Append(')');
        }
    }

    // Get a value from a user created function
    public class ExpressionUserMethod : expressionString, expression
    {
        UserMethod method;
        long Id;

        public ExpressionUserMethod(UserMethod method, long Id, string Token, expression arg) : base(method.Name, Token, arg) 
        {
            this.method = method;
            this.Id = Id;
        }

        public ValueType expType
        {
            get
            {
                return ValueType.Double;
            }
        }

        public long IntValue()
        {
            // A non-zero Id takes precedence, and offset is not evaluated. Otherwise the offset
            // selects the entry through method.Index.
            if (Id != 0)
                return method.IntValue(Id);
            return method.Index(offset);
        }

        public bool Evaluate()
        {
            return IntValue() == 0 ? false : true;
        }

        public double Value()
        {
            // Every reading comes from IntValue, so Value is a whole number and dValue converts
            // that number to a date.
            return IntValue();
        }

        public string sValue()
        {
            return Convert.ToString(Value());
        }

        public DateTime dValue()
        {
            return expressionLocals.Long2Date(Value());
        }
    }
}
