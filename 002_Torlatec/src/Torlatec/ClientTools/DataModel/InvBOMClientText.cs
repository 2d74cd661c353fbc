/*
 * Supplies localized captions for bill-of-material fields. Each static property calls
 * Localization.lookup with one key on every read, so the text follows the current language.
 * Display attributes that name this class as ResourceType resolve their Name to the matching
 * property here.
 */
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.ClientTools.Util;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    public class InvBOMClientText
    {
        public static string ItemMaster { get { return Localization.lookup("MasterRecord"); } }
        public static string ItemPart { get { return Localization.lookup("ItemNumber"); } }
        public static string Qty { get { return Localization.lookup("Qty"); } }
        public static string UnitSize { get { return Localization.lookup("UnitSize"); } }
        public static string CostPriceFactor { get { return Localization.lookup("CostPriceFactor"); } }
        public static string Name { get { return Localization.lookup("Name"); } }
        public static string QtyType { get { return Localization.lookup("QtyType"); } }
        /// <summary>
        /// Here the property name and the lookup key differ, as they do for ItemMaster
        /// ("MasterRecord") and ItemPart ("ItemNumber"). A Display attribute must use the property
        /// name, not the key.
        /// </summary>
        public static string MoveType { get { return Localization.lookup("Usage"); } }
        public static string CostValue { get { return Localization.lookup("CostValue"); } }
        public static string SalesValue { get { return Localization.lookup("SalesValue"); } }
        public static string ShowOnInvoice { get { return Localization.lookup("ShowOnInvoice"); } }
        public static string ShowOnPacknote { get { return Localization.lookup("ShowOnPacknote"); } }
        public static string InclValueOnInvoice { get { return Localization.lookup("InclValueOnInvoice"); } }
        public static string UnfoldBOM { get { return Localization.lookup("UnfoldBOM"); } }
        public static string ShowOnPicklist { get { return Localization.lookup("ShowOnPicklist"); } }
    }
}
