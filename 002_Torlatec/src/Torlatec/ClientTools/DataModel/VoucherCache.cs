/*
 * Keeps one process-wide dictionary of VouchersClient objects keyed by company id and row id, held
 * only through a WeakReference so the garbage collector may drop it when nothing else references
 * it. Setting creates the dictionary on demand, while lookups and removals never create it and
 * simply miss when it is gone. A caller that keeps the object from HoldGlobalVoucherCache keeps
 * the dictionary alive.
 */
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    public static class VoucherCache
    {
        static System.WeakReference voucherCache;

        public static object HoldGlobalVoucherCache
        {
            get { return GetGlobalVoucherCache(); }
        }

        public static System.Collections.Generic.Dictionary<long, VouchersClient> GetGlobalVoucherCache()
        {
            // Both the WeakReference and its target are created lazily; a collected target is
            // replaced by a fresh, empty dictionary.
            if (voucherCache == null)
                voucherCache = new System.WeakReference(null);
            var vCache = (System.Collections.Generic.Dictionary<long, VouchersClient>)voucherCache.Target;
            if (vCache == null)
            {
                vCache = new System.Collections.Generic.Dictionary<long, VouchersClient>();
                voucherCache.Target = vCache;
            }
            return vCache;
        }

        public static VouchersClient GetGlobalVoucherCache(VouchersClient doc)
        {
            // A doc whose _Data is already set is returned as is; otherwise the cached copy for
            // its company and row is returned, or null. doc must not be null.
            if (doc._Data != null)
                return doc;

            return GetGlobalVoucherCache(doc.CompanyId, doc.RowId);
        }

        public static VouchersClient GetGlobalVoucherCache(int CompanyId, int RowId)
        {
            var cache = (System.Collections.Generic.Dictionary<long, VouchersClient>)voucherCache?.Target;
            if (cache != null)
            {
                // Company id in the high 32 bits plus row id: company 5, row 7 gives 5 *
                // 4294967296 + 7 = 21474836487; two int row ids always differ by less than 2^32,
                // so distinct pairs never share a key.
                var lng = ((long)CompanyId << 32) + RowId;
                if (cache.ContainsKey(lng))
                    return cache[lng];
            }
            return null;
        }

        public static void SetGlobalVoucherCache(VouchersClient doc)
        {
            var lng = ((long)doc.CompanyId << 32) + doc.RowId;
            var cache = GetGlobalVoucherCache();
            // An entry with the same key is replaced; otherwise one is added.
            if (cache.ContainsKey(lng))
                cache[lng] = doc;
            else if (doc != null)
                cache.Add(lng, doc);
        }

        public static void RemoveGlobalVoucherCache(VouchersClient doc)
        {
            RemoveGlobalVoucherCache(doc.CompanyId, doc._RowId);
        }

        /// <summary>
        /// Does nothing when the dictionary was never created or has been collected, and Remove
        /// ignores a missing key.
        /// </summary>
        public static void RemoveGlobalVoucherCache(int CompanyId, int RowId)
        {
            ((System.Collections.Generic.Dictionary<long, VouchersClient>)voucherCache?.Target)?.Remove(((long)CompanyId << 32) + RowId);
        }

        /// <summary>
        /// Tests the entity against each type in turn and returns the first match's row id: a
        /// Document's own RowId, and for the other types their _DocumentRef (for DCTransOpen, the
        /// one on its Trans); null or any other type gives 0.
        /// </summary>
        public static int GetDocumentRowId(TorlatecBaseEntity mellezaMaster)
        {
            if (mellezaMaster == null)
                return 0;

            {
                var voucher = mellezaMaster as Document;
                if (voucher != null)
                    return voucher.RowId;
            }
            {
                var voucher = mellezaMaster as GLTrans;                     
                if (voucher != null)
                    return voucher._DocumentRef;
            }
            {
                var voucher = mellezaMaster as GLDailyJournalLine;
                if (voucher != null)
                    return voucher._DocumentRef;
            }
            {
                var voucher = mellezaMaster as BankStatementLine;
                if (voucher != null)
                    return voucher._DocumentRef;
            }
            {
                var voucher = mellezaMaster as DCTrans;
                if (voucher != null)
                    return voucher._DocumentRef;
            }
            {
                var voucher = mellezaMaster as DCTransOpen;
                if (voucher != null)
                    return voucher.Trans._DocumentRef;
            }
            {
                var voucher = mellezaMaster as ProjectTrans;
                if (voucher != null)
                    return voucher._DocumentRef;
            }
            {
                var voucher = mellezaMaster as DCOrder;
                if (voucher != null)
                    return voucher._DocumentRef;
            }
            return 0;
        }
    }
}
