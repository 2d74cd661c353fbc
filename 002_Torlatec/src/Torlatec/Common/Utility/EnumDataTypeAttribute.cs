using System;

namespace Torlatec.Common.Utility
{
    /// <summary>
    /// Names the enum whose values a numeric property holds.
    /// </summary>
    public class EnumDataTypeAttribute : System.Attribute
    {
        public EnumDataTypeAttribute(Type enumType)
        {
        }
    }
}
