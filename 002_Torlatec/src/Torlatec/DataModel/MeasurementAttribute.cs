namespace Torlatec.DataModel
{
    /// <summary>
    /// Tells how the property's value is written to the stream.
    /// </summary>
    public class MeasurementAttribute : System.Attribute
    {
        public StreamingPayload Payload { get; private set; }
        public MeasurementAttribute(StreamingPayload payload)
        {
            Payload = payload;
        }
    }
}
