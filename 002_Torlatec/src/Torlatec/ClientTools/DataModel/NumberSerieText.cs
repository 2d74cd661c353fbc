namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Static label texts. Display attributes that name ResourceType NumberSerieText resolve their Name
    /// to a property here. Each read does a fresh Localization lookup, so labels follow the current
    /// language.
    /// </summary>
    public static class NumberSerieText
    {
        public static string Blocked { get { return Torlatec.ClientTools.Localization.lookup("Blocked"); } }
        public static string Serie { get { return Torlatec.ClientTools.Localization.lookup("Serie"); } }
    }
}
