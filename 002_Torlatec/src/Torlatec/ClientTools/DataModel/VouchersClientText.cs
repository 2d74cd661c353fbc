/*
 * Gives display attributes their voucher captions: an attribute naming, say, Approver1Name is
 * resolved to that getter, which looks up the key Approver1Name in the current language. No value
 * is kept between calls, so switching language takes effect on the next read.
 */
namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Static label texts. Display attributes that name ResourceType VouchersClientText resolve their Name
    /// to a property here. Each read does a fresh Localization lookup, so labels follow the current
    /// language.
    /// </summary>
    public static class VouchersClientText
    {
        /// <summary>
        /// Keys run in alphabetical order, as in the other caption classes; inserting new ones in
        /// place keeps the list easy to scan.
        /// </summary>
        public static string Action { get { return Torlatec.ClientTools.Localization.lookup("Action"); } }
        public static string Amount { get { return Torlatec.ClientTools.Localization.lookup("Amount"); } }
        /// <summary>
        /// Approved and Approved2 have no Approved1 key; the first caption sits under the bare
        /// name.
        /// </summary>
        public static string Approved { get { return Torlatec.ClientTools.Localization.lookup("Approved"); } }
        public static string Approved2 { get { return Torlatec.ClientTools.Localization.lookup("Approved2"); } }
        public static string ApprovedOn1 { get { return Torlatec.ClientTools.Localization.lookup("ApprovedOn1"); } }
        public static string ApprovedOn2 { get { return Torlatec.ClientTools.Localization.lookup("ApprovedOn2"); } }
        /// <summary>
        /// Approver, Approver1 and Approver2 are three separate keys, each with a matching Name key
        /// below it, so all six captions are translated one by one.
        /// </summary>
        public static string Approver { get { return Torlatec.ClientTools.Localization.lookup("Approver"); } }
        public static string Approver1 { get { return Torlatec.ClientTools.Localization.lookup("Approver1"); } }
        public static string Approver1Name { get { return Torlatec.ClientTools.Localization.lookup("Approver1Name"); } }
        public static string Approver2 { get { return Torlatec.ClientTools.Localization.lookup("Approver2"); } }
        public static string Approver2Name { get { return Torlatec.ClientTools.Localization.lookup("Approver2Name"); } }
        public static string ApproverName { get { return Torlatec.ClientTools.Localization.lookup("ApproverName"); } }
        public static string Content { get { return Torlatec.ClientTools.Localization.lookup("Content"); } }
        public static string CostAccount { get { return Torlatec.ClientTools.Localization.lookup("CostAccount"); } }
        public static string CostAccountName { get { return Torlatec.ClientTools.Localization.lookup("CostAccountName"); } }
        /// <summary>
        /// CreateDate is the same key UserNotesClientText.CreateDate reads, so both show one text.
        /// </summary>
        public static string CreateDate { get { return Torlatec.ClientTools.Localization.lookup("CreateDate"); } }
        public static string CreditorAccount { get { return Torlatec.ClientTools.Localization.lookup("CreditorAccount"); } }
        public static string CreditorName { get { return Torlatec.ClientTools.Localization.lookup("CreditorName"); } }
        public static string DocumentDate { get { return Torlatec.ClientTools.Localization.lookup("DocumentDate"); } }
        public static string Envelope { get { return Torlatec.ClientTools.Localization.lookup("Envelope"); } }
        /// <summary>
        /// Fileextension keeps its lower-case e in both property and key, and an attribute must
        /// name it with that spelling.
        /// </summary>
        public static string Fileextension { get { return Torlatec.ClientTools.Localization.lookup("Fileextension"); } }
        public static string Folder { get { return Torlatec.ClientTools.Localization.lookup("Folder"); } }
        public static string InEnvelope { get { return Torlatec.ClientTools.Localization.lookup("InEnvelope"); } }
        public static string InJournal { get { return Torlatec.ClientTools.Localization.lookup("InJournal"); } }
        public static string Note { get { return Torlatec.ClientTools.Localization.lookup("Note"); } }
        /// <summary>
        /// PayAccount and PayAccountName, like CostAccount and CostAccountName, split an account
        /// and its name caption into two keys.
        /// </summary>
        public static string PayAccount { get { return Torlatec.ClientTools.Localization.lookup("PayAccount"); } }
        public static string PayAccountName { get { return Torlatec.ClientTools.Localization.lookup("PayAccountName"); } }
        public static string PaymentDate { get { return Torlatec.ClientTools.Localization.lookup("PaymentDate"); } }
        public static string PaymentId { get { return Torlatec.ClientTools.Localization.lookup("PaymentId"); } }
        public static string PaymentMethod { get { return Torlatec.ClientTools.Localization.lookup("PaymentMethod"); } }
        public static string PostingDate { get { return Torlatec.ClientTools.Localization.lookup("PostingDate"); } }
        public static string PurchaseNumber { get { return Torlatec.ClientTools.Localization.lookup("PurchaseNumber"); } }
        public static string Reference { get { return Torlatec.ClientTools.Localization.lookup("Reference"); } }
        /// <summary>
        /// RowId reads a caption under the key RowId; it only labels a column and gives no row id.
        /// </summary>
        public static string RowId { get { return Torlatec.ClientTools.Localization.lookup("RowId"); } }
        public static string Sender { get { return Torlatec.ClientTools.Localization.lookup("Sender"); } }
        public static string Sent { get { return Torlatec.ClientTools.Localization.lookup("Sent"); } }
        /// <summary>
        /// SentToBilagscan is taken as it stands, key included.
        /// </summary>
        public static string SentToBilagscan { get { return Torlatec.ClientTools.Localization.lookup("SentToBilagscan"); } }
        public static string Size { get { return Torlatec.ClientTools.Localization.lookup("Size"); } }
        public static string Text { get { return Torlatec.ClientTools.Localization.lookup("Text"); } }
        /// <summary>
        /// UserLogidId is spelled the same in property and key; changing the spelling in only one
        /// place breaks either attribute resolution or the lookup.
        /// </summary>
        public static string UserLogidId { get { return Torlatec.ClientTools.Localization.lookup("UserLogidId"); } }
        /// <summary>
        /// UserName is also read by UserNotesClientText, so both share one caption.
        /// </summary>
        public static string UserName { get { return Torlatec.ClientTools.Localization.lookup("UserName"); } }
        /// <summary>
        /// VoucherAttachment closes the list, and its getter works like every other one here.
        /// </summary>
        public static string VoucherAttachment { get { return Torlatec.ClientTools.Localization.lookup("VoucherAttachment"); } }
    }
}
