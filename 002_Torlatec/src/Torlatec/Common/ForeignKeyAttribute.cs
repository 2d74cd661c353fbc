using System;

namespace Torlatec.Common
{
    /// <summary>
    /// Marks a property that holds the key of a row in another table. ForeignKeyTable is the
    /// referenced table type (null when the table depends on other values); IsValidate tells
    /// whether the value must exist there; ShowPropertyName asks for the referenced name to be shown.
    /// </summary>
    public class ForeignKeyAttribute : System.Attribute
    {
        public ForeignKeyAttribute()
        {
            IsValidate = true;
        }

        public Type ForeignKeyTable { get; set; }
        public bool IsValidate { get; set; }
        public bool ShowPropertyName { get; set; }
    }
}
