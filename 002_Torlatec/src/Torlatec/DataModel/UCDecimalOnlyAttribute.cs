namespace Torlatec.DataModel
{
    /// <summary>
    /// Marker on the bank import format properties that are packed into the _Format fields.
    /// Carries no data.
    /// </summary>
    public class UCDecimalOnlyAttribute : System.Attribute
    {
    }
}
