namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Static label texts. Display attributes that name ResourceType LayoutGroupClientText resolve their Name
    /// to a property here. Each read does a fresh Localization lookup, so labels follow the current
    /// language.
    /// </summary>
    public static class LayoutGroupClientText
    {
        /// <summary>
        /// Display attributes resolve a label through the property name, so a rename breaks
        /// attributes naming it; the lookup key is the same string as the name.
        /// </summary>
        public static string BankAccount { get { return Torlatec.ClientTools.Localization.lookup("BankAccount"); } }
        public static string BankGiro { get { return Torlatec.ClientTools.Localization.lookup("BankGiro"); } }
        /// <summary>
        /// Cur variants such as CollectionCurRep are separate keys, not derived from CollectionRep.
        /// </summary>
        public static string CollectionCurRep { get { return Torlatec.ClientTools.Localization.lookup("CollectionCurRep"); } }
        public static string CollectionEmail { get { return Torlatec.ClientTools.Localization.lookup("CollectionEmail"); } }
        public static string CollectionRep { get { return Torlatec.ClientTools.Localization.lookup("CollectionRep"); } }
        /// <summary>
        /// Most document types appear as a base label plus Email and Rep variants, each a separate
        /// key looked up on its own.
        /// </summary>
        public static string Creditnote { get { return Torlatec.ClientTools.Localization.lookup("Creditnote"); } }
        public static string CreditnoteEmail { get { return Torlatec.ClientTools.Localization.lookup("CreditnoteEmail"); } }
        public static string CreditnoteRep { get { return Torlatec.ClientTools.Localization.lookup("CreditnoteRep"); } }
        public static string InterestNoteCurRep { get { return Torlatec.ClientTools.Localization.lookup("InterestNoteCurRep"); } }
        public static string InterestNoteEmail { get { return Torlatec.ClientTools.Localization.lookup("InterestNoteEmail"); } }
        public static string InterestNoteRep { get { return Torlatec.ClientTools.Localization.lookup("InterestNoteRep"); } }
        public static string Invoice { get { return Torlatec.ClientTools.Localization.lookup("Invoice"); } }
        public static string InvoiceEmail { get { return Torlatec.ClientTools.Localization.lookup("InvoiceEmail"); } }
        public static string InvoiceRep { get { return Torlatec.ClientTools.Localization.lookup("InvoiceRep"); } }
        /// <summary>
        /// Name is also used by other label classes and yields the same text.
        /// </summary>
        public static string Name { get { return Torlatec.ClientTools.Localization.lookup("Name"); } }
        public static string Offer { get { return Torlatec.ClientTools.Localization.lookup("Offer"); } }
        public static string OfferEmail { get { return Torlatec.ClientTools.Localization.lookup("OfferEmail"); } }
        public static string OfferRep { get { return Torlatec.ClientTools.Localization.lookup("OfferRep"); } }
        public static string OrderConfirmation { get { return Torlatec.ClientTools.Localization.lookup("OrderConfirmation"); } }
        public static string OrderConfirmationEmail { get { return Torlatec.ClientTools.Localization.lookup("OrderConfirmationEmail"); } }
        public static string OrderConfirmationRep { get { return Torlatec.ClientTools.Localization.lookup("OrderConfirmationRep"); } }
        public static string Packnote { get { return Torlatec.ClientTools.Localization.lookup("Packnote"); } }
        public static string PacknoteEmail { get { return Torlatec.ClientTools.Localization.lookup("PacknoteEmail"); } }
        public static string PacknoteRep { get { return Torlatec.ClientTools.Localization.lookup("PacknoteRep"); } }
        /// <summary>
        /// Only the Rep key exists for SalesPickingList in this class.
        /// </summary>
        public static string SalesPickingListRep { get { return Torlatec.ClientTools.Localization.lookup("SalesPickingListRep"); } }
        public static string StatementCurEmail { get { return Torlatec.ClientTools.Localization.lookup("StatementCurEmail"); } }
        public static string StatementCurRep { get { return Torlatec.ClientTools.Localization.lookup("StatementCurRep"); } }
        public static string StatementEmail { get { return Torlatec.ClientTools.Localization.lookup("StatementEmail"); } }
        /// <summary>
        /// Properties are in alphabetical order; order has no effect on lookup.
        /// </summary>
        public static string StatementRep { get { return Torlatec.ClientTools.Localization.lookup("StatementRep"); } }
    }
}
