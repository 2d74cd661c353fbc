/*
 * Evaluates a math function chosen by number from MathFunctions, with ex as its main argument and
 * arg2 as an optional second one. The constructor fixes isInt once, and expType, IntValue and
 * Evaluate follow it. In integer mode, IntValue works directly on the arguments' IntValue results.
 * Otherwise the work goes through Value in double arithmetic, and IntValue casts that result.
 * sValue and dValue are built from Value, so they use the double path even in integer mode.
 */
using Torlatec.Common;
using Torlatec.DataModel;
using System;

namespace Torlatec.Script
{
    /// <summary>
    /// Evaluates one math function over ex and the optional arg2, staying in whole numbers when
    /// every argument is an integer and the function's result is whole.
    /// </summary>
    public class expressionMath : expressionString, expression
    {
        private readonly MathFunctions mathFunction;
        private readonly bool isInt;
        /// <summary>
        /// The function arrives as an int and is cast to the enum; the name passed to the base
        /// comes from Enum.GetName, which gives null for a number outside MathFunctions.
        /// </summary>
        public expressionMath(int mathFunction, expression ex, expression arg2) : base("Math", Enum.GetName(typeof(MathFunctions), mathFunction), null)
        {
            this.mathFunction = (MathFunctions)mathFunction;
            this.ex = ex;
            this.arg2 = arg2;
            _offset = -1;
            // Integer mode needs a function with a whole-number result and ex and any arg2 to be
            // Int; one Double argument moves the whole call to double arithmetic.
            this.isInt = ex.expType == ValueType.Int && (arg2 == null || arg2.expType == ValueType.Int)
                && HasWholeResult(this.mathFunction);
        }

        /// <summary>
        /// Lists the functions that return a whole number for whole inputs; every other function,
        /// such as Sqrt, Cos or Power, returns false here and so forces double mode.
        /// </summary>
        private static bool HasWholeResult(MathFunctions f)
        {
            switch (f)
            {
                case MathFunctions.Min:
                case MathFunctions.Max:
                case MathFunctions.Abs:
                case MathFunctions.Ceiling:
                case MathFunctions.Floor:
                case MathFunctions.Truncate:
                case MathFunctions.Fraction:
                case MathFunctions.Sign:
                case MathFunctions.Round:
                case MathFunctions.Square:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Reports Int only when the constructor chose integer mode, so a caller can tell whether
        /// IntValue is exact or a cast of Value.
        /// </summary>
        public ValueType expType { get { if (isInt) return ValueType.Int; return ValueType.Double; } }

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
            if (isInt)
            {
                var value = ex.IntValue();
                // With no arg2 the second argument stays 0, so Min and Max compare against zero:
                // Min of 5 gives 0 and Max of -3 gives 0, matching the double path.
                long arg = 0;
                if (arg2 != null)
                    arg = arg2.IntValue();
                // Ceiling and Floor have no case because a whole number is its own ceiling and
                // floor; they leave the switch and take the double path below.
                switch (mathFunction)
                {
                    case MathFunctions.Min:
                        return Math.Min(value, arg);
                    case MathFunctions.Max:
                        return Math.Max(value, arg);
                    case MathFunctions.Abs:
                        return Math.Abs(value);
                    case MathFunctions.Truncate:
                        return value;
                    case MathFunctions.Fraction:
                        return 0;
                    case MathFunctions.Sign:
                        return (value > 0) ? 1 : ((value == 0) ? 0 : -1);
                    // A whole number rounds to itself, so the digit count in arg is not needed
                    // here.
                    case MathFunctions.Round:
                        return value;
                    case MathFunctions.Square:
                        // The product is taken in long arithmetic, so a value beyond about 3.04e9
                        // overflows.
                        return value * value;
                }
            }

            // Reached in double mode and for integer-mode functions without a case above; the cast
            // cuts toward zero, so Value 7.9 gives 7 and -7.9 gives -7.
            var res = Value();
            return (long)res;
        }

        /// <summary>
        /// Cuts toward zero, e.g. 2.3 gives 2 and -2.3 gives -2.
        /// </summary>
        private static double Truncate(double d)
        {
            if (d > 0)
                return Math.Floor(d);
            return Math.Ceiling(d);
        }

        public bool Evaluate()
        {
            // Any nonzero result counts as true, e.g. Sign of -4 gives -1 and is true, while
            // Fraction of an integer gives 0 and is false.
            if (!isInt)
                return Value() != 0;
            return IntValue() != 0;
        }

        public double Value()
        {
            var value = ex.Value();
            // Without arg2, arg stays 0, which fixes the meaning of one-argument calls: Round
            // rounds to 0 decimals and Power gives value to the power 0, which is 1.
            double arg = 0;
            if (arg2 != null)
                arg = arg2.Value();
            switch (mathFunction)
            {
                case MathFunctions.Min:
                    return Math.Min(value, arg);
                case MathFunctions.Max:
                    return Math.Max(value, arg);
                case MathFunctions.Abs:
                    return Math.Abs(value);
                case MathFunctions.Ceiling:
                    return Math.Ceiling(value);
                case MathFunctions.Floor:
                    return Math.Floor(value);
                case MathFunctions.Truncate:
                    return Truncate(value);
                case MathFunctions.Fraction:
                    // The result keeps the sign of value, so for 2.3 it gives 0.3.
                    return value - Truncate(value);
                case MathFunctions.Sign:
                    return (value > 0) ? 1 : ((value == 0) ? 0 : -1);

                case MathFunctions.Cos:
                    return Math.Cos(value);
                case MathFunctions.Cosh:
                    return Math.Cosh(value);
                case MathFunctions.Sin:
                    return Math.Sin(value);
                case MathFunctions.Sinh:
                    return Math.Sinh(value);
                case MathFunctions.Tan:
                    return Math.Tan(value);
                case MathFunctions.Tanh:
                    return Math.Tanh(value);
                // With arg2, Atan2 takes value as y and arg as x, so it finds the quadrant:
                // Atan(1, -1) gives about 2.356, where Atan(-1) alone gives about -0.785.
                case MathFunctions.Atan:
                    if (arg2 == null)
                        return Math.Atan(value);
                    else
                        return Math.Atan2(value, arg);

                case MathFunctions.Round:
                    // The digit count is arg cast to int, so 2.7 becomes 2; Math.Round rounds
                    // midpoints to even by default, so Round(2.5) gives 2 and Round(3.5) gives 4.
                    return Math.Round(value, (int)arg);
                case MathFunctions.Square:
                    return (value * value);
                case MathFunctions.Sqrt:
                    return Math.Sqrt(value);

                case MathFunctions.Exp:
                    return Math.Exp(value);
                case MathFunctions.Log:
                    // With arg2, arg is the base, so Log(8, 2) gives 3; without it the log is
                    // natural.
                    if (arg2 == null)
                        return Math.Log(value);
                    else
                        return Math.Log(value, arg);
                case MathFunctions.Exp10:
                    return Math.Pow(10, value);
                case MathFunctions.Log10:
                    return Math.Log10(value);
                case MathFunctions.Power:
                    return Math.Pow(value, arg);
            }
            // A function with no case above, including a number outside the enum, gives 0.
            return 0;
        }
    }
}
