namespace Torlatec.DataModel
{
    /// <summary>
    /// Tells how the property's value is written to the stream.
    /// </summary>
    public class MeasurementAttribute : System.Attribute
    {
        public MeasurementAttribute(StreamingPayload payload)
        {
        }
    }
}
