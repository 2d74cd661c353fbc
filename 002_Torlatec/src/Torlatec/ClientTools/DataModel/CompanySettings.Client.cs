/*
 * Supplies localized captions for company settings, for use as a DisplayAttribute ResourceType.
 * Each static property returns the current text from Localization.lookup, and most wrap a single
 * key. Two of them combine several lookups into one caption.
 */
using System;
using Torlatec.DataModel;
using System.ComponentModel.DataAnnotations;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// The class is not static, but DisplayAttribute uses only its static properties and finds them
    /// by property name. Several names differ from the keys they look up, such as VoucherSerie
    /// reading DebtorVoucherSerie and SalesOffer reading Offer, so attributes must name the
    /// property, not the key.
    /// </summary>
    public class CompanySettingsClientText
    {
        public static string VoucherSerie { get { return Torlatec.ClientTools.Localization.lookup("DebtorVoucherSerie"); } }
        public static string UseVoucherAsInvoice { get { return Torlatec.ClientTools.Localization.lookup("InvoiceEQVoucher"); } }
        public static string InventoryJournalSerie { get { return Torlatec.ClientTools.Localization.lookup("InvJournal"); } }
        public static string TMJournalVoucherSerie { get { return Torlatec.ClientTools.Localization.lookup("TimeRegistration"); } }
        public static string ProjectOrderVoucherSerie { get { return Torlatec.ClientTools.Localization.lookup("ProjectOrders"); } }
        public static string SalesOrder { get { return Torlatec.ClientTools.Localization.lookup("SalesOrder"); } }
        public static string PurchaseOrder { get { return Torlatec.ClientTools.Localization.lookup("PurchaseOrder"); } }
        public static string SalesOffer { get { return Torlatec.ClientTools.Localization.lookup("Offer"); } }
        public static string SalesInvoice { get { return Torlatec.ClientTools.Localization.lookup("Invoice"); } }
        /// <summary>
        /// RoundingStart and RoundingStop reuse the general TimeFrom and TimeTo texts.
        /// </summary>
        public static string RoundingStart { get { return Torlatec.ClientTools.Localization.lookup("TimeFrom"); } }
        public static string RoundingStop { get { return Torlatec.ClientTools.Localization.lookup("TimeTo"); } }
        public static string GDPRjoinDebtor { get { return Torlatec.ClientTools.Localization.lookup("GDPRjoinDebtor"); } }
        public static string GDPRjoinCreditor { get { return Torlatec.ClientTools.Localization.lookup("GDPRjoinCreditor"); } }
        public static string GDPRYears { get { return Torlatec.ClientTools.Localization.lookup("Years"); } }
        public static string AutoGDPR { get { return Torlatec.ClientTools.Localization.lookup("AutoGDPR"); } }
        public static string PackNote { get { return Torlatec.ClientTools.Localization.lookup("PackNote"); } }
        public static string ProductionOrder { get { return Torlatec.ClientTools.Localization.lookup("ProductionOrder"); } }
        public static string OrgNumber { get { return Torlatec.ClientTools.Localization.lookup("OrgNumber"); } }
        public static string MaxPennyDif { get { return Torlatec.ClientTools.Localization.lookup("MaxPennyDif"); } }
        public static string ProjectDimFromTrans { get { return Torlatec.ClientTools.Localization.lookup("ProjectDimFromTrans"); } }
        /// <summary>
        /// Unqualified Localization resolves to Torlatec.ClientTools.Localization through the
        /// enclosing namespace. Two lookups fill "{0} ({1})": if they returned "Item number" and
        /// "Zero invoice", the caption would be "Item number (Zero invoice)".
        /// </summary>
        public static string ZeroInvoiceItem { get { return string.Format("{0} ({1})", Localization.lookup("ItemNumber"), Localization.lookup("ZeroInvoice")); } }
        /// <summary>
        /// The EmailForOBJ text is itself the format string, and the Approval text fills its {0}. A
        /// translation without that placeholder drops the Approval text, and a malformed one makes
        /// string.Format throw FormatException.
        /// </summary>
        public static string ApproveSMTP { get { return String.Format(Localization.lookup("EmailForOBJ"), Localization.lookup("Approval")); } }
    }
}
