namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Static label texts. Display attributes that name ResourceType TableHeaderClientText resolve their Name
    /// to a property here. Each read does a fresh Localization lookup, so labels follow the current
    /// language.
    /// </summary>
    public static class TableHeaderClientText
    {
        public static string MasterKey { get { return Torlatec.ClientTools.Localization.lookup("MasterKey"); } }
        public static string MasterName { get { return Torlatec.ClientTools.Localization.lookup("MasterName"); } }
    }
}
