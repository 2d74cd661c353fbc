/*
 * Three IComparer implementations order GLTransClient transactions for sorting. Each compares
 * inherited fields and moves to the next key only on a tie, with the account string as the final
 * tie-breaker. They differ in where the date sits in that chain and whether the first-in-year flag
 * counts. An argument that is not a GLTransClient makes the cast throw.
 */
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Order: date, then entries with _FirstInYear set ahead of those without, then journal,
    /// voucher, voucher line and account.
    /// </summary>
    public class GLTransClientSort : System.Collections.IComparer
    {
        public int Compare(object _x, object _y)
        {
            var x = (GLTransClient)_x;
            var y = (GLTransClient)_y;
            var cmp = System.DateTime.Compare(x._Date, y._Date);
            if (cmp != 0)
                return cmp;
            if (x._FirstInYear != y._FirstInYear)
            {
                // For example, on the same date, x with the flag and y without gives -1, so x
                // sorts first.
                if (!x._FirstInYear)
                    return 1;
                else
                    return -1;
            }
            // Integer differences serve as comparison results; only their sign matters to callers.
            cmp = x._JournalPostedId - y._JournalPostedId;
            if (cmp != 0)
                return cmp;
            cmp = x._Voucher - y._Voucher;
            if (cmp != 0)
                return cmp;
            cmp = x._VoucherLine - y._VoucherLine;
            if (cmp != 0)
                return cmp;
            // The two-argument string.Compare compares culture-sensitively, and a null account
            // sorts before any non-null one.
            return string.Compare(x._Account, y._Account);
        }
    }
    /// <summary>
    /// Posting order: journal, voucher and voucher line come first, and the date only breaks ties
    /// after those.
    /// </summary>
    public class GLTransPostedSort : System.Collections.IComparer
    {
        public int Compare(object _x, object _y)
        {
            var x = (GLTransClient)_x;
            var y = (GLTransClient)_y;

            var cmp = x._JournalPostedId - y._JournalPostedId;
            if (cmp != 0)
                return cmp;
            cmp = x._Voucher - y._Voucher;
            if (cmp != 0)
                return cmp;
            cmp = x._VoucherLine - y._VoucherLine;
            if (cmp != 0)
                return cmp;
            cmp = System.DateTime.Compare(x._Date, y._Date);
            if (cmp != 0)
                return cmp;

            return string.Compare(x._Account, y._Account);
        }
    }
    /// <summary>
    /// Same chain as GLTransClientSort but without the first-in-year step.
    /// </summary>
    public class GLTransDateSort : System.Collections.IComparer
    {
        public int Compare(object _x, object _y)
        {
            var x = (GLTransClient)_x;
            var y = (GLTransClient)_y;
            var cmp = System.DateTime.Compare(x._Date, y._Date);
            if (cmp != 0)
                return cmp;
            cmp = x._JournalPostedId - y._JournalPostedId;
            if (cmp != 0)
                return cmp;
            cmp = x._Voucher - y._Voucher;
            if (cmp != 0)
                return cmp;

            cmp = x._VoucherLine - y._VoucherLine;
            if (cmp != 0)
                return cmp;

            return string.Compare(x._Account, y._Account);
        }
    }
}
