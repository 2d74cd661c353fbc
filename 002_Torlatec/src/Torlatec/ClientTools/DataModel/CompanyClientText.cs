/*
 * Supplies display labels for company fields as static read-only string properties. Each getter
 * asks Localization.lookup for one or more keys. Most return that text unchanged, but some join
 * several texts with fixed separators or use one text as a string.Format pattern for another. The
 * shape, public static string properties, is one a DisplayAttribute ResourceType can read by name.
 */
#pragma warning disable 1591 // Missing XML comments for publicly visible type or member

namespace Torlatec.ClientTools.DataModel
{
    using Torlatec.ClientTools;
    /// <summary>
    /// Holds no state: every property is a static getter that calls Localization.lookup again on
    /// each read, so nothing in this class caches text and no instance is needed.
    /// </summary>
    public class CompanyClientText
    {
        public static string CompanyName { get { return Localization.lookup("CompanyName"); } }
        /// <summary>
        /// Key and property name differ here (NationalityKey for Country), as they do for several
        /// others below, so trace a label by its key string rather than by the property name.
        /// </summary>
        public static string Country { get { return Localization.lookup("NationalityKey"); } }
        public static string Currency { get { return Localization.lookup("Currency"); } }
        /// <summary>
        /// Builds the label from the Address text plus a fixed suffix; if lookup returns "Address",
        /// Address1 reads "Address 1", and the same key serves Address2 and Address3 with only the
        /// digit changed.
        /// </summary>
        public static string Address1 { get { return Localization.lookup("Address") + " 1"; } }
        public static string Address2 { get { return Localization.lookup("Address") + " 2"; } }
        public static string Address3 { get { return Localization.lookup("Address") + " 3"; } }
        /// <summary>
        /// Uses the EmailForOBJ text as a composite format string and puts the PhysicalVouchers
        /// text in its {0} slot; if the format text has no {0} the second text is dropped, and a
        /// malformed brace in it makes string.Format throw FormatException.
        /// </summary>
        public static string ScanEmail { get { return string.Format(Localization.lookup("EmailForOBJ"), Localization.lookup("PhysicalVouchers")); } }
        public static string CompanyRegNo { get { return Localization.lookup("CompanyRegNo"); } }
        public static string BankGiro { get { return Localization.lookup("BankGiro"); } }
        public static string BankPart1 { get { return Localization.lookup("Regnr"); } }
        public static string BankAccount { get { return Localization.lookup("BankAccount"); } }
        public static string SWIFT { get { return Localization.lookup("SWIFT"); } }
        public static string IBAN { get { return Localization.lookup("IBAN"); } }
        public static string Phone { get { return Localization.lookup("PhoneNo"); } }
        public static string Created { get { return Localization.lookup("Created"); } }
        public static string CompanyId { get { return Localization.lookup("CompanyId"); } }
        public static string Deleted { get { return Localization.lookup("Deleted"); } }
        public static string ContractId { get { return Localization.lookup("AgreementId"); } }
        public static string DoInvoice { get { return Localization.lookup("DoInvoice"); } }
        public static string Deactivate { get { return Localization.lookup("Deactivate"); } }
        /// <summary>
        /// Joins two lookups with a literal dot, so with texts "Deactivate" and "Date" the label is
        /// "Deactivate.Date"; it shares the Deactivate key with the property above.
        /// </summary>
        public static string Deactivated { get { return Localization.lookup("Deactivate") + "." + Localization.lookup("Date"); } }
        public static string LogTableChanges { get { return Localization.lookup("LogTableChanges"); } }
        public static string DebtorAccountLen { get { return Localization.lookup("DebtorAccountLen"); } }
        public static string OwnerId { get { return Localization.lookup("OwnerId"); } }
        public static string PaymentCodeOption { get { return Localization.lookup("PaymentCode"); } }
        public static string LastInvoice { get { return Localization.lookup("LastInvoice"); } }
        public static string ResellerAccess { get { return Localization.lookup("ResellerAccess"); } }
        public static string CompanyType { get { return Localization.lookup("Type"); } }
        public static string ConvertedFrom { get { return Localization.lookup("ConvertedFrom"); } }
        /// <summary>
        /// Only the Number part is looked up; the DUNS- prefix is fixed, giving "DUNS-Number" when
        /// lookup returns "Number".
        /// </summary>
        public static string Duns { get { return "DUNS-" + Localization.lookup("Number"); } }
        public static string BankCompanyId { get { return Localization.lookup("CustomerId"); } }
        public static string SetQtyToOne { get { return Localization.lookup("SetQtyToOne"); } }
        public static string AllowMinusDebCre { get { return Localization.lookup("AllowMinusDebCre"); } }
        /// <summary>
        /// Shares the EditOBJ format with the next property, which fills the slot with Received
        /// instead of Delivered, so changing the EditOBJ text changes both labels.
        /// </summary>
        public static string OrderLineEditDelivered { get { return string.Format(Localization.lookup("EditOBJ"), Localization.lookup("Delivered")); } }
        public static string PurchaseLineEditDelivered { get { return string.Format(Localization.lookup("EditOBJ"), Localization.lookup("Received")); } }
        /// <summary>
        /// Two-part label: the StockCounting text, a colon and a space, then LoadOBJ formatted with
        /// the Variants text, e.g. "Stock counting: Load Variants" if LoadOBJ were "Load {0}".
        /// </summary>
        public static string LoadVariantsInCounting { get { return Localization.lookup("StockCounting") + ": " + string.Format(Localization.lookup("LoadOBJ"), Localization.lookup("Variants")); } }
        public static string InvoiceAccountOnInvTrans { get { return Localization.lookup("AccountOnStockTrans"); } }
        public static string BackupFrom { get { return Localization.lookup("BackupFrom"); } }
        /// <summary>
        /// Formats the CheckObj text with the EAN text in its {0} slot.
        /// </summary>
        public static string Checkean { get { return string.Format(Localization.lookup("CheckObj"), Localization.lookup("EAN")); } }
        public static string OnHandScreenInOrder { get { return Localization.lookup("OnHandScreenInOrder"); } }
        public static string AutoSettlement { get { return Localization.lookup("AutoSettlement"); } }
        public static string RestateCostPerLocation { get { return Localization.lookup("RestateCostPerLocation"); } }
        public static string UpdateCostOnPurchase { get { return Localization.lookup("UpdateCostOnPurchase"); } }
        public static string NumberOfDimensions { get { return Localization.lookup("Dimensions"); } }
        public static string BankName { get { return Localization.lookup("BankName"); } }
        public static string Director { get { return Localization.lookup("Director"); } }
        public static string Chairman { get { return Localization.lookup("Chairman"); } }
        public static string VatNumber { get { return Localization.lookup("VATNumber"); } }
        public static string CreditorIdNumber { get { return Localization.lookup("CreditorIdNumber"); } }
        public static string Email { get { return Localization.lookup("Email"); } }
        public static string Fax { get { return Localization.lookup("Fax"); } }
        public static string Court { get { return Localization.lookup("Court"); } }
        public static string NegativStock { get { return Localization.lookup("NegativStock"); } }
        public static string BlockSendEmail { get { return Localization.lookup("BlockSendEmail"); } }
        public static string InvoiceUseQtyNow { get { return Localization.lookup("InvoiceUseQtyNow"); } }
        /// <summary>
        /// This variant reads key CreditorUseQtyNow, not a key named after the property.
        /// </summary>
        public static string InvoiceUseQtyNowCre { get { return Localization.lookup("CreditorUseQtyNow"); } }
        public static string InvoiceShowEmptyLines { get { return Localization.lookup("InvoiceShowEmptyLines"); } }
        public static string PacknoteShowEmptyLines { get { return Localization.lookup("PacknoteShowEmptyLines"); } }
        public static string UseActualCostPrice { get { return Localization.lookup("UseActualCostPrice"); } }
        public static string UseQtyInLedger { get { return Localization.lookup("UseQtyInLedger"); } }
        public static string UseVatOperation { get { return Localization.lookup("UseVatOperation"); } }
        public static string UseUnrealizedVat { get { return Localization.lookup("UnrealizedVat"); } }
        public static string ClientId { get { return Localization.lookup("ClientId"); } }
        public static string StartupUrl { get { return Localization.lookup("StartPage"); } }
        /// <summary>
        /// Joins the Vat and Period texts with one space, e.g. "Vat Period".
        /// </summary>
        public static string VatPeriod { get { return Localization.lookup("Vat") + " " + Localization.lookup("Period"); } }
        public static string SetupSizes { get { return Localization.lookup("SetupSizes"); } }
        public static string ApproveSalesOrders { get { return Localization.lookup("ApproveSalesOrders"); } }
        public static string ApprovePurchaseOrders { get { return Localization.lookup("ApprovePurchaseOrders"); } }
        public static string Accountant { get { return Localization.lookup("Accountant"); } }
        public static string DimFromProject { get { return Localization.lookup("DimFromProject"); } }
        public static string OIOUBLSendOnServer { get { return Localization.lookup("OIOUBLSendOnServer"); } }
        public static string ApprovalReminders { get { return Localization.lookup("ApprovalReminders"); } }
        public static string AllowDocumentGuid { get { return Localization.lookup("AllowDocumentGuid"); } }
        /// <summary>
        /// Each of the three WebLink labels uses its own numbered key, unlike the Address labels,
        /// which share one key and append the digit.
        /// </summary>
        public static string WebLink0 { get { return Localization.lookup("WebLink0"); } }
        public static string WebLink1 { get { return Localization.lookup("WebLink1"); } }
        public static string WebLink2 { get { return Localization.lookup("WebLink2"); } }
        public static string MobilePay { get { return Localization.lookup("MobilePay"); } }
        public static string ForwardEmail { get { return Localization.lookup("ForwardEmail"); } }
        public static string UpdateDeliveryDate { get { return Localization.lookup("UpdateDeliveryDate"); } }
        /// <summary>
        /// This and the next two properties share the UseOBJ format and differ only in the text put
        /// into its slot, so editing UseOBJ changes all three labels.
        /// </summary>
        public static string ProjShowPctAcontoInvoice { get { return string.Format(Localization.lookup("UseOBJ"), Localization.lookup("CompletionPct")); } }
        public static string ProjZeroInvoice { get { return string.Format(Localization.lookup("UseOBJ"), Localization.lookup("ZeroInvoice")); } }
        public static string ProjOrderInvoice { get { return string.Format(Localization.lookup("UseOBJ"), Localization.lookup("OrderInvoice")); } }
    }
}
#pragma warning restore 1591
