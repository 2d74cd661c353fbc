using System;
using System.Collections;
using System.Collections.Generic;

namespace Torlatec.Common
{
    class SQLCacheEnumerator : IEnumerator
    {
        IdKey[] arr;
        int pos;
        IdKey rec;
        readonly SQLCacheFilter cacheFilter;
        
        internal SQLCacheEnumerator(SQLCacheFilter cacheFilter)
        {
            this.cacheFilter = cacheFilter;
            Reset();
        }

        /// <summary>
        /// Null before the first MoveNext.
        /// </summary>
        public Object Current { get { return rec;  } }

        public bool MoveNext()
        {
            // Skips null slots and records rejected by IsValid.
            for (; ++pos < arr.Length;)
            {
                rec = arr[pos];
                if (rec != null && cacheFilter.IsValid(rec))
                    return true;
            }
            return false;
        }

        public void Reset()
        {
            // Enumeration walks the array taken here, and Reset takes it again.
            arr = cacheFilter.cache.GetNotNullArray;
            pos = -1;
        }
    }

    /// <summary>
    /// This class can be overridden to filter the rows of a cache, and it can also be used on its own to enumerate
    /// the rows in the cache.
    /// </summary>
    public class SQLCacheFilter : IEnumerable
    {
        public readonly SQLCache cache;

        public SQLCacheFilter(SQLCache cache)
        {
            this.cache = cache;
        }

        /// <summary>
        /// returns true if the rec is valid. Can be overriden to implement your own filter.
        /// </summary>
        /// <param name="rec"></param>
        public virtual bool IsValid(Object rec)
        {
            return true;
        }

        public IEnumerator GetEnumerator()
        {
            return new SQLCacheEnumerator(this);
        }

        public bool Any()
        {
            // Reads GetRecords rather than the GetNotNullArray used by enumeration, and stops at
            // the first valid record.
            var records = cache.GetRecords;
            for (int i = 0; i < records.Length; i++)
            {
                var rec = records[i];
                if (rec != null && IsValid(rec))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// This method will Return the cached filterobject
        /// if one exists (from cache.CacheFilters)
        /// otherwise a new filter object is created. 
        /// This save memory allocation and recalculation.
        /// </summary>
        /// <param name="CacheFilterType">The type of cache filter</param>
        public static SQLCacheFilter GetReuseCacheFilter(Type CacheFilterType, SQLCache Cache)
        {
            // if exist in cache.CacheFilter collection use it instead of creating a new object
            if (Cache.CacheFilters != null)
            {
                // Matches the exact runtime type, so a subclass of CacheFilterType is not reused.
                foreach (var f in Cache.CacheFilters)
                    if ((f != null) && (f.GetType() == CacheFilterType))
                        return f;
            }
            else Cache.CacheFilters = new List<SQLCacheFilter>();

            // need to create a new instance of CacheFilterType
            var f1 = Activator.CreateInstance(CacheFilterType, new Object[] { Cache }) as SQLCacheFilter;
            // CacheFilterType needs a public constructor taking the SQLCache. A type that is not
            // an SQLCacheFilter yields null here, and the null check in the search loop skips such
            // entries.
            Cache.CacheFilters.Add(f1);
            return f1;
        }
    }
}
