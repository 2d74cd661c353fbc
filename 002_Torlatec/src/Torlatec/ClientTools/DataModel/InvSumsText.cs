namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Static label texts. Display attributes that name ResourceType InvSumsText resolve their Name
    /// to a property here. Each read does a fresh Localization lookup, so labels follow the current
    /// language.
    /// </summary>
    public static class InvSumsText
    {
        public static string CostValue { get { return Torlatec.ClientTools.Localization.lookup("CostValue"); } }
        public static string Date { get { return Torlatec.ClientTools.Localization.lookup("Date"); } }
        public static string Group { get { return Torlatec.ClientTools.Localization.lookup("Group"); } }
        public static string ItemGroup { get { return Torlatec.ClientTools.Localization.lookup("ItemGroup"); } }
        public static string ItemName { get { return Torlatec.ClientTools.Localization.lookup("ItemName"); } }
        public static string ItemNumber { get { return Torlatec.ClientTools.Localization.lookup("ItemNumber"); } }
        public static string Qty { get { return Torlatec.ClientTools.Localization.lookup("Qty"); } }
        public static string SalesValue { get { return Torlatec.ClientTools.Localization.lookup("SalesValue"); } }
        public static string VatName { get { return Torlatec.ClientTools.Localization.lookup("VatName"); } }
    }
}
