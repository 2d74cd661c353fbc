/*
 * Script expressions expose their result as a bool, date, string, double or long, with expType
 * naming the type. Within this namespace, ValueType means the enum below, not System.ValueType.
 */
using System;
using System.Text;
namespace Torlatec.Script
{
    public interface expression
    {
        bool Evaluate();

        DateTime dValue();

        string sValue();

        double Value();

        long IntValue();

        ValueType expType { get; }

        StringBuilder ToString(StringBuilder buf, int space);
    }

    public enum ValueType:int
    {
        Int,
        Double,
        Date,
        String
    };

}
