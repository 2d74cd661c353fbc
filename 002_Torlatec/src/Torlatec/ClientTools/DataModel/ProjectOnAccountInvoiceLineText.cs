namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Static label texts. Display attributes that name ResourceType ProjectOnAccountInvoiceLineText resolve their Name
    /// to a property here. Each read does a fresh Localization lookup, so labels follow the current
    /// language.
    /// </summary>
    public static class ProjectOnAccountInvoiceLineText
    {
        public static string Amount { get { return Torlatec.ClientTools.Localization.lookup("Amount"); } }
        public static string Completed { get { return Torlatec.ClientTools.Localization.lookup("Completed"); } }
        public static string CompletedNew { get { return Torlatec.ClientTools.Localization.lookup("CompletedNew"); } }
        public static string LineAmount { get { return Torlatec.ClientTools.Localization.lookup("LineAmount"); } }
        public static string LineAmountNew { get { return Torlatec.ClientTools.Localization.lookup("LineAmountNew"); } }
    }
}
