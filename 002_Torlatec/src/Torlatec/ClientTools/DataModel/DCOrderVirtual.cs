/*
 * Filters and orders cached DCOrder records. DCOrderSort puts higher order numbers first.
 * DCOrderCacheFilter keeps records of one DC type that have no account or the given account.
 */
using System.Collections;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    public class DCOrderSort : IComparer
    {
        public int Compare(object x, object y)
        {
            // Subtracting x from y gives a descending order: x=5, y=10 returns 5, so x sorts after
            // y.
            return ((DCOrder)y)._OrderNumber - ((DCOrder)x)._OrderNumber;
        }
    }

    public class DCOrderCacheFilter : Torlatec.Common.SQLCacheFilter
    {
        readonly byte DCType;
        readonly string DCAccount;

        public DCOrderCacheFilter(Torlatec.Common.SQLCache cache, byte dcType, string dcAcount) : base(cache)
        {
            DCType = dcType;
            DCAccount = dcAcount;
        }
        public override bool IsValid(object rec)
        {
            var dc = (DCOrder)rec;
            // A record with a null _DCAccount passes for any account, provided its type matches.
            return dc.__DCType() == DCType && ((dc._DCAccount == null) || (dc._DCAccount == DCAccount));
        }
    }
}
