/*
 * Supplies localized captions for price list fields through static read-only properties. A Display
 * attribute with ResourceType set to this class and Name set to one of these property names gets
 * its caption by reading that property. The property calls Localization.lookup with a key spelled
 * exactly like the property name. Nothing is cached, so every read performs a new lookup.
 */
namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Static label texts. Display attributes that name ResourceType InvPriceListClientText resolve their Name
    /// to a property here. Each read does a fresh Localization lookup, so labels follow the current
    /// language.
    /// </summary>
    public static class InvPriceListClientText
    {
        /// <summary>
        /// Property name and key string must stay in step. Renaming the property breaks any Display
        /// attribute that names it, while editing only the string changes which text entry is
        /// fetched.
        /// </summary>
        public static string Active { get { return Torlatec.ClientTools.Localization.lookup("Active"); } }
        public static string Currency { get { return Torlatec.ClientTools.Localization.lookup("Currency"); } }
        public static string Discount { get { return Torlatec.ClientTools.Localization.lookup("Discount"); } }
        /// <summary>
        /// DiscountGroupFirst, FirstMatch and UseDeliveryDate each pass their own key, so every
        /// option caption has its own text entry.
        /// </summary>
        public static string DiscountGroupFirst { get { return Torlatec.ClientTools.Localization.lookup("DiscountGroupFirst"); } }
        public static string FirstMatch { get { return Torlatec.ClientTools.Localization.lookup("FirstMatch"); } }
        public static string FixedContributionRate { get { return Torlatec.ClientTools.Localization.lookup("FixedContributionRate"); } }
        public static string InclVat { get { return Torlatec.ClientTools.Localization.lookup("InclVat"); } }
        public static string Item { get { return Torlatec.ClientTools.Localization.lookup("Item"); } }
        public static string LinkToPricelist { get { return Torlatec.ClientTools.Localization.lookup("LinkToPricelist"); } }
        /// <summary>
        /// Name passes the same key as the Name properties in LayoutGroupClientText and
        /// PaymentFormatText, so all three read one entry.
        /// </summary>
        public static string Name { get { return Torlatec.ClientTools.Localization.lookup("Name"); } }
        public static string Pct { get { return Torlatec.ClientTools.Localization.lookup("Pct"); } }
        public static string Price { get { return Torlatec.ClientTools.Localization.lookup("Price"); } }
        public static string PriceAndDiscount { get { return Torlatec.ClientTools.Localization.lookup("PriceAndDiscount"); } }
        /// <summary>
        /// PriceList, PriceListCreditor and PriceListDebtor are three separate keys, so a caption
        /// shared by all three still needs three entries.
        /// </summary>
        public static string PriceList { get { return Torlatec.ClientTools.Localization.lookup("PriceList"); } }
        public static string PriceListCreditor { get { return Torlatec.ClientTools.Localization.lookup("PriceListCreditor"); } }
        public static string PriceListDebtor { get { return Torlatec.ClientTools.Localization.lookup("PriceListDebtor"); } }
        public static string PriceUpdate { get { return Torlatec.ClientTools.Localization.lookup("PriceUpdate"); } }
        public static string Qty { get { return Torlatec.ClientTools.Localization.lookup("Qty"); } }
        public static string RoundMargin { get { return Torlatec.ClientTools.Localization.lookup("RoundMargin"); } }
        public static string RowNumber { get { return Torlatec.ClientTools.Localization.lookup("RowNumber"); } }
        public static string SalesCharge { get { return Torlatec.ClientTools.Localization.lookup("SalesCharge"); } }
        public static string UseDeliveryDate { get { return Torlatec.ClientTools.Localization.lookup("UseDeliveryDate"); } }
        public static string ValidFrom { get { return Torlatec.ClientTools.Localization.lookup("ValidFrom"); } }
        public static string ValidTo { get { return Torlatec.ClientTools.Localization.lookup("ValidTo"); } }
    }
}
