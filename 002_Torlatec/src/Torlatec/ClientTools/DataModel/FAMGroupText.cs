/*
 * Supplies localized label text for the fixed-asset group fields, for example as the Display
 * resource type on FAMGroupClient, where the attribute's Name picks the static property with the
 * same name. Each getter calls Localization.lookup on every read, so the text follows the current
 * language and nothing is cached. Some labels are one key looked up as is. Others join two keys
 * with "{0} ({1})" to name the account kind.
 */
using Torlatec.Common;
using Torlatec.Common.Utility;
namespace Torlatec.ClientTools.DataModel
{
    public class FAMGroupText
    {
        public static string AcquisitionAccount { get { return Torlatec.ClientTools.Localization.lookup("Acquisition"); } }
        public static string WriteUpAccount { get { return Torlatec.ClientTools.Localization.lookup("WriteUp"); } }
        public static string WriteDownAccount { get { return Torlatec.ClientTools.Localization.lookup("WriteDown"); } }
        /// <summary>
        /// This joins two lookups: if "WriteOff" gave W and "AccountTypeBalance" gave B, the label
        /// is "W (B)".
        /// </summary>
        public static string WriteOffAccount { get { return string.Format("{0} ({1})", Torlatec.ClientTools.Localization.lookup("WriteOff"), Torlatec.ClientTools.Localization.lookup("AccountTypeBalance")); } }
        public static string DepreciationAccount { get { return string.Format("{0} ({1})", Torlatec.ClientTools.Localization.lookup("Depreciation"), Torlatec.ClientTools.Localization.lookup("AccountTypeBalance")); } }
        public static string SalesAccount { get { return Torlatec.ClientTools.Localization.lookup("Sales"); } }
        /// <summary>
        /// Acquisition, write-up, write-down, sales and scrap offsets take the "OffsetAccount" text
        /// as their suffix.
        /// </summary>
        public static string AcquisitionOffset { get { return string.Format("{0} ({1})", Torlatec.ClientTools.Localization.lookup("Acquisition"), Torlatec.ClientTools.Localization.lookup("OffsetAccount")); } }
        public static string WriteUpOffset { get { return string.Format("{0} ({1})", Torlatec.ClientTools.Localization.lookup("WriteUp"), Torlatec.ClientTools.Localization.lookup("OffsetAccount")); } }
        public static string WriteDownOffset { get { return string.Format("{0} ({1})", Torlatec.ClientTools.Localization.lookup("WriteDown"), Torlatec.ClientTools.Localization.lookup("OffsetAccount")); } }
        /// <summary>
        /// Write-off and depreciation offsets take the "AccountTypePL" suffix instead of
        /// "OffsetAccount".
        /// </summary>
        public static string WriteOffOffset { get { return string.Format("{0} ({1})", Torlatec.ClientTools.Localization.lookup("WriteOff"), Torlatec.ClientTools.Localization.lookup("AccountTypePL")); } }
        public static string DepreciationOffset { get { return string.Format("{0} ({1})", Torlatec.ClientTools.Localization.lookup("Depreciation"), Torlatec.ClientTools.Localization.lookup("AccountTypePL")); } }
        public static string SalesOffset { get { return string.Format("{0} ({1})", Torlatec.ClientTools.Localization.lookup("Sales"), Torlatec.ClientTools.Localization.lookup("OffsetAccount")); } }
        public static string ScrapAccount { get { return Torlatec.ClientTools.Localization.lookup("Scrap"); } }
        public static string ScrapOffset { get { return string.Format("{0} ({1})", Torlatec.ClientTools.Localization.lookup("Scrap"), Torlatec.ClientTools.Localization.lookup("OffsetAccount")); } }
        /// <summary>
        /// The Group label comes from the "AssetGroup" key, not from a key named "Group".
        /// </summary>
        public static string Group { get { return Torlatec.ClientTools.Localization.lookup("AssetGroup"); } }
    }
}
