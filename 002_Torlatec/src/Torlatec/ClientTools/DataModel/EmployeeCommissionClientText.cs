/*
 * Supplies localized labels for employee commission fields; each static property calls
 * Localization.lookup again on every read and returns its result unchanged.
 */
using Torlatec.Common;

namespace Torlatec.ClientTools.DataModel
{
    public class EmployeeCommissionClientText
    {
        public static string Employee { get { return Localization.lookup("Employee"); } }
        /// <summary>
        /// Some keys differ from the property names: Item reads ItemNumber, ItemGroup reads
        /// InventoryGroup, DebGroup reads AccountGroup, and KeepLooking below reads Continue.
        /// Renaming a property therefore leaves its label unchanged.
        /// </summary>
        public static string Item { get { return Localization.lookup("ItemNumber"); } }
        public static string ItemGroup { get { return Localization.lookup("InventoryGroup"); } }
        public static string DebGroup { get { return Localization.lookup("AccountGroup"); } }
        public static string Account { get { return Localization.lookup("Account"); } }
        public static string FromDate { get { return Localization.lookup("FromDate"); } }
        public static string ToDate { get { return Localization.lookup("ToDate"); } }
        public static string FixedPrice { get { return Localization.lookup("FixedPrice"); } }
        public static string Rate { get { return Localization.lookup("Rate"); } }
        public static string Disabled { get { return Localization.lookup("Disabled"); } }
        public static string PerLine { get { return Localization.lookup("PerLine"); } }
        public static string Base { get { return Localization.lookup("Base"); } }
        public static string Commission { get { return Localization.lookup("Commission"); } }
        public static string KeepLooking { get { return Localization.lookup("Continue"); } }
        public static string AccountName { get { return Localization.lookup("AccountName"); } }
    }
}
