/*
 * Supplies display captions for inventory item fields as static string properties, each resolved
 * through Localization.lookup at the moment it is read rather than stored, so no value is cached
 * in this class. Most properties return one translated key; a few build a caption from several
 * translated pieces joined with spaces, parentheses, a numeric suffix or a translated format
 * string. There is no shared state or required call order: any property can be read at any time,
 * and two reads may differ if the lookup's result changes between them.
 */
using Torlatec.ClientTools;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Every member is a read-only static property, though the class itself can still be
    /// instantiated.
    /// </summary>
    public class InventoryText
    {
        /// <summary>
        /// The key passed to the lookup does not always match the property name: Item reads
        /// ItemNumber and Name reads ItemName, so search by key, not by property, when tracing a
        /// caption.
        /// </summary>
        public static string Item { get { return Localization.lookup("ItemNumber"); } }
        public static string Number { get { return Localization.lookup("Number"); } }
        public static string Name { get { return Localization.lookup("ItemName"); } }
        public static string Group { get { return Localization.lookup("Group"); } }
        public static string ItemType { get { return Localization.lookup("ItemType"); } }
        public static string CostPrice { get { return Localization.lookup("CostPrice"); } }
        public static string SalesPrice1 { get { return Localization.lookup("SalesPrice1"); } }
        public static string SalesPrice2 { get { return Localization.lookup("SalesPrice2"); } }
        public static string SalesPrice3 { get { return Localization.lookup("SalesPrice3"); } }
        /// <summary>
        /// Appends a literal digit after the translated currency caption, so with a lookup result
        /// of Currency the three properties give Currency 1, Currency 2 and Currency 3; the digit
        /// itself is never translated.
        /// </summary>
        public static string Currency1 { get { return Localization.lookup("CurrencyCode") + " 1"; } }
        public static string Currency2 { get { return Localization.lookup("CurrencyCode") + " 2"; } }
        public static string Currency3 { get { return Localization.lookup("CurrencyCode") + " 3"; } }
        public static string PurchasePrice { get { return Localization.lookup("PurchasePrice"); } }
        /// <summary>
        /// Joins two separate translations with a single space, so the word order stays fixed as
        /// currency code first, then purchase, whatever the language.
        /// </summary>
        public static string PurchaseCurrency { get { return Localization.lookup("CurrencyCode") + " " + Localization.lookup("Purchase"); }
        }
        public static string ItemLocation { get { return Localization.lookup("ItemLocation"); } }
        public static string CreditorName { get { return Localization.lookup("CreditorName"); } }
        public static string Unit { get { return Localization.lookup("Unit"); } }
        public static string StockUnit { get { return Localization.lookup("StockUnit"); } }
        public static string Cartons { get { return Localization.lookup("Cartons"); } }
        public static string Decimals { get { return Localization.lookup("Decimals"); } }
        public static string InStock { get { return Localization.lookup("InStock"); } }
        public static string CostValue { get { return Localization.lookup("CostValue"); } }
        public static string CostModel { get { return Localization.lookup("CostModel"); } }
        public static string AverageCost { get { return Localization.lookup("AverageCost"); } }
        public static string UseStorage { get { return Localization.lookup("UseStorage"); } }
        public static string UseVariants { get { return Localization.lookup("UseVariants"); } }
        public static string MandatoryVariant { get { return Localization.lookup("MandatoryVariant"); } }
        public static string StandardVariant { get { return Localization.lookup("StandardVariant"); } }
        /// <summary>
        /// Reads the SerialBatchNumbers key, not one named after the property.
        /// </summary>
        public static string UseSerialBatch { get { return Localization.lookup("SerialBatchNumbers"); } }
        public static string MandatorySeriaBatch { get { return Localization.lookup("MandatorySeriaBatch"); } }
        public static string MandatoryMarking { get { return Localization.lookup("MandatoryMarking"); } }
        public static string Weight { get { return Localization.lookup("Weight"); } }
        public static string Volume { get { return Localization.lookup("Volume"); } }
        public static string MinStockLevel { get { return Localization.lookup("MinStockLevel"); } }
        public static string MaxStockLevel { get { return Localization.lookup("MaxStockLevel"); } }
        public static string PurchaseQty { get { return Localization.lookup("PurchaseQty"); } }
        /// <summary>
        /// SalesQty reads DefaultSalesQty, and PurchaseAccount on the next line reads the Vendor
        /// key, the same key the InvPurchaseAccount caption builds on.
        /// </summary>
        public static string SalesQty { get { return Localization.lookup("DefaultSalesQty"); } }
        public static string PurchaseAccount { get { return Localization.lookup("Vendor"); } }
        public static string ProjectCategory { get { return Localization.lookup("ProjectCategory"); } }
        public static string PayrollCategory { get { return Localization.lookup("PayrollCategory"); } }
        public static string Language { get { return Localization.lookup("Language"); } }
        public static string Text { get { return Localization.lookup("Text"); } }
        public static string EANnumber { get { return Localization.lookup("EANnumber"); } }
        public static string Blocked { get { return Localization.lookup("Blocked"); } }
        public static string ItemGroupName { get { return Localization.lookup("ItemGroupName"); } }
        public static string TariffNumber { get { return Localization.lookup("TariffNumber"); } }
        public static string CountryOfOrigin { get { return Localization.lookup("CountryOfOrigin"); } }
        public static string GiveEndDiscount { get { return Localization.lookup("GiveEndDiscount"); } }
        public static string BOMCostOfLines { get { return Localization.lookup("BOMCostOfLines"); } }
        public static string ItemIncludedInBOM { get { return Localization.lookup("ItemIncludedInBOM"); } }
        public static string AlternativeItem { get { return Localization.lookup("AlternativeItem"); } }
        public static string UseAlternative { get { return Localization.lookup("UseAlternative"); } }
        public static string Purchaser { get { return Localization.lookup("Purchaser"); } }
        /// <summary>
        /// Builds the caption as the InStock text followed by the Financial text in parentheses;
        /// InStockFys below does the same with Physical, so both share the InStock translation and
        /// differ only in the bracketed word.
        /// </summary>
        public static string InStockFin { get { return Localization.lookup("InStock") + " (" + Localization.lookup("Financial") + ")"; } }
        public static string InStockFys { get { return Localization.lookup("InStock") + " (" + Localization.lookup("Physical") + ")"; } }
        public static string Reserved { get { return Localization.lookup("Reserved"); } }
        public static string Ordered { get { return Localization.lookup("Ordered"); } }
        public static string Available { get { return Localization.lookup("Available"); } }
        public static string AvailableForReservation { get { return Localization.lookup("AvailableForReservation"); } }
        public static string DiscountGroup { get { return Localization.lookup("DiscountGroup"); } }
        /// <summary>
        /// BrandGroup and CategoryGroup read the shorter Brand and Category keys.
        /// </summary>
        public static string BrandGroup { get { return Localization.lookup("Brand"); } }
        public static string CategoryGroup { get { return Localization.lookup("Category"); } }
        public static string HideInSales { get { return Localization.lookup("HideInSales"); } }
        public static string HideInPurchase { get { return Localization.lookup("HideInPurchase"); } }
        public static string Added { get { return Localization.lookup("Added"); } }
        public static string DutyGroup { get { return Localization.lookup("DutyGroup"); } }
        public static string UnitConversion { get { return Localization.lookup("UnitConversion"); } }
        public static string SalesUnit { get { return Localization.lookup("SalesUnit"); } }
        public static string PurchaseUnit { get { return Localization.lookup("PurchaseUnit"); } }
        /// <summary>
        /// Prefixes the Inventory translation to the Vendor translation that PurchaseAccount uses
        /// alone, separated by one space.
        /// </summary>
        public static string InvPurchaseAccount { get { return Localization.lookup("Inventory") + " " + Localization.lookup("Vendor"); } }
        public static string PurchaseMin { get { return Localization.lookup("PurchaseMin"); } }
        public static string DeliveryTime { get { return Localization.lookup("DeliveryTime"); } }
        public static string Photo { get { return Localization.lookup("Photo"); } }
        public static string Image { get { return Localization.lookup("Image"); } }
        public static string Level { get { return Localization.lookup("Level"); } }
        /// <summary>
        /// Photo captions combine the Photo translation with Buffer or Url after a space, while Url
        /// alone reads just the Url key.
        /// </summary>
        public static string PhotoBuffer { get { return Localization.lookup("Photo") + " " + Localization.lookup("Buffer"); } }
        public static string PhotoUrl { get { return Localization.lookup("Photo") + " " + Localization.lookup("Url"); } }
        public static string Url { get { return Localization.lookup("Url"); } }
        /// <summary>
        /// IntraUnit reads the AdditionalUnits key.
        /// </summary>
        public static string IntraUnit { get { return Localization.lookup("AdditionalUnits"); } }
        /// <summary>
        /// The translated NameOBJ text is used as the composite format string and the translated
        /// DiscountGroup text fills its {0} slot; if the translation holds a placeholder such as
        /// {1}, string.Format throws FormatException, and if it has no {0} the group text is left
        /// out.
        /// </summary>
        public static string ItemDiscountGroupName { get { return string.Format(Localization.lookup("NameOBJ"), Localization.lookup("DiscountGroup")); } }
        public static string PhotoLink { get { return Localization.lookup("PhotoLink"); } }
        public static string UrlLink { get { return Localization.lookup("UrlLink"); } }
        public static string Attachment { get { return Localization.lookup("Attachment"); } }
        public static string AttachmentLink { get { return Localization.lookup("AttachmentLink"); } }
        /// <summary>
        /// As with every property here, the lookup runs only when the property is read, not when
        /// the class is loaded.
        /// </summary>
        public static string ImageReport { get { return Localization.lookup("ImageReport"); } }
    }
}
