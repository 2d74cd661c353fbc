namespace Torlatec.Common.Utility
{
    /// <summary>
    /// Marks a property that is not a data field of the record.
    /// </summary>
    public class DataNoFieldAttribute : System.Attribute
    {
    }
}
