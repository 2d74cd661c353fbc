namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Static label texts. Display attributes that name ResourceType UserNotesClientText resolve their Name
    /// to a property here. Each read does a fresh Localization lookup, so labels follow the current
    /// language.
    /// </summary>
    public static class UserNotesClientText
    {
        public static string CreateDate { get { return Torlatec.ClientTools.Localization.lookup("CreateDate"); } }
        public static string UserName { get { return Torlatec.ClientTools.Localization.lookup("UserName"); } }
        public static string UserNote { get { return Torlatec.ClientTools.Localization.lookup("UserNote"); } }
    }
}
