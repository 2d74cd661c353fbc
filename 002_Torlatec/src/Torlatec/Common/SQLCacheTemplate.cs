using System;

namespace Torlatec.Common
{
    /// <summary>
    /// Lookups in arrays of records sorted by KeyStr with SQLCache.KeyStrSorter.
    /// </summary>
    public class SQLCacheTemplate<T> where T : class, IdKey
    {
        /// <summary>
        /// Binary search by KeyStr (case-insensitive) over the first UsedInArray items. Returns the
        /// index of the match, or the bitwise complement of the insert position (always negative)
        /// when the key is not there.
        /// </summary>
        public static int Find(string Id, T[] items, int UsedInArray)
        {
            int lo = 0, hi = Math.Min(items.Length, UsedInArray) - 1;
            while (lo <= hi)
            {
                var i = lo + ((hi - lo) >> 1);
                var c = SQLCache.CompareKey(Id, items[i].KeyStr);
                if (c < 0)
                    hi = i - 1;
                else if (c > 0)
                    lo = i + 1;
                else
                    return i;
            }
            return ~lo;
        }
    }
}
