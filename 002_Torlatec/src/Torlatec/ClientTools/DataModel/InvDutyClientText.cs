namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Static label texts. Display attributes that name ResourceType InvDutyClientText resolve their Name
    /// to a property here. Each read does a fresh Localization lookup, so labels follow the current
    /// language.
    /// </summary>
    public static class InvDutyClientText
    {
        public static string DeliveryDate { get { return Torlatec.ClientTools.Localization.lookup("DeliveryDate"); } }
        public static string DutyAccount { get { return Torlatec.ClientTools.Localization.lookup("DutyAccount"); } }
        public static string DutyCalculation { get { return Torlatec.ClientTools.Localization.lookup("DutyCalculation"); } }
        public static string DutyGroup { get { return Torlatec.ClientTools.Localization.lookup("DutyGroup"); } }
        public static string DutyShowOnInvoice { get { return Torlatec.ClientTools.Localization.lookup("DutyShowOnInvoice"); } }
        public static string Purchase { get { return Torlatec.ClientTools.Localization.lookup("Purchase"); } }
        public static string Sales { get { return Torlatec.ClientTools.Localization.lookup("Sales"); } }
        public static string ValidFrom { get { return Torlatec.ClientTools.Localization.lookup("ValidFrom"); } }
        public static string ValidTo { get { return Torlatec.ClientTools.Localization.lookup("ValidTo"); } }
    }
}
