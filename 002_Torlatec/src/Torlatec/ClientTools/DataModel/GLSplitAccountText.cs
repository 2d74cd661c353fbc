namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Static label texts. Display attributes that name ResourceType GLSplitAccountText resolve their Name
    /// to a property here. Each read does a fresh Localization lookup, so labels follow the current
    /// language.
    /// </summary>
    public static class GLSplitAccountText
    {
        public static string Accrual { get { return Torlatec.ClientTools.Localization.lookup("Accrual"); } }
        public static string AllocAccount { get { return Torlatec.ClientTools.Localization.lookup("AllocAccount"); } }
        public static string Allocation { get { return Torlatec.ClientTools.Localization.lookup("Allocation"); } }
        public static string Amount { get { return Torlatec.ClientTools.Localization.lookup("Amount"); } }
        public static string EveryNthMonth { get { return Torlatec.ClientTools.Localization.lookup("EveryNthMonth"); } }
        public static string FirstDayInMonth { get { return Torlatec.ClientTools.Localization.lookup("FirstDayInMonth"); } }
        public static string Model { get { return Torlatec.ClientTools.Localization.lookup("Model"); } }
        public static string NumberOfAccruals { get { return Torlatec.ClientTools.Localization.lookup("NumberOfAccruals"); } }
        public static string OffsetAccount { get { return Torlatec.ClientTools.Localization.lookup("OffsetAccount"); } }
        public static string Pct { get { return Torlatec.ClientTools.Localization.lookup("Pct"); } }
        public static string VatEntered { get { return Torlatec.ClientTools.Localization.lookup("VatEntered"); } }
    }
}
