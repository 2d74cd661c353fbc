using Torlatec.Common;

namespace ZenmeTor.System
{
    /// <summary>
    /// A company's SQLCache for table T, as QueryAPI.GetCache&lt;T&gt; and LoadCache&lt;T&gt; return it.
    /// </summary>
    public class SQLTableCache<T>
    {
        public readonly SQLCache Cache;

        public SQLTableCache(SQLCache cache)
        {
            Cache = cache;
        }
    }
}
