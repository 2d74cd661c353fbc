/*
 * Applies a string function chosen by number from StringFunctions to the text of ex, with arg2 as
 * an optional index or search string. Length, IndexOf and Contains set isInt and are computed in
 * IntValue, and sValue formats their number as text. The other functions are computed in sValue,
 * and IntValue parses their text through NumberConvert. Value and dValue are derived from IntValue
 * and sValue.
 */
using Torlatec.Common.Utility;
using System;
using System.Collections.Generic;

namespace Torlatec.Script
{
    public class expressionStringMethods : expressionString, expression
    {
        private readonly StringFunctions strFunction;
        private readonly bool isInt;
        public expressionStringMethods(int strFunction, expression ex, expression arg2) : base("String", Enum.GetName(typeof(StringFunctions), strFunction), null)
        {
            this.strFunction = (StringFunctions)strFunction;
            this.isInt = this.strFunction == StringFunctions.Length || this.strFunction == StringFunctions.IndexOf || this.strFunction == StringFunctions.Contains;
            this.ex = ex;
            this.arg2 = arg2;
            _offset = -1;
        }

        public ValueType expType 
        { 
            get 
            { 
                if (isInt) 
                    return ValueType.Int; 
                return ValueType.String;
            } 
        }

        public double Value()
        {
            return IntValue();
        }

        public DateTime dValue()
        {
            // Convert.ToDateTime parses the text with the current culture; a null text gives
            // DateTime.MinValue.
            return Convert.ToDateTime(sValue());
        }

        public bool Evaluate()
        {
            if (!isInt)
                return !string.IsNullOrEmpty(sValue());
            return IntValue() != 0;
        }

        public long IntValue()
        {
            if (isInt)
            {
                var text = ex.sValue();
                var search = arg2?.sValue();
                switch (strFunction)
                {
                    case StringFunctions.Length:
                        // A null text counts as length 0.
                        return text?.Length ?? 0;
                    case StringFunctions.IndexOf:
                        // Either string missing gives -1, the same as no match; e.g. "banana"
                        // searched for "na" gives 2.
                        return (text != null && search != null) ? text.IndexOf(search) : -1;
                    case StringFunctions.Contains:
                        return (text != null && search != null) ? (text.Contains(search) ? 1 : 0) : 0;
                }
            }

            // Functions that return text reach this point, and their result is parsed as a number.
            var str = sValue();
            return NumberConvert.ToInt(str);
        }
        public string sValue()
        {
            if (isInt)
                return NumberConvert.ToString(IntValue());
            string text = ex.sValue();
            if (text == null)
                return null;

            switch (strFunction)
            {
                case StringFunctions.SubStr:
                    if (arg2 == null)
                        return text;
                    // SubStr keeps text from start onward, so "hello" with 1 gives "ello"; an
                    // index outside 0 to Length-1, such as 5, breaks out and gives null.
                    int start = (int)arg2.IntValue();
                    if (start >= 0 && start < text.Length)
                        return text.Substring(start);
                    break;
                case StringFunctions.Remove:
                    if (arg2 == null)
                        return text;
                    int stop = (int)arg2.IntValue();
                    // Remove keeps only the first stop characters, so "hello" with 2 gives "he";
                    // an out-of-range index gives null, as in SubStr.
                    if (stop >= 0 && stop < text.Length)
                        return text.Remove(stop);
                    break;
                case StringFunctions.RemoveString:
                    var toRemove = arg2?.sValue();
                    // An empty or missing search string returns the text unchanged, because
                    // Replace does not accept an empty old value.
                    if (!string.IsNullOrEmpty(toRemove))
                        return text.Replace(toRemove, "");
                    return text;
                case StringFunctions.ToLower:
                    return text.ToLower();
                case StringFunctions.ToUpper:
                    return text.ToUpper();
            }
            // Functions not handled above give null here.
            return null;
        }

    }
}
