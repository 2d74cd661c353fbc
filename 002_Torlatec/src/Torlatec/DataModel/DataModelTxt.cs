namespace Torlatec.DataModel
{
    /// <summary>
    /// Static label texts. Display attributes that name ResourceType DataModelTxt resolve their Name
    /// to a property here. Each read does a fresh Localization lookup, so labels follow the current
    /// language.
    /// </summary>
    public static class DataModelTxt
    {
        public static string Name { get { return Torlatec.ClientTools.Localization.lookup("Name"); } }
        public static string Number { get { return Torlatec.ClientTools.Localization.lookup("Number"); } }
    }
}
