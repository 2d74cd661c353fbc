/*
 * Identifier sets for built-in script functions, grouped into system, date, math and string
 * families. Each family numbers its members from 0 on its own, so a value only has meaning
 * together with its enum type.
 */
using System;

namespace Torlatec.Script
{
    public enum SystemFunctions:int
    {
        Decimals,
        /// <summary>
        /// The explicit 1 matches the implicit value after Decimals 0.
        /// </summary>
        CurrentCompany = 1
    }

    public enum DateFunctions:int
    {
        Minute,
        Hour,
        Day,
        Month,
        Year,
        DayOfWeek,
        DayOfYear,
        MinuteOfDay,
        SecondOfDay,
        SecondOfYear
    }

    public enum MathFunctions:int
    {
        Abs,
        Min,
        Max,
        Sign,
        Round,
        Truncate,
        Fraction,
        Ceiling,
        Floor,
        Sqrt,
        Square,
        Power,
        Log,
        Exp,
        Log10,
        Exp10,
        Cos,
        Cosh,
        Sin,
        Sinh,
        Tan,
        Tanh,
        Atan
    }

    public enum StringFunctions:int
    {
        Length,
        Contains,
        IndexOf,
        SubStr,
        Remove,
        RemoveString,
        ToLower,
        ToUpper
    }
}
