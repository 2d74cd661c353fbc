/*
 * Gives debtor and creditor group field captions: each read-only static string property passes its
 * own name as the key to Localization.lookup and returns the result unchanged, with no suffix
 * added. Display attributes naming ResourceType DCGroupText reach a property by its name through
 * reflection, so the property name, the Display Name and the key are one string. No fields or
 * state are kept.
 */
namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Static label texts. Display attributes that name ResourceType DCGroupText resolve their Name
    /// to a property here. Each read does a fresh Localization lookup, so labels follow the current
    /// language.
    /// </summary>
    public static class DCGroupText
    {
        public static string AutoNumber { get { return Torlatec.ClientTools.Localization.lookup("AutoNumber"); } }
        public static string CompressPosting { get { return Torlatec.ClientTools.Localization.lookup("CompressPosting"); } }
        public static string CurrencyAdjustment { get { return Torlatec.ClientTools.Localization.lookup("CurrencyAdjustment"); } }
        public static string DebGroup { get { return Torlatec.ClientTools.Localization.lookup("DebGroup"); } }
        public static string DiscountAccount { get { return Torlatec.ClientTools.Localization.lookup("DiscountAccount"); } }
        public static string DiscountAccountOffset { get { return Torlatec.ClientTools.Localization.lookup("DiscountAccountOffset"); } }
        public static string EndDiscountAccount { get { return Torlatec.ClientTools.Localization.lookup("EndDiscountAccount"); } }
        public static string ExemptDuty { get { return Torlatec.ClientTools.Localization.lookup("ExemptDuty"); } }
        /// <summary>
        /// Group and Name use the same keys as DCAccountText.Group, DCOrderText.Group and
        /// DCOrderGroupText.Name, so each translation is shared across those classes.
        /// </summary>
        public static string Group { get { return Torlatec.ClientTools.Localization.lookup("Group"); } }
        public static string IsDefault { get { return Torlatec.ClientTools.Localization.lookup("IsDefault"); } }
        public static string MandatoryItem { get { return Torlatec.ClientTools.Localization.lookup("MandatoryItem"); } }
        public static string Name { get { return Torlatec.ClientTools.Localization.lookup("Name"); } }
        public static string PaymentFee { get { return Torlatec.ClientTools.Localization.lookup("PaymentFee"); } }
        public static string PurchasePosting { get { return Torlatec.ClientTools.Localization.lookup("PurchasePosting"); } }
        public static string SettlementDiscountAccount { get { return Torlatec.ClientTools.Localization.lookup("SettlementDiscountAccount"); } }
        /// <summary>
        /// SummeryAccount is used as spelled; the same spelling is the key, so a Display Name must
        /// match it letter for letter.
        /// </summary>
        public static string SummeryAccount { get { return Torlatec.ClientTools.Localization.lookup("SummeryAccount"); } }
        public static string UseFirstIfBlank { get { return Torlatec.ClientTools.Localization.lookup("UseFirstIfBlank"); } }
    }
}
