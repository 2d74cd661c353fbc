/*
 * Orders inventory transactions by ascending line number by subtracting the two line numbers.
 */
using System.Collections.Generic;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    public class InvLineSort : IComparer<InvTrans>
    {
        public int Compare(InvTrans x, InvTrans y)
        {
            return x._LineNumber - y._LineNumber;
        }
    }
}
