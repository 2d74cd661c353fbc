namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Static label texts. Display attributes that name ResourceType GenericText resolve their Name
    /// to a property here. Each read does a fresh Localization lookup, so labels follow the current
    /// language.
    /// </summary>
    public static class GenericText
    {
        public static string CustomField { get { return Torlatec.ClientTools.Localization.lookup("CustomField"); } }
    }
}
