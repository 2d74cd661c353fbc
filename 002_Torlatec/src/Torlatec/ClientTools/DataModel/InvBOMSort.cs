/*
 * Orders bill-of-material lines by master item, then by line number ascending, then by part item,
 * for both generic and non-generic sorting.
 */
using System.Collections.Generic;
using Torlatec.DataModel;
using Torlatec.Common.Utility;

namespace Torlatec.ClientTools.DataModel
{
    #region Bill of material support classes
    public class InvBOMSort : IComparer<InvBOM>, System.Collections.IComparer
    {
        public int Compare(object _x, object _y) { return Compare((InvBOM)_x, (InvBOM)_y); }
        public int Compare(InvBOM x, InvBOM y)
        {
            int res = string.Compare(x._ItemMaster, y._ItemMaster);
            if (res != 0)
                return res;

            // Example: two lines under the same master with line numbers 2 and 5 sort with 2
            // first. Only equal numbers fall through to the part comparison.
            if (x._LineNumber > y._LineNumber)
                return 1;
            if (x._LineNumber < y._LineNumber)
                return -1;
            return string.Compare(x._ItemPart, y._ItemPart);
        }
    }
    #endregion
}
