/*
 * Provides localized captions for payment format fields through static properties. Each property
 * returns Localization.lookup called with a key spelled like the property name. A Display
 * attribute whose ResourceType is this class reads the property named in its Name whenever the
 * caption is needed. No value is stored between reads.
 */
namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Static label texts. Display attributes that name ResourceType PaymentFormatText resolve their Name
    /// to a property here. Each read does a fresh Localization lookup, so labels follow the current
    /// language.
    /// </summary>
    public static class PaymentFormatText
    {
        /// <summary>
        /// To add a caption, add a property whose name and key string match, then use that name in
        /// the Display attribute; a mismatch fetches a different entry or none.
        /// </summary>
        public static string AutoPosting { get { return Torlatec.ClientTools.Localization.lookup("AutoPosting"); } }
        public static string Bank { get { return Torlatec.ClientTools.Localization.lookup("Bank"); } }
        /// <summary>
        /// BankAccount passes the same key as LayoutGroupClientText.BankAccount, so both read one
        /// entry.
        /// </summary>
        public static string BankAccount { get { return Torlatec.ClientTools.Localization.lookup("BankAccount"); } }
        public static string BatchBooking { get { return Torlatec.ClientTools.Localization.lookup("BatchBooking"); } }
        public static string CancelClaimInterval { get { return Torlatec.ClientTools.Localization.lookup("CancelClaimInterval"); } }
        public static string CapitalAccount { get { return Torlatec.ClientTools.Localization.lookup("CapitalAccount"); } }
        public static string ClaimFeeAccount { get { return Torlatec.ClientTools.Localization.lookup("ClaimFeeAccount"); } }
        public static string ClearingBank { get { return Torlatec.ClientTools.Localization.lookup("ClearingBank"); } }
        public static string Code { get { return Torlatec.ClientTools.Localization.lookup("Code"); } }
        /// <summary>
        /// CutoffDays and CutoffTime are separate keys, so each needs its own text entry.
        /// </summary>
        public static string CutoffDays { get { return Torlatec.ClientTools.Localization.lookup("CutoffDays"); } }
        public static string CutoffTime { get { return Torlatec.ClientTools.Localization.lookup("CutoffTime"); } }
        public static string DirectDebitId { get { return Torlatec.ClientTools.Localization.lookup("DirectDebitId"); } }
        public static string FinalDueDateDays { get { return Torlatec.ClientTools.Localization.lookup("FinalDueDateDays"); } }
        public static string Format { get { return Torlatec.ClientTools.Localization.lookup("Format"); } }
        public static string IdentificationMark { get { return Torlatec.ClientTools.Localization.lookup("IdentificationMark"); } }
        public static string Message { get { return Torlatec.ClientTools.Localization.lookup("Message"); } }
        public static string MinAmount { get { return Torlatec.ClientTools.Localization.lookup("MinAmount"); } }
        /// <summary>
        /// Name shares its key with the Name properties in InvPriceListClientText and
        /// LayoutGroupClientText.
        /// </summary>
        public static string Name { get { return Torlatec.ClientTools.Localization.lookup("Name"); } }
        public static string NoneBankDayAction { get { return Torlatec.ClientTools.Localization.lookup("NoneBankDayAction"); } }
        public static string PaymentFormat { get { return Torlatec.ClientTools.Localization.lookup("PaymentFormat"); } }
        /// <summary>
        /// The key and the property share this exact spelling, and a Display Name that refers to it
        /// must use the same letters.
        /// </summary>
        public static string RecievedDefaultInterestAccount { get { return Torlatec.ClientTools.Localization.lookup("RecievedDefaultInterestAccount"); } }
        public static string TestMarked { get { return Torlatec.ClientTools.Localization.lookup("TestMarked"); } }
        public static string UseDebtorAccAsMandate { get { return Torlatec.ClientTools.Localization.lookup("UseDebtorAccAsMandate"); } }
    }
}
