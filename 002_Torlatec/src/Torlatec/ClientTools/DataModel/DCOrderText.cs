/*
 * Supplies the localized captions for order-related fields: every member is a read-only static
 * string whose getter passes a key to Localization.lookup and returns the result. Display
 * attributes that name ResourceType DCOrderText, such as OrderNumber on CreditorOrderClient and
 * CreditorOrderLineClient, reach these getters by reflection on the property name whenever a
 * caption is requested. The class holds no fields and no state, so members can be added or
 * reordered freely as long as each property name matches the Display Name that points at it.
 */
namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Static label texts. Display attributes that name ResourceType DCOrderText resolve their Name
    /// to a property here. Each read does a fresh Localization lookup, so labels follow the current
    /// language.
    /// </summary>
    public static class DCOrderText
    {
        /// <summary>
        /// Apart from the three numbered delivery-address lines, each key passed to lookup is
        /// spelled exactly as the property name, so the property name, the Display Name and the
        /// localization key stay one string.
        /// </summary>
        public static string AccountName { get { return Torlatec.ClientTools.Localization.lookup("AccountName"); } }
        public static string Approved { get { return Torlatec.ClientTools.Localization.lookup("Approved"); } }
        public static string ApprovedOn { get { return Torlatec.ClientTools.Localization.lookup("ApprovedOn"); } }
        public static string Approver { get { return Torlatec.ClientTools.Localization.lookup("Approver"); } }
        public static string BatchNumber { get { return Torlatec.ClientTools.Localization.lookup("BatchNumber"); } }
        public static string Cartons { get { return Torlatec.ClientTools.Localization.lookup("Cartons"); } }
        public static string Changed { get { return Torlatec.ClientTools.Localization.lookup("Changed"); } }
        public static string Contact { get { return Torlatec.ClientTools.Localization.lookup("Contact"); } }
        public static string CostPrice { get { return Torlatec.ClientTools.Localization.lookup("CostPrice"); } }
        public static string CostValue { get { return Torlatec.ClientTools.Localization.lookup("CostValue"); } }
        public static string Created { get { return Torlatec.ClientTools.Localization.lookup("Created"); } }
        public static string CustomsNo { get { return Torlatec.ClientTools.Localization.lookup("CustomsNo"); } }
        /// <summary>
        /// DAccount is a key of its own and does not fall back to AccountName or DeliveryAccount;
        /// each property here does exactly one lookup per read.
        /// </summary>
        public static string DAccount { get { return Torlatec.ClientTools.Localization.lookup("DAccount"); } }
        public static string Date { get { return Torlatec.ClientTools.Localization.lookup("Date"); } }
        public static string DeleteLines { get { return Torlatec.ClientTools.Localization.lookup("DeleteLines"); } }
        public static string DeleteOrder { get { return Torlatec.ClientTools.Localization.lookup("DeleteOrder"); } }
        public static string DeliveryAccount { get { return Torlatec.ClientTools.Localization.lookup("DeliveryAccount"); } }
        /// <summary>
        /// DeliveryAddress is the plain caption; the three numbered properties below reuse its key
        /// instead of having keys of their own.
        /// </summary>
        public static string DeliveryAddress { get { return Torlatec.ClientTools.Localization.lookup("DeliveryAddress"); } }
        /// <summary>
        /// The number is appended after lookup, so it is never translated: if lookup gives
        /// "Delivery address", DeliveryAddress1 reads "Delivery address 1" and DeliveryAddress3
        /// reads "Delivery address 3". Each read builds a new string by concatenation.
        /// </summary>
        public static string DeliveryAddress1 { get { return Torlatec.ClientTools.Localization.lookup("DeliveryAddress") + " 1"; } }
        public static string DeliveryAddress2 { get { return Torlatec.ClientTools.Localization.lookup("DeliveryAddress") + " 2"; } }
        public static string DeliveryAddress3 { get { return Torlatec.ClientTools.Localization.lookup("DeliveryAddress") + " 3"; } }
        public static string DeliveryCity { get { return Torlatec.ClientTools.Localization.lookup("DeliveryCity"); } }
        public static string DeliveryCountry { get { return Torlatec.ClientTools.Localization.lookup("DeliveryCountry"); } }
        public static string DeliveryCountryName { get { return Torlatec.ClientTools.Localization.lookup("DeliveryCountryName"); } }
        /// <summary>
        /// DeliveryDate and DeliveryDateConfirmed are distinct keys even though one name begins
        /// with the other; lookup always receives the whole name.
        /// </summary>
        public static string DeliveryDate { get { return Torlatec.ClientTools.Localization.lookup("DeliveryDate"); } }
        public static string DeliveryDateConfirmed { get { return Torlatec.ClientTools.Localization.lookup("DeliveryDateConfirmed"); } }
        public static string DeliveryIsInvoiceAddress { get { return Torlatec.ClientTools.Localization.lookup("DeliveryIsInvoiceAddress"); } }
        public static string DeliveryName { get { return Torlatec.ClientTools.Localization.lookup("DeliveryName"); } }
        public static string DeliveryTerm { get { return Torlatec.ClientTools.Localization.lookup("DeliveryTerm"); } }
        public static string DeliveryZipCode { get { return Torlatec.ClientTools.Localization.lookup("DeliveryZipCode"); } }
        public static string Discount { get { return Torlatec.ClientTools.Localization.lookup("Discount"); } }
        public static string DiscountPct { get { return Torlatec.ClientTools.Localization.lookup("DiscountPct"); } }
        public static string EndDiscountPct { get { return Torlatec.ClientTools.Localization.lookup("EndDiscountPct"); } }
        /// <summary>
        /// The Group key is also looked up by DCAccountText.Group and DCGroupText.Group, so one
        /// translation serves all three classes.
        /// </summary>
        public static string Group { get { return Torlatec.ClientTools.Localization.lookup("Group"); } }
        public static string InvoiceDate { get { return Torlatec.ClientTools.Localization.lookup("InvoiceDate"); } }
        public static string ItemNumber { get { return Torlatec.ClientTools.Localization.lookup("ItemNumber"); } }
        public static string LastInvoice { get { return Torlatec.ClientTools.Localization.lookup("LastInvoice"); } }
        public static string Lines { get { return Torlatec.ClientTools.Localization.lookup("Lines"); } }
        public static string Location { get { return Torlatec.ClientTools.Localization.lookup("Location"); } }
        public static string Note { get { return Torlatec.ClientTools.Localization.lookup("Note"); } }
        public static string Offer { get { return Torlatec.ClientTools.Localization.lookup("Offer"); } }
        public static string OfferNumber { get { return Torlatec.ClientTools.Localization.lookup("OfferNumber"); } }
        public static string OrderGroup { get { return Torlatec.ClientTools.Localization.lookup("OrderGroup"); } }
        /// <summary>
        /// This is the caption that the OrderNumber Display attributes of CreditorOrderClient and
        /// CreditorOrderLineClient resolve to; renaming it makes DisplayAttribute.GetName throw
        /// InvalidOperationException for both of those properties.
        /// </summary>
        public static string OrderNumber { get { return Torlatec.ClientTools.Localization.lookup("OrderNumber"); } }
        public static string OurRef { get { return Torlatec.ClientTools.Localization.lookup("OurRef"); } }
        public static string PackNotePrinted { get { return Torlatec.ClientTools.Localization.lookup("PackNotePrinted"); } }
        public static string PostingText { get { return Torlatec.ClientTools.Localization.lookup("PostingText"); } }
        public static string Price { get { return Torlatec.ClientTools.Localization.lookup("Price"); } }
        public static string ProdItem { get { return Torlatec.ClientTools.Localization.lookup("ProdItem"); } }
        public static string ProdQty { get { return Torlatec.ClientTools.Localization.lookup("ProdQty"); } }
        public static string ProductionNumber { get { return Torlatec.ClientTools.Localization.lookup("ProductionNumber"); } }
        public static string PutOnStock { get { return Torlatec.ClientTools.Localization.lookup("PutOnStock"); } }
        /// <summary>
        /// CreditorOrderLineClient takes its Qty caption from InventoryText, so this Qty labels
        /// only fields whose Display attribute names DCOrderText.
        /// </summary>
        public static string Qty { get { return Torlatec.ClientTools.Localization.lookup("Qty"); } }
        public static string ReferenceNumber { get { return Torlatec.ClientTools.Localization.lookup("ReferenceNumber"); } }
        public static string Remaining { get { return Torlatec.ClientTools.Localization.lookup("Remaining"); } }
        public static string Remark { get { return Torlatec.ClientTools.Localization.lookup("Remark"); } }
        public static string Requisition { get { return Torlatec.ClientTools.Localization.lookup("Requisition"); } }
        public static string RevenueAccount { get { return Torlatec.ClientTools.Localization.lookup("RevenueAccount"); } }
        public static string SalesOrder { get { return Torlatec.ClientTools.Localization.lookup("SalesOrder"); } }
        public static string SalesValue { get { return Torlatec.ClientTools.Localization.lookup("SalesValue"); } }
        public static string Settlement { get { return Torlatec.ClientTools.Localization.lookup("Settlement"); } }
        public static string Shipment { get { return Torlatec.ClientTools.Localization.lookup("Shipment"); } }
        public static string ShipmentName { get { return Torlatec.ClientTools.Localization.lookup("ShipmentName"); } }
        public static string Storage { get { return Torlatec.ClientTools.Localization.lookup("Storage"); } }
        public static string Subtotal { get { return Torlatec.ClientTools.Localization.lookup("Subtotal"); } }
        /// <summary>
        /// Total and TotalBeforeVAT are separate keys, so each caption can be translated on its
        /// own; neither one is derived from the other.
        /// </summary>
        public static string Total { get { return Torlatec.ClientTools.Localization.lookup("Total"); } }
        public static string TotalBeforeVAT { get { return Torlatec.ClientTools.Localization.lookup("TotalBeforeVAT"); } }
        public static string UpdatedAt { get { return Torlatec.ClientTools.Localization.lookup("UpdatedAt"); } }
        public static string Warehouse { get { return Torlatec.ClientTools.Localization.lookup("Warehouse"); } }
        public static string Week { get { return Torlatec.ClientTools.Localization.lookup("Week"); } }
        public static string YourRef { get { return Torlatec.ClientTools.Localization.lookup("YourRef"); } }
    }
}
