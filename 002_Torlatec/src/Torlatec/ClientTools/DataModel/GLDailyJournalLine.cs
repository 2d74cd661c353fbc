/*
 * Supplies localized captions for general-ledger journal line fields and sorts journal line
 * clients. Some captions join two lookups as "first (second)", such as a VAT label qualified by
 * account or offset account. The sort compares line number, then voucher, then row id.
 */
namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Each property calls Localization.lookup again on every read and caches nothing here.
    /// </summary>
    public class GLDailyJournalLineText
    {
        /// <summary>
        /// Puts the lookup for "Account" in parentheses after the lookup for "Vat". The offset
        /// variants below use "OffsetAccount" instead.
        /// </summary>
        public static string Vat => System.String.Format("{0} ({1})", Localization.lookup("Vat"), Localization.lookup("Account"));
        public static string OffsetVat => System.String.Format("{0} ({1})", Localization.lookup("Vat"), Localization.lookup("OffsetAccount"));
        public static string OffsetVatAmount => System.String.Format("{0} ({1})", Localization.lookup("VatAmount"), Localization.lookup("OffsetAccount"));
        public static string VatOperation => System.String.Format("{0} ({1})", Localization.lookup("VatOperation"), Localization.lookup("Account"));
        public static string VatOffsetOperation => System.String.Format("{0} ({1})", Localization.lookup("VatOperation"), Localization.lookup("OffsetAccount"));
        public static string OnHold => Localization.lookup("OnHold");
        public static string SplitFromDate => System.String.Format("{0} ({1})", Localization.lookup("AccrualDate"), Localization.lookup("From"));
        public static string SplitToDate => System.String.Format("{0} ({1})", Localization.lookup("AccrualDate"), Localization.lookup("Until"));
        public static string Split => Localization.lookup("Allocation");
        public static string PostedDate => Localization.lookup("PostedDate");
        public static string Bank => Localization.lookup("Bank");
        public static string Reconciled => Localization.lookup("Reconciled");
        public static string OpeningBalance => Localization.lookup("OpeningBalance");
        public static string LastDate => Localization.lookup("LastDate");
        public static string Void => Localization.lookup("Void");
        public static string MultiLine => Localization.lookup("MultiLine");
        public static string DocumentRef => Localization.lookup("DocumentRef");
        /// <summary>
        /// The property name differs from its lookup key, "CashDiscountUsed".
        /// </summary>
        public static string UsedCachDiscount => Localization.lookup("CashDiscountUsed");
        public static string ForceSettlement => Localization.lookup("ForceSettlement");
        public static string Approved => Localization.lookup("Approved");
        public static string OffsetAccountName => Localization.lookup("OffsetAccountName");
        public static string AssetPostType => Localization.lookup("AssetPostType");
    }

    /// <summary>
    /// Non-generic comparer: both arguments are cast to GLDailyJournalLineClient, so any other type
    /// throws an InvalidCastException.
    /// </summary>
    public class GLDailyJournalLineClientSort : System.Collections.IComparer
    {
        public int Compare(object _x, object _y)
        {
            var y = (GLDailyJournalLineClient)_y;
            var x = (GLDailyJournalLineClient)_x;

            // Line numbers are compared with explicit greater-than tests.
            var a = x._LineNumber;
            var b = y._LineNumber;

            if (a > b)
                return 1;

            if (b > a)
                return -1;

            // Lines with equal line numbers fall back to the sign of the voucher difference. For
            // example, voucher 5 against 3 gives 2, so x sorts after y.
            var c = x.Voucher - y.Voucher;
            if (c != 0)
                return c;

            // Last tiebreak: two lines with equal line number and voucher are still ordered by row
            // id.
            return x.RowId - y.RowId;
        }
    }
}
