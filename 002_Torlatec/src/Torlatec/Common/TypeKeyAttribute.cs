using System;

namespace Torlatec.Common
{
    /// <summary>
    /// Names the concrete type to use for an API parameter that is declared with a base type.
    /// </summary>
    public class TypeKeyAttribute : System.Attribute
    {
        public TypeKeyAttribute(Type keyType)
        {
        }
    }
}
