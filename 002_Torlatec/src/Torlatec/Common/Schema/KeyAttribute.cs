namespace Torlatec.Common.Schema
{
    /// <summary>
    /// Names the properties that together form the key of an entity, e.g. ("CompanyId", "RowId").
    /// </summary>
    public class KeyAttribute : System.Attribute
    {
        public KeyAttribute(params string[] keys)
        {
        }
    }
}
