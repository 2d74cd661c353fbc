namespace Torlatec.Common
{
    /// <summary>
    /// Marks a calculated property that is not stored as a column.
    /// </summary>
    public class NoSQLAttribute : System.Attribute
    {
    }
}
