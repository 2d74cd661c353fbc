/*
 * Looks up a company's cached table records by string key or row id and returns them either as
 * stored or as a caller-chosen client entity type. ClientHelper sends lookups through delegates
 * installed by one of the Init overloads, and Init has to run first because the cache delegate is
 * called without a null check. When that delegate yields no cache, the force-load paths ask the
 * company to fill one through the global session. Records not already of the requested type are
 * converted by the client-type delegate, by a typed cache read, or by copying fields into a new
 * instance. IRowIdCache wraps one query result as a row-id cache.
 */
using System;
using Torlatec.Common;
using Torlatec.Common.DBGenerator;
using ZenmeTor.System;
using ZenmeTor.Service;
using Torlatec.Common.Utility;
using Torlatec.DataModel;
using System.Runtime.CompilerServices;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Holds one cache of T built from a single query; Get and Add dereference the cache, so Load
    /// must be called before either.
    /// </summary>
    public class IRowIdCache<T> where T : class, TorlatecBaseEntity, IRowId, new()
    {
        SQLCacheTemplateRow<T> cache;
        public void Load(QueryAPI api)
        {
            // The company creates the T instance that Query takes as its query type, and GetResult
            // blocks the calling thread until the records arrive.
            var qType = api.CompanyEntity.CreateUserType<T>();
            var recs = api.Query<T>(qType).GetAwaiter().GetResult();
            // Each Load replaces the cache with a new one, so rows earlier passed to Add survive
            // only if the query returns them again.
            cache = new SQLCacheTemplateRow<T>(recs);
        }
        public T Get(int Rowid)
        {
            return cache.Get(Rowid);
        }
        public void Add(T Row)
        {
            cache.Add(Row);
        }
    }
    public static class ClientHelper
    {
        /// <summary>
        /// When true, misses in GetRecordClient and a null key in the string GetRefClient return
        /// the company's shared blank row instead of null.
        /// </summary>
        public static bool ReturnEmptyRecord;

        /// <summary>
        /// Optional converter from a cached record to a client type, set only through
        /// SetClientTypeGet; when null, GetRef returns the cached record itself and the client
        /// lookups copy fields into a new instance instead.
        /// </summary>
        static GetClientType dlgGetType;
        public static GetRecordCacheRowId dlgGetRecordCacheRowId;
        public static GetRecordCache dlgGetRecordCache;
        public static GetCache dlgGetCache;

        public static void Init(GetCache _dlgGetCache, GetRecordCache _dlgGetRecordCache, GetRecordCacheRowId _dlgGetRecordCacheRowId)
        {
            // Installing the defaults first and then overwriting them is required; reversing the
            // order would let the defaults replace the caller's record delegates.
            Init(_dlgGetCache);
            dlgGetRecordCache = _dlgGetRecordCache;
            dlgGetRecordCacheRowId = _dlgGetRecordCacheRowId;
        }
        public static void Init(GetCache _dlgGetCache)
        {
            Global.InitTypes();
            dlgGetCache = _dlgGetCache;
            dlgGetRecordCache = ApiGetRecordCache;
            dlgGetRecordCacheRowId = ApiGetRecordCacheRowId;
        }

        /// <summary>
        /// Installs the defaults only when no cache delegate is set yet, so a later call keeps
        /// delegates from an earlier Init, while InitTypes still runs on every call.
        /// </summary>
        public static void Init()
        {
            Global.InitTypes();

            if (dlgGetCache == null)
            {
                dlgGetCache = ApiGetCache;
                dlgGetRecordCache = ApiGetRecordCache;
                dlgGetRecordCacheRowId = ApiGetRecordCacheRowId;
            }
        }

        public static void SetClientTypeGet(GetClientType _dlgGetType)
        {
            dlgGetType = _dlgGetType;
        }

        static SQLCache ApiGetCache(int CompanyId, Type TableType)
        {
            return Company.GetCache(CompanyId, TableType);
        }

        /// <summary>
        /// Default record delegates resolve through GetRefForceLoad and cast the IdKey result to
        /// the entity type.
        /// </summary>
        static TorlatecBaseEntity ApiGetRecordCache(int CompanyId, Type TableType, string KeyStr) { return (TorlatecBaseEntity)GetRefForceLoad(CompanyId, TableType, KeyStr); }
        static TorlatecBaseEntity ApiGetRecordCacheRowId(int CompanyId, Type TableType, int Key) { return (TorlatecBaseEntity)GetRefForceLoad(CompanyId, TableType, Key); }

        /// <summary>
        /// Internal entry points that go through whichever record delegates Init installed.
        /// </summary>
        internal static TorlatecBaseEntity GetRecord(int CompanyId, Type TableType, string Key) { return dlgGetRecordCache(CompanyId, TableType, Key); }
        internal static TorlatecBaseEntity GetRecord(int CompanyId, Type TableType, int Key) { return dlgGetRecordCacheRowId(CompanyId, TableType, Key); }

        public delegate TorlatecBaseEntity GetClientType(int CompanyId, IdKey baseRec, Type ClientType);
        public delegate SQLCache GetCache(int CompanyId, Type TableType);

        public delegate TorlatecBaseEntity GetRecordCache(int CompanyId, Type TableType, string KeyStr);
        public delegate TorlatecBaseEntity GetRecordCacheRowId(int CompanyId, Type TableType, int RowId);

        /// <summary>
        /// Retrieves the reference for this defined table-type, loading the cache if needed.
        /// The key is expected to be the KeyStr-field.
        /// </summary>
        public static IdKey GetRefForceLoad(int CompanyId, Type TableType, string Key)
        {
            // A null key returns null before any cache is touched; an empty string is still looked
            // up.
            if (Key == null)
                return null;
            SQLCache cache = dlgGetCache(CompanyId, TableType);
            if (cache != null)
                return cache.Get(Key);
            // With no cache from the delegate, the company's GetCache receives a QueryAPI on the
            // global session so it can load one; a missing company or cache gives null through the
            // null-conditional chain.
            if (Session.GlobalSession != null)
            {
                var com = Company.Get(CompanyId);
                return com?.GetCache(TableType, new QueryAPI(Session.GlobalSession, com))?.Get(Key);
            }
            return null;
        }
        public static IdKey GetRefForceLoad(int CompanyId, Type TableType, int Key)
        {
            // Row id 0 counts as no key.
            if (Key == 0)
                return null;
            SQLCache cache = dlgGetCache(CompanyId, TableType);
            if (cache != null)
                return cache.Get(Key);
            if (Session.GlobalSession != null)
            {
                var com = Company.Get(CompanyId);
                return com?.GetCache(TableType, new QueryAPI(Session.GlobalSession, com))?.Get(Key);
            }
            return null;
        }

        /// <summary>
        /// Table-id overloads ignore the delegates and read the company's user-table cache
        /// directly, loading it on a miss; a null key or TableId 0 returns null.
        /// </summary>
        public static IdKey GetRefForceLoad(int CompanyId, int TableId, string Key)
        {
            if (Key == null || TableId == 0)
                return null;

            var company = Company.Get(CompanyId);
            if (company == null)
                return null;

            var cache = company.GetUserTableCache(TableId);
            if (cache == null)
            {
                if (Session.GlobalSession == null)
                    return null;

                // The asynchronous load is blocked on; a null result means nothing could be
                // loaded.
                cache = company.LoadUserTableCache(null, TableId, new QueryAPI(Session.GlobalSession, company)).GetAwaiter().GetResult();
                if (cache == null)
                    return null;
            }
            return cache.Get(Key);
        }
        public static IdKey GetRefForceLoad(int CompanyId, int TableId, int Key)
        {
            if (Key == 0 || TableId == 0)
                return null;

            var company = Company.Get(CompanyId);
            if (company == null)
                return null;

            var cache = company.GetUserTableCache(TableId);
            if (cache == null)
            {
                if (Session.GlobalSession == null)
                    return null;

                cache = company.LoadUserTableCache(null, TableId, new QueryAPI(Session.GlobalSession, company)).GetAwaiter().GetResult();
                if (cache == null)
                    return null;
            }
            return cache.Get(Key);
        }

        /// <summary>
        /// Retrieves the reference for this defined table-type from the cache.
        /// The key is expected to be the KeyStr-field.
        /// </summary>
        public static IdKey GetRef(int CompanyId, Type TableType, string Key)
        {
            // Never loads; a missing cache or key yields null. With a converter set, the record is
            // passed with a null client type and the result is cast back to IdKey.
            if (Key == null)
                return null;
            var idKey = dlgGetCache(CompanyId, TableType)?.Get(Key);
            if (idKey == null)
                return null;
            return dlgGetType == null ? idKey : (IdKey)dlgGetType(CompanyId, idKey, null);
        }
        public static IdKey GetRef(int CompanyId, int TableId, string Key)
        {
            if (Key == null)
                return null;
            // No loading, no conversion and no TableId 0 check, unlike the force-load version.
            return Company.Get(CompanyId)?.GetUserTableCache(TableId)?.Get(Key);
        }

        /// <summary>
        /// Retrieves the reference for this defined table-type from the cache.
        /// The key is expected to be the RowId
        /// </summary>
        public static IdKey GetRef(int CompanyId, Type TableType, int Key)
        {
            // Unlike the string overload, key 0 is not filtered and the converter is not applied.
            return dlgGetCache(CompanyId, TableType)?.Get(Key);
        }
        /// <summary>
        /// Keeps one blank row per table type in the company's EmptyRows and hands the same
        /// instance to every caller. The lock makes check-and-add atomic so two threads cannot both
        /// create a row for one type. A row first stored under a different T comes back as null
        /// from the as-cast.
        /// </summary>
        internal static T GetEmptyRow<T>(int CompanyId, Type TableType) where T : class, IdKey, TorlatecBaseEntity, new()
        {
            var cmp = Company.Get(CompanyId);
            var EmptyRows = cmp?.EmptyRows;
            if (EmptyRows == null)
                return null;
            IdKey Row;
            lock (EmptyRows)
            {
                if (EmptyRows.TryGetValue(TableType, out Row))
                    return Row as T;

                var table = cmp.CreateUserType<T>();
                ((TorlatecBaseEntity)table).CompanyId = CompanyId;
                EmptyRows.Add(TableType, table);
                return table;
            }
        }
        /// <summary>
        /// Fetches through the row-id record delegate; a record already of type T is returned as
        /// is, otherwise StreamingManager.Copy fills a newly created T from it.
        /// </summary>
        internal static T GetRecordClient<T>(int CompanyId, Type TableType, int Key) where T : class, IdKey, TorlatecBaseEntity, new()
        {
            var rec = dlgGetRecordCacheRowId(CompanyId, TableType, Key);
            if (rec == null)
            {
                if (ReturnEmptyRecord)
                    return GetEmptyRow<T>(CompanyId, TableType);
                return null;
            }

            var Trec = rec as T;
            if (Trec != null)
                return Trec;
            var ClientTable = new T();
            StreamingManager.Copy(rec, ClientTable);
            return ClientTable;
        }
        internal static T GetRecordClient<T>(int CompanyId, Type TableType, string Key) where T : class, IdKey, TorlatecBaseEntity, new()
        {
            var rec = dlgGetRecordCache(CompanyId, TableType, Key);
            if (rec == null)
            {
                if (ReturnEmptyRecord)
                    return GetEmptyRow<T>(CompanyId, TableType);
                return null;
            }

            var Trec = rec as T;
            if (Trec != null)
                return Trec;
            var ClientTable = new T();
            StreamingManager.Copy(rec, ClientTable);
            return ClientTable;
        }

        /// <summary>
        /// Order of cases: null key gives the blank row or null; no cache falls back to
        /// GetRecordClient and its record delegate; a key absent from the cache gives null even
        /// when ReturnEmptyRecord is set; otherwise the found row is converted to T.
        /// </summary>
        public static T GetRefClient<T>(int CompanyId, Type TableType, string Key) where T : class, IdKey, TorlatecBaseEntity, new()
        {
            if (Key == null)
            {
                if (ReturnEmptyRecord)
                    return GetEmptyRow<T>(CompanyId, TableType);
                return null;
            }
            var cache = dlgGetCache(CompanyId, TableType);
            if (cache == null)
                return GetRecordClient<T>(CompanyId, TableType, Key);
            var idKey = cache.Get(Key);
            if (idKey == null)
                return null;

            var Trec = idKey as T;
            if (Trec != null)
                return Trec;

            // A cache that is not read-only is asked for the row in type T directly, and a non-T
            // result becomes null.
            if (!cache.ReadOnly)
                return cache.Get(Key, typeof(T)) as T;

            // For a read-only cache the converter is used when set, otherwise fields are copied
            // into a new T.
            if (dlgGetType != null)
            {
                var cTable = dlgGetType(CompanyId, idKey, typeof(T));
                return cTable as T;
            }
            else
            {
                var ClientTable = new T();
                StreamingManager.Copy((TorlatecBaseEntity)idKey, ClientTable);
                return ClientTable;
            }
        }

        public static T GetRefClient<T>(int CompanyId, Type TableType, int Key) where T : class, IdKey, TorlatecBaseEntity, new()
        {
            // Unlike the string overload, key 0 returns null even when ReturnEmptyRecord is set.
            if (Key == 0)
                return null;
            var cache = dlgGetCache(CompanyId, TableType);
            if (cache == null)
                return GetRecordClient<T>(CompanyId, TableType, Key);
            var idKey = cache.Get(Key);
            if (idKey == null)
                return null;

            var Trec = idKey as T;
            if (Trec != null)
                return Trec;

            if (!cache.ReadOnly)
                return cache.Get(Key, typeof(T)) as T;

            if (dlgGetType != null)
            {
                var cTable = dlgGetType(CompanyId, idKey, typeof(T));
                return cTable as T;
            }
            else
            {
                var ClientTable = new T();
                StreamingManager.Copy((TorlatecBaseEntity)idKey, ClientTable);
                return ClientTable;
            }
        }

        /// <summary>
        /// Looks up a detail row whose cache key is the master's RowId from NumberConvert.ToString,
        /// an underscore, then Key. Null or empty keys return null, nothing is loaded, and
        /// MasterKey must not be null. A converter result is hard-cast, so a non-T result throws
        /// instead of giving null.
        /// </summary>
        public static T GetServerRef<T>(IdKey MasterKey, Type TableType, string Key) where T : class, IdKey, TorlatecBaseEntity, new()
        {
            if (string.IsNullOrEmpty(Key))
                return null;
            var ca = dlgGetCache(MasterKey.CompanyId, TableType);
            if (ca != null)
            {
                var _Key = NumberConvert.ToString(MasterKey.RowId) + "_" + Key;
                var idKey = ca.Get(_Key);
                if (idKey != null)
                {
                    if (dlgGetType != null)
                        return (T)dlgGetType(MasterKey.CompanyId, idKey, typeof(T));
                    else
                    {
                        var table = new T();
                        StreamingManager.Copy((TorlatecBaseEntity)idKey, table);
                        return table;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the company's cache for the table, loading it if it is not loaded yet
        /// </summary>
        /// <param name="CompanyId">The company the table is a part of</param>
        /// <param name="TableType">The type the table is defined by</param>
        /// <returns>
        /// The cache, or {null} if the company is not found or the cache is not loaded and there is no current session.
        /// </returns>
        public static SQLCache ForceLoadCache(int CompanyId, Type TableType)
        {
            // Asks the company directly instead of through the cache delegate, and when loading
            // through the global session it turns off UpdateCacheOnQuery on the query.
            var company = Company.Get(CompanyId);
            if (company != null)
            {
                var cache = company.GetCache(TableType);
                if (cache == null)
                {
                    if (Session.GlobalSession == null)
                        return null;
                    cache = company.GetCache(TableType, new QueryAPI(Session.GlobalSession, company) { UpdateCacheOnQuery = false });
                }
                return cache;
            }
            return null;
        }

        /// <summary>
        /// Gives the same result as the string GetName; both force-load the cache and return
        /// KeyName, or null when nothing is found.
        /// </summary>
        public static string GetNameKey(int CompanyId, Type TableType, string Key)
        {
            return GetRefForceLoad(CompanyId, TableType, Key)?.KeyName;
        }
        public static string GetName(int CompanyId, Type TableType, string Key)
        {
            return GetRefForceLoad(CompanyId, TableType, Key)?.KeyName;
        }
        public static string GetName(int CompanyId, Type TableType, int Key)
        {
            return GetRefForceLoad(CompanyId, TableType, Key)?.KeyName;
        }

        /// <summary>
        /// Turns a row id into the row's KeyStr, force-loading the cache; returns null for id 0 or
        /// a missing row.
        /// </summary>
        public static string GetKey(int CompanyId, Type TableType, int Key)
        {
            return GetRefForceLoad(CompanyId, TableType, Key)?.KeyStr;
        }

        /// <summary>
        /// Reads a public property by name via reflection; an unknown name returns null, while a
        /// null rec throws.
        /// </summary>
        public static object GetProperty(object rec, string Prop)
        {
            return rec.GetType().GetProperty(Prop)?.GetValue(rec);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static DateTime? DateTestNull(DateTime Date)
        {
            // DateTime.MinValue counts as no date and becomes null.
            return (Date == DateTime.MinValue) ? default(DateTime?) : Date;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double? DoubleTestNull(double Num) { return Num == 0d ? default(double?) : Num; }

        /// <summary>
        /// Treats a null s1 as equal to both null and "" in s2; the reverse does not hold, since s1
        /// = "" with s2 = null falls through to s1 == s2 and returns false.
        /// </summary>
        public static bool KeyEqual(string s1, string s2)
        {
            if (s1 == null && string.IsNullOrEmpty(s2))
                return true;
            else
                return s1 == s2;
        }
    }
}
