namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Static label texts. Display attributes that name ResourceType GLClosingSheetText resolve their Name
    /// to a property here. Each read does a fresh Localization lookup, so labels follow the current
    /// language.
    /// </summary>
    public static class GLClosingSheetText
    {
        public static string BlockedForAllocation { get { return Torlatec.ClientTools.Localization.lookup("BlockedForAllocation"); } }
        public static string FromAccount { get { return Torlatec.ClientTools.Localization.lookup("FromAccount"); } }
        public static string FromDate { get { return Torlatec.ClientTools.Localization.lookup("FromDate"); } }
        public static string IncludeAll { get { return Torlatec.ClientTools.Localization.lookup("IncludeAll"); } }
        public static string Name { get { return Torlatec.ClientTools.Localization.lookup("Name"); } }
        public static string NumberSerie { get { return Torlatec.ClientTools.Localization.lookup("NumberSerie"); } }
        public static string OffsetAccount { get { return Torlatec.ClientTools.Localization.lookup("OffsetAccount"); } }
        public static string ToAccount { get { return Torlatec.ClientTools.Localization.lookup("ToAccount"); } }
        public static string ToDate { get { return Torlatec.ClientTools.Localization.lookup("ToDate"); } }
        public static string TransType { get { return Torlatec.ClientTools.Localization.lookup("TransType"); } }
    }
}
