namespace Torlatec.Common
{
    /// <summary>
    /// Marks a keyed table whose records also carry a display name: KeyStr is the key and
    /// KeyName the name shown beside it (lookups, drop-downs). Nothing beyond IdKey is required.
    /// </summary>
    public interface IdKeyName : IdKey
    {
    }
}
