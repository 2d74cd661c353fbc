/*
 * Two cache filters narrow item lookups: one keeps only items not flagged hidden in sales, the
 * other only items not flagged hidden in purchase.
 */
using System;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    public class InvItemSalesCacheFilter : SQLCacheFilter
    {
        public static Type CacheType
        {
            get { return typeof(InvItem); }
        }

        public InvItemSalesCacheFilter(SQLCache cache) : base(cache) { }
        
        /// <summary>
        /// Casts without a type check, so a record that is not an InvItem throws
        /// InvalidCastException.
        /// </summary>
        public override bool IsValid(object rec)
        {
            return !((InvItem)rec)._HideInSales;
        }
    }

    public class InvItemPurchaseCacheFilter : SQLCacheFilter
    {
        public InvItemPurchaseCacheFilter(SQLCache cache) : base(cache) { }

        public override bool IsValid(object rec)
        {
            return !((InvItem)rec)._HideInPurchase;
        }
    }
}
