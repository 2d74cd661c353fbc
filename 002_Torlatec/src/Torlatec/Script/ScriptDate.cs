/*
 * Provides two script functions that compute a number instead of storing one. expressionDate reads
 * a date from its argument expression and extracts one calendar or clock field, chosen by a
 * DateFunctions value. expressionSystem answers a SystemFunctions query. Both pass a null offset
 * expression to expressionString, which keeps the class and token names for printing. Each derives
 * its other accessors from one numeric method: IntValue for dates and Value for system functions.
 */
using Torlatec.Common;
using Torlatec.Common.Utility;
using System;

namespace Torlatec.Script
{
    public class expressionDate : expressionString, expression
    {
        readonly DateFunctions dateFunction;

        /// <summary>
        /// The int is cast to DateFunctions without a range check. An undefined number gives a null
        /// token name from Enum.GetName, and IntValue then returns 0.
        /// </summary>
        public expressionDate(int dateFunction, expression ex) : base("Date", Enum.GetName(typeof(DateFunctions), dateFunction), null)
        {
            this.dateFunction = (DateFunctions)dateFunction;
            // ex is assigned here because the base constructor received null and left ex unset.
            this.ex = ex;
        }
        public ValueType expType
        {
            get { return ValueType.Int; }
        }

        public string sValue()
        {
            return NumberConvert.ToString(IntValue());
        }

        public DateTime dValue()
        {
            return expressionLocals.Long2Date(IntValue());
        }

        public bool Evaluate()
        {
            return IntValue() == 0 ? false : true;
        }

        public double Value()
        {
            return IntValue();
        }

        public long IntValue() 
        {
            var dt = ex.dValue();
            switch (dateFunction)
            {
                // Seconds since midnight: 13:05:09 gives 13*3600 + 5*60 + 9 = 47109.
                case DateFunctions.SecondOfDay: return (dt.Hour * 60 * 60) + (dt.Minute * 60) + dt.Second;
                // DayOfYear starts at 1, so subtracting 1 makes 1 January 00:00:00 give 0, and 2
                // January 00:00:10 gives 86400 + 10 = 86410.
                case DateFunctions.SecondOfYear: return (dt.DayOfYear - 1) * 86400 + (dt.Hour * 60 * 60) + (dt.Minute * 60) + dt.Second;
                case DateFunctions.MinuteOfDay: return (dt.Hour * 60) + dt.Minute;
                case DateFunctions.Day: return dt.Day;
                case DateFunctions.Month: return dt.Month;
                case DateFunctions.Year: return dt.Year;
                case DateFunctions.Hour: return dt.Hour;
                case DateFunctions.Minute: return dt.Minute;
                case DateFunctions.DayOfYear: return dt.DayOfYear;
                // DayOfWeek counts Sunday as 0. Mapping 0 to 7 gives Monday 1 through Sunday 7.
                case DateFunctions.DayOfWeek: int val = (int)dt.DayOfWeek;
                                              return val == 0 ? 7 : val;
            }
            return 0;
        }
     }
    public class expressionSystem : expressionString, expression
    {
        SystemFunctions systemFunction;
        ValueType type;

        public expressionSystem(int systemFunction) : base("System", Enum.GetName(typeof(SystemFunctions), systemFunction), null)
        {
            this.systemFunction = (SystemFunctions)systemFunction;
            // __type is read once here and cached in type, which expType returns.
            this.type = __type;
        }

        public ValueType __type
        {
            get 
            { 
                switch (systemFunction)
                {
                    case SystemFunctions.CurrentCompany: return ValueType.Int;
                    default: return ValueType.Double;
                }
            }
        }
        public ValueType expType
        {
            get { return this.type; }
        }

        public string sValue()
        {
            return Convert.ToString(Value());
        }

        public DateTime dValue()
        {
            return expressionLocals.Long2Date(Value());
        }

        public bool Evaluate()
        {
            return Value() == 0 ? false : true;
        }

        public long IntValue()
        {
            switch (systemFunction)
            {
                // IntValue and Value return the same fixed number for CurrentCompany. Every other
                // function reads 0.
                case SystemFunctions.CurrentCompany: return 2;
            }
            return (long)Value();
        }

        public double Value()
        {
            switch (systemFunction)
            {
                case SystemFunctions.CurrentCompany: return 2;
            }
            return 0;
        }
    }
}
