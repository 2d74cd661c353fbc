/*
 * Supplies localized field and column labels as static string properties. Every getter calls
 * Localization.lookup on each read and caches nothing, so the text follows the current language.
 * Many labels are composed from two looked-up keys with Localization.ConcatParenthesis: a base
 * term plus a qualifier such as a VAT region or the inventory journal. Display attributes
 * elsewhere name these properties by string with ResourceType set to this class, for example the
 * Factor label on the duty group line amount. Renaming a property therefore breaks those labels
 * without a compile error.
 */
using Torlatec.ClientTools.Util;
namespace Torlatec.ClientTools.DataModel
{
    public class InvGroupText
    {
        /// <summary>
        /// Name and Group call lookup through the fully qualified
        /// Torlatec.ClientTools.Localization, while the rest of the class uses the short name
        /// Localization.
        /// </summary>
        public static string Name { get { return Torlatec.ClientTools.Localization.lookup("Name"); } }
        public static string Group { get { return Torlatec.ClientTools.Localization.lookup("Group"); } }

        /// <summary>
        /// The WIP labels pair a cost category (Labour, Outlay, Materials, Adjustment) with either
        /// PostWIP or OffsetAccount. This gives one posting label and one offset label per
        /// category.
        /// </summary>
        public static string WorkInProgress { get { return Localization.ConcatParenthesis(Localization.lookup("Labour"), Localization.lookup("PostWIP")); } }
        public static string WorkInProgressOffset { get { return Localization.ConcatParenthesis(Localization.lookup("Labour"), Localization.lookup("OffsetAccount")); } }
        public static string Outlay { get { return Localization.ConcatParenthesis(Localization.lookup("Outlay"), Localization.lookup("PostWIP")); } }
        public static string OutlayOffset { get { return Localization.ConcatParenthesis(Localization.lookup("Outlay"), Localization.lookup("OffsetAccount")); } }
        public static string Materials { get { return Localization.ConcatParenthesis(Localization.lookup("Materials"), Localization.lookup("PostWIP")); } }
        public static string MaterialsOffset { get { return Localization.ConcatParenthesis(Localization.lookup("Materials"), Localization.lookup("OffsetAccount")); } }

        public static string Adjustment { get { return Localization.ConcatParenthesis(Localization.lookup("Adjustment"), Localization.lookup("PostWIP")); } }
        public static string AdjustmentOffset { get { return Localization.ConcatParenthesis(Localization.lookup("Adjustment"), Localization.lookup("OffsetAccount")); } }
        /// <summary>
        /// InvoiceAdjustment is the bare key, unlike its offset counterpart below and the other WIP
        /// labels, which all add a qualifier.
        /// </summary>
        public static string InvoiceAdjustment { get { return Localization.lookup("InvoiceAdjustment"); } }
        public static string InvoiceAdjustmentOffset { get { return Localization.ConcatParenthesis(Localization.lookup("InvoiceAdjustment"), Localization.lookup("OffsetAccount")); } }
        /// <summary>
        /// PostWIP alone, the same key that serves as qualifier in the WIP posting labels above.
        /// </summary>
        public static string PostWIP { get { return Localization.lookup("PostWIP"); } }

        #region SalesAccount
        /// <summary>
        /// The five revenue labels differ only in the qualifier. No suffix means Domestic, then 1
        /// is EUMember, 2 is Abroad, 3 is NoVATRegistration and 4 is ExemptVat. The purchase, cost,
        /// VAT and VAT operation groups below keep this same suffix-to-qualifier order.
        /// </summary>
        public static string RevenueAccount { get { return Localization.ConcatParenthesis(Localization.lookup("SalesAccount"), Localization.lookup("Domestic")); } }
        public static string RevenueAccount1 { get { return Localization.ConcatParenthesis(Localization.lookup("SalesAccount"), Localization.lookup("EUMember")); } }
        public static string RevenueAccount2 { get { return Localization.ConcatParenthesis(Localization.lookup("SalesAccount"), Localization.lookup("Abroad")); } }
        public static string RevenueAccount3 { get { return Localization.ConcatParenthesis(Localization.lookup("SalesAccount"), Localization.lookup("NoVATRegistration")); } }
        public static string RevenueAccount4 { get { return Localization.ConcatParenthesis(Localization.lookup("SalesAccount"), Localization.lookup("ExemptVat")); } }
        #endregion

        #region PurchaseAccount
        /// <summary>
        /// Purchase account labels, with suffixes in the same order as the revenue labels.
        /// </summary>
        public static string PurchaseAccount { get { return Localization.ConcatParenthesis(Localization.lookup("PurchaseAccount"), Localization.lookup("Domestic")); } }
        public static string PurchaseAccount1 { get { return Localization.ConcatParenthesis(Localization.lookup("PurchaseAccount"), Localization.lookup("EUMember")); } }
        public static string PurchaseAccount2 { get { return Localization.ConcatParenthesis(Localization.lookup("PurchaseAccount"), Localization.lookup("Abroad")); } }
        public static string PurchaseAccount3 { get { return Localization.ConcatParenthesis(Localization.lookup("PurchaseAccount"), Localization.lookup("NoVATRegistration")); } }
        public static string PurchaseAccount4 { get { return Localization.ConcatParenthesis(Localization.lookup("PurchaseAccount"), Localization.lookup("ExemptVat")); } }
        #endregion

        #region CostAccount
        /// <summary>
        /// Cost labels number the domestic variant 0 instead of leaving it unsuffixed. CostAccount
        /// below is the plain key with no qualifier.
        /// </summary>
        public static string CostAccount0 { get { return Localization.ConcatParenthesis(Localization.lookup("AccountTypeCostOfGoods"), Localization.lookup("Domestic")); } }
        public static string CostAccount1 { get { return Localization.ConcatParenthesis(Localization.lookup("AccountTypeCostOfGoods"), Localization.lookup("EUMember")); } }
        public static string CostAccount2 { get { return Localization.ConcatParenthesis(Localization.lookup("AccountTypeCostOfGoods"), Localization.lookup("Abroad")); } }
        public static string CostAccount3 { get { return Localization.ConcatParenthesis(Localization.lookup("AccountTypeCostOfGoods"), Localization.lookup("NoVATRegistration")); } }
        public static string CostAccount4 { get { return Localization.ConcatParenthesis(Localization.lookup("AccountTypeCostOfGoods"), Localization.lookup("ExemptVat")); } }
        public static string CostAccount { get { return Localization.lookup("AccountTypeCostOfGoods"); } }
        #endregion
        /// <summary>
        /// Property names and lookup keys differ here and below: InvAccount reads InventoryIssue,
        /// LossProfit reads ProfitLoss and Revaluation reads InvRevaluation. Attributes must use
        /// the property name, not the key.
        /// </summary>
        public static string InvAccount { get { return Localization.lookup("InventoryIssue"); } }

        /// <summary>
        /// InvReceipt is qualified with the inventory journal term.
        /// </summary>
        public static string InvReceipt { get { return Localization.ConcatParenthesis(Localization.lookup("InvReceipt"), Localization.lookup("InvJournal")); } }
        public static string LossProfit { get { return Localization.lookup("ProfitLoss"); } }
        public static string Revaluation { get { return Localization.lookup("InvRevaluation"); } }

        #region SalesVat
        /// <summary>
        /// Sales VAT labels, qualified per region in the shared suffix order.
        /// </summary>
        public static string SalesVat { get { return Localization.ConcatParenthesis(Localization.lookup("SalesVAT"), Localization.lookup("Domestic")); } }
        public static string SalesVat1 { get { return Localization.ConcatParenthesis(Localization.lookup("SalesVAT"), Localization.lookup("EUMember")); } }
        public static string SalesVat2 { get { return Localization.ConcatParenthesis(Localization.lookup("SalesVAT"), Localization.lookup("Abroad")); } }
        public static string SalesVat3 { get { return Localization.ConcatParenthesis(Localization.lookup("SalesVAT"), Localization.lookup("NoVATRegistration")); } }
        public static string SalesVat4 { get { return Localization.ConcatParenthesis(Localization.lookup("SalesVAT"), Localization.lookup("ExemptVat")); } }
        #endregion

        #region PurchaseVat
        /// <summary>
        /// Purchase VAT labels, in the same suffix order.
        /// </summary>
        public static string PurchaseVat { get { return Localization.ConcatParenthesis(Localization.lookup("PurchaseVAT"), Localization.lookup("Domestic")); } }
        public static string PurchaseVat1 { get { return Localization.ConcatParenthesis(Localization.lookup("PurchaseVAT"), Localization.lookup("EUMember")); } }
        public static string PurchaseVat2 { get { return Localization.ConcatParenthesis(Localization.lookup("PurchaseVAT"), Localization.lookup("Abroad")); } }
        public static string PurchaseVat3 { get { return Localization.ConcatParenthesis(Localization.lookup("PurchaseVAT"), Localization.lookup("NoVATRegistration")); } }
        public static string PurchaseVat4 { get { return Localization.ConcatParenthesis(Localization.lookup("PurchaseVAT"), Localization.lookup("ExemptVat")); } }
        #endregion

        #region Vat op
        /// <summary>
        /// Sales and purchase VAT operation labels build identical text from the VatOperation key.
        /// Only the property name tells a sales column from a purchase column.
        /// </summary>
        public static string SalesVatOpr { get { return Localization.ConcatParenthesis(Localization.lookup("VatOperation"), Localization.lookup("Domestic")); } }
        public static string SalesVatOpr1 { get { return Localization.ConcatParenthesis(Localization.lookup("VatOperation"), Localization.lookup("EUMember")); } }
        public static string SalesVatOpr2 { get { return Localization.ConcatParenthesis(Localization.lookup("VatOperation"), Localization.lookup("Abroad")); } }
        public static string SalesVatOpr3 { get { return Localization.ConcatParenthesis(Localization.lookup("VatOperation"), Localization.lookup("NoVATRegistration")); } }
        public static string SalesVatOpr4 { get { return Localization.ConcatParenthesis(Localization.lookup("VatOperation"), Localization.lookup("ExemptVat")); } }

        public static string PurchaseVatOpr { get { return Localization.ConcatParenthesis(Localization.lookup("VatOperation"), Localization.lookup("Domestic")); } }
        public static string PurchaseVatOpr1 { get { return Localization.ConcatParenthesis(Localization.lookup("VatOperation"), Localization.lookup("EUMember")); } }
        public static string PurchaseVatOpr2 { get { return Localization.ConcatParenthesis(Localization.lookup("VatOperation"), Localization.lookup("Abroad")); } }
        public static string PurchaseVatOpr3 { get { return Localization.ConcatParenthesis(Localization.lookup("VatOperation"), Localization.lookup("NoVATRegistration")); } }
        public static string PurchaseVatOpr4 { get { return Localization.ConcatParenthesis(Localization.lookup("VatOperation"), Localization.lookup("ExemptVat")); } }

        /// <summary>
        /// BOM labels; BomIncreaseValue reads the IncreaseOfStockValue key.
        /// </summary>
        public static string BomIssue { get { return Localization.lookup("BomIssue"); } }
        public static string BomReceipt { get { return Localization.lookup("BomReceipt"); } }
        public static string BomIncreaseValue { get { return Localization.lookup("IncreaseOfStockValue"); } }
        /// <summary>
        /// JournalOffset reverses the usual order, using OffsetAccount as the base term and the
        /// inventory journal as the qualifier.
        /// </summary>
        public static string JournalOffset { get { return Localization.ConcatParenthesis(Localization.lookup("OffsetAccount"), Localization.lookup("InvJournal")); } }
        #endregion

        /// <summary>
        /// Single-key labels for posting cost of goods sold on services and for purchase profit and
        /// loss, each looked up under a key equal to its property name.
        /// </summary>
        public static string PostCostOfGoodSoldOnService { get { return Localization.lookup("PostCostOfGoodSoldOnService"); } }
        public static string ProfitLossPurchase { get { return Localization.lookup("ProfitLossPurchase"); } }

        #region inv convertunit
        /// <summary>
        /// Unit conversion labels. FromTo and ToFrom return the plain From and To terms, and Factor
        /// is also used by the duty group line amount.
        /// </summary>
        public static string Factor { get { return Localization.lookup("Factor"); } }
        public static string FromUnit { get { return Localization.lookup("FromUnit"); } }
        public static string ToUnit { get { return Localization.lookup("ToUnit"); } }
        public static string FromTo { get { return Localization.lookup("From"); } }
        public static string ToFrom { get { return Localization.lookup("To"); } }
        #endregion
    }
}
