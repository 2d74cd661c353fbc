namespace Torlatec.DataModel
{
    /// <summary>
    /// Marks a property that is left out of the entity's data fields.
    /// </summary>
    public class DataIgnoreAttribute : System.Attribute
    {
    }
}
