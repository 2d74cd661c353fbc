/*
 * Supplies localized captions for inventory transaction and summary columns. Each static property
 * runs Localization.lookup on every read and returns the resulting text, with no caching in this
 * class. Most properties map one key to one caption, while others join two looked-up words with a
 * space, append an untranslated dimension number, or format one looked-up text into another.
 * DataAnnotations Display attributes that name this class as ResourceType read the static property
 * whose name matches Display.Name, as InvSumClient does for Account and AccountName.
 */
namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Property names are the resource names callers put in Display attributes, so renaming one
    /// breaks any attribute that refers to it by string.
    /// </summary>
    public class InvTransText
    {
        public static string Account { get { return Torlatec.ClientTools.Localization.lookup("Account"); } }
        public static string AccountName { get { return Torlatec.ClientTools.Localization.lookup("AccountName"); } }
        public static string ItemName { get { return Torlatec.ClientTools.Localization.lookup("ItemName"); } }
        public static string MovementType { get { return Torlatec.ClientTools.Localization.lookup("MovementType"); } }
        public static string LineNumber { get { return Torlatec.ClientTools.Localization.lookup("LineNumber"); } }
        public static string LineNo { get { return Torlatec.ClientTools.Localization.lookup("LineNo"); } }
        /// <summary>
        /// Caption built from two separate keys joined with a space in a fixed order, here the
        /// Invoice text followed by the Qty text. The same pattern appears in the other composed
        /// captions.
        /// </summary>
        public static string InvoiceQty { get { return Torlatec.ClientTools.Localization.lookup("Invoice") + " " + Torlatec.ClientTools.Localization.lookup("Qty"); } }
        public static string DB { get { return Torlatec.ClientTools.Localization.lookup("DB"); } }
        public static string InvoiceTotal { get { return Torlatec.ClientTools.Localization.lookup("Invoice") + " " + Torlatec.ClientTools.Localization.lookup("Total"); } }
        public static string CostPrice { get { return Torlatec.ClientTools.Localization.lookup("CostPrice"); } }
        public static string SalesPrice { get { return Torlatec.ClientTools.Localization.lookup("SalesPrice"); } }
        public static string InvoicePrice { get { return Torlatec.ClientTools.Localization.lookup("Invoice") + " " + Torlatec.ClientTools.Localization.lookup("SalesPrice"); } }
        public static string Text { get { return Torlatec.ClientTools.Localization.lookup("Text"); } }
        public static string SalesPriceCur { get { return Torlatec.ClientTools.Localization.lookup("SalesPrice") + " " + Torlatec.ClientTools.Localization.lookup("Currency"); } }
        /// <summary>
        /// The property name and the lookup key differ here (AmountCur), as they do for
        /// DateOnOrder, QtyOrdered, QtyInvoiced and PartOfBOM, so search by key when tracing a
        /// translation.
        /// </summary>
        public static string TotalCur { get { return Torlatec.ClientTools.Localization.lookup("AmountCur"); } }
        public static string DiscountCur { get { return Torlatec.ClientTools.Localization.lookup("DiscountCur"); } }
        public static string CostValue { get { return Torlatec.ClientTools.Localization.lookup("CostValue"); } }
        public static string NetAmount { get { return Torlatec.ClientTools.Localization.lookup("NetAmount"); } }
        public static string DateOnOrder { get { return Torlatec.ClientTools.Localization.lookup("OrderDate"); } }
        public static string WarehouseName { get { return Torlatec.ClientTools.Localization.lookup("WarehouseName"); } }
        public static string CostRestated { get { return Torlatec.ClientTools.Localization.lookup("CostRestated"); } }
        public static string ExpectedDate { get { return Torlatec.ClientTools.Localization.lookup("ExpectedDate"); } }
        public static string Remaining { get { return Torlatec.ClientTools.Localization.lookup("Remaining"); } }
        public static string QtyOrdered { get { return Torlatec.ClientTools.Localization.lookup("Ordered"); } }
        public static string QtyInvoiced { get { return Torlatec.ClientTools.Localization.lookup("Invoiced"); } }
        public static string DebtorGroup { get { return Torlatec.ClientTools.Localization.lookup("DebtorGroup"); } }
        public static string CreditorGroup { get { return Torlatec.ClientTools.Localization.lookup("CreditorGroup"); } }
        public static string InvoiceNetAmount { get { return Torlatec.ClientTools.Localization.lookup("Invoice") + " " + Torlatec.ClientTools.Localization.lookup("NetAmount"); } }
        public static string InvoiceUnit { get { return Torlatec.ClientTools.Localization.lookup("Invoice") + " " + Torlatec.ClientTools.Localization.lookup("Unit"); } }
        /// <summary>
        /// Only the word Dimension is translated; the digits 1 to 5 are appended as literals here
        /// and in the four lines below.
        /// </summary>
        public static string Dimension1Name { get { return Torlatec.ClientTools.Localization.lookup("Dimension") + " 1"; } }
        public static string Dimension2Name { get { return Torlatec.ClientTools.Localization.lookup("Dimension") + " 2"; } }
        public static string Dimension3Name { get { return Torlatec.ClientTools.Localization.lookup("Dimension") + " 3"; } }
        public static string Dimension4Name { get { return Torlatec.ClientTools.Localization.lookup("Dimension") + " 4"; } }
        public static string Dimension5Name { get { return Torlatec.ClientTools.Localization.lookup("Dimension") + " 5"; } }
        /// <summary>
        /// Renders as the JournalPostedId caption followed by the Inventory caption in parentheses.
        /// </summary>
        public static string InvJournalPostedId { get { return string.Format("{0} ({1})", Torlatec.ClientTools.Localization.lookup("JournalPostedId"), Torlatec.ClientTools.Localization.lookup("Inventory")); } }
        public static string CostPosted { get { return Torlatec.ClientTools.Localization.lookup("CostPosted"); } }
        public static string PartOfBOM { get { return Torlatec.ClientTools.Localization.lookup("BOMLine"); } }
        public static string QtyPrice { get { return Torlatec.ClientTools.Localization.lookup("QtyPrice"); } }
        public static string QtyPriceCur { get { return Torlatec.ClientTools.Localization.lookup("QtyPrice") + " " + Torlatec.ClientTools.Localization.lookup("Currency"); } }
        /// <summary>
        /// The translated SumOBJ text is the format string and the CostValue caption fills {0}. A
        /// translation without a placeholder is returned unchanged, and one with unbalanced braces
        /// makes string.Format throw FormatException.
        /// </summary>
        public static string SumCost { get { return string.Format(Torlatec.ClientTools.Localization.lookup("SumOBJ"), Torlatec.ClientTools.Localization.lookup("CostValue")); } }
        /// <summary>
        /// Same SumOBJ pattern as SumCost, with the Qty caption filling the placeholder.
        /// </summary>
        public static string SumQty { get { return string.Format(Torlatec.ClientTools.Localization.lookup("SumOBJ"), Torlatec.ClientTools.Localization.lookup("Qty")); } }
        /// <summary>
        /// Marked and IsMarked read different keys, so each needs its own translation.
        /// </summary>
        public static string Marked { get { return Torlatec.ClientTools.Localization.lookup("Marked"); } }
        public static string IsMarked { get { return Torlatec.ClientTools.Localization.lookup("IsMarked"); } }
        public static string HasSeriaBatch { get { return Torlatec.ClientTools.Localization.lookup("HasSeriaBatch"); } }
        public static string YourItemNumber { get { return Torlatec.ClientTools.Localization.lookup("YourItemNumber"); } }
        public static string OurItemNumber { get { return Torlatec.ClientTools.Localization.lookup("OurItemNumber"); } }
        public static string GrossAmount { get { return Torlatec.ClientTools.Localization.lookup("GrossAmount"); } }
    }
}
