namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Static label texts. Display attributes that name ResourceType FamText resolve their Name
    /// to a property here. Each read does a fresh Localization lookup, so labels follow the current
    /// language.
    /// </summary>
    public static class FamText
    {
        public static string Asset { get { return Torlatec.ClientTools.Localization.lookup("Asset"); } }
        public static string AssetName { get { return Torlatec.ClientTools.Localization.lookup("AssetName"); } }
    }
}
