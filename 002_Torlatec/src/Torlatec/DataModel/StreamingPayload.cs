/*
 * Lists the two payload kinds, short string and string, that a MeasurementAttribute can be given.
 */
namespace Torlatec.DataModel
{
    public enum StreamingPayload
    {
        ShortString,
        String,
    }
}
