using Torlatec.Common;

namespace ZenmeTor.System
{
    /// <summary>
    /// Typed view of a company's SQLCache for one table. Lookups return null when the key is not
    /// cached or the cached record is not a T.
    /// </summary>
    public class SQLTableCache<T> where T : class, TorlatecBaseEntity, IdKey, new()
    {
        public readonly SQLCache Cache;

        public SQLTableCache(SQLCache cache)
        {
            Cache = cache;
        }

        public int Count { get { return Cache.Count; } }

        public T Get(string KeyStr)
        {
            return Cache.Get(KeyStr) as T;
        }

        public T Get(int RowId)
        {
            return Cache.Get(RowId) as T;
        }
    }
}
