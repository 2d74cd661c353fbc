namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Static label texts. Display attributes that name ResourceType DCOrderGroupText resolve their Name
    /// to a property here. Each read does a fresh Localization lookup, so labels follow the current
    /// language.
    /// </summary>
    public static class DCOrderGroupText
    {
        public static string GroupName { get { return Torlatec.ClientTools.Localization.lookup("GroupName"); } }
        public static string Name { get { return Torlatec.ClientTools.Localization.lookup("Name"); } }
    }
}
