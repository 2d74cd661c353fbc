namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Static label texts. Display attributes that name ResourceType InvSerieBatchText resolve their Name
    /// to a property here. Each read does a fresh Localization lookup, so labels follow the current
    /// language.
    /// </summary>
    public static class InvSerieBatchText
    {
        public static string Expire { get { return Torlatec.ClientTools.Localization.lookup("Expire"); } }
    }
}
