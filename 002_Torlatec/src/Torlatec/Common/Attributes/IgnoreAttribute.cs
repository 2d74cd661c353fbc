namespace Torlatec.Common.Attributes
{
    /// <summary>
    /// Marks a member that is left out when the entity is stored.
    /// </summary>
    public class IgnoreAttribute : System.Attribute
    {
    }
}
