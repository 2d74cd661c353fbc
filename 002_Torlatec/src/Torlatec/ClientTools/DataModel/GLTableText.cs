namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Static label texts. Display attributes that name ResourceType GLTableText resolve their Name
    /// to a property here. Each read does a fresh Localization lookup, so labels follow the current
    /// language.
    /// </summary>
    public static class GLTableText
    {
        public static string Account { get { return Torlatec.ClientTools.Localization.lookup("Account"); } }
        public static string AccountType { get { return Torlatec.ClientTools.Localization.lookup("AccountType"); } }
        public static string BankConnect2Journal { get { return Torlatec.ClientTools.Localization.lookup("BankConnect2Journal"); } }
        public static string Blocked { get { return Torlatec.ClientTools.Localization.lookup("Blocked"); } }
        public static string CAccount { get { return Torlatec.ClientTools.Localization.lookup("CAccount"); } }
        public static string CurBalance { get { return Torlatec.ClientTools.Localization.lookup("CurBalance"); } }
        public static string DAccount { get { return Torlatec.ClientTools.Localization.lookup("DAccount"); } }
        public static string Name { get { return Torlatec.ClientTools.Localization.lookup("Name"); } }
        public static string NewBalance { get { return Torlatec.ClientTools.Localization.lookup("NewBalance"); } }
        public static string Vat { get { return Torlatec.ClientTools.Localization.lookup("Vat"); } }
    }
}
