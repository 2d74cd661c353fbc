using System;
using System.Collections;
using System.Collections.Generic;

namespace Torlatec.Common
{
    /// <summary>
    /// Client-side cache of the records of one table. The records are kept twice: sorted by RowId
    /// (GetRecords) and sorted by KeyStr, case-insensitive (GetKeyStrRecords), so both kinds of key
    /// are found by binary search. Changes replace the arrays (copy on write), so an array a
    /// caller already holds never changes under it. Both arrays are created with ArrayType as
    /// element type, so callers can cast them to the table's own array type.
    /// </summary>
    public class SQLCache
    {
        IdKey[] arrRowId;   // sorted by RowId, no null slots
        IdKey[] arrKeyStr;  // sorted by KeyStr; null until asked for after a change
        public readonly Type ArrayType;
        /// <summary>
        /// A read-only cache never swaps its rows for converted copies in Get(key, RetType).
        /// </summary>
        public bool ReadOnly;
        /// <summary>
        /// Set when the table is known to have changed on the server; cleared by UpdateAllValues.
        /// </summary>
        public bool IsUpdated;
        public List<SQLCacheFilter> CacheFilters;

        public SQLCache(IdKey[] arr) : this(arr, null, false)
        {
        }

        public SQLCache(IdKey[] arr, bool ReadOnly) : this(arr, null, ReadOnly)
        {
        }

        /// <summary>
        /// With no ObjectType the element type of arr becomes the array type of the cache.
        /// </summary>
        public SQLCache(IdKey[] arr, Type ObjectType, bool ReadOnly)
        {
            ArrayType = ObjectType ?? arr?.GetType().GetElementType() ?? typeof(IdKey);
            this.ReadOnly = ReadOnly;
            arrRowId = SortByRowId(arr);
        }

        #region Comparers
        internal static int CompareKey(string x, string y)
        {
            return string.Compare(x, y, StringComparison.OrdinalIgnoreCase);
        }

        public class CompareKeyStr : IComparer, IComparer<IdKey>
        {
            public int Compare(IdKey x, IdKey y)
            {
                if (x == null)
                    return y == null ? 0 : -1;
                if (y == null)
                    return 1;
                return CompareKey(x.KeyStr, y.KeyStr);
            }
            public int Compare(object x, object y) { return Compare((IdKey)x, (IdKey)y); }
        }

        class CompareRowId : IComparer<IdKey>
        {
            public int Compare(IdKey x, IdKey y) { return x.RowId.CompareTo(y.RowId); }
        }

        static readonly CompareRowId rowIdSorter = new CompareRowId();

        /// <summary>
        /// Sorts records by KeyStr, case-insensitive; the order SQLCacheTemplate.Find searches.
        /// </summary>
        public static readonly CompareKeyStr KeyStrSorter = new CompareKeyStr();
        #endregion

        #region Reading
        public int Count { get { return arrRowId.Length; } }

        /// <summary>
        /// All records sorted by RowId.
        /// </summary>
        public IdKey[] GetRecords { get { return arrRowId; } }

        /// <summary>
        /// All records sorted by RowId; the cache holds no null slots.
        /// </summary>
        public IdKey[] GetNotNullArray { get { return arrRowId; } }

        /// <summary>
        /// All records sorted by KeyStr (case-insensitive). GetIndex returns positions in this array.
        /// </summary>
        public IdKey[] GetKeyStrRecords
        {
            get
            {
                var arr = arrKeyStr;
                if (arr == null)
                {
                    lock (this)
                    {
                        arr = arrKeyStr;
                        if (arr == null)
                        {
                            arr = (IdKey[])arrRowId.Clone();
                            Array.Sort(arr, KeyStrSorter);
                            arrKeyStr = arr;
                        }
                    }
                }
                return arr;
            }
        }

        public IdKey Get(string KeyStr)
        {
            if (KeyStr == null)
                return null;
            var arr = GetKeyStrRecords;
            var i = SQLCacheTemplate<IdKey>.Find(KeyStr, arr, arr.Length);
            return i >= 0 ? arr[i] : null;
        }

        public IdKey Get(int RowId)
        {
            var arr = arrRowId;
            var i = FindRowId(RowId, arr);
            return i >= 0 ? arr[i] : null;
        }

        /// <summary>
        /// Returns the record as RetType. A record of another type is copied into a new RetType
        /// record, which also takes its place in the cache unless the cache is ReadOnly.
        /// </summary>
        public IdKey Get(string KeyStr, Type RetType)
        {
            return Convert(Get(KeyStr), RetType);
        }

        public IdKey Get(int RowId, Type RetType)
        {
            return Convert(Get(RowId), RetType);
        }

        /// <summary>
        /// Position of the record in GetKeyStrRecords, or a negative number if it is not cached.
        /// </summary>
        public int GetIndex(string KeyStr)
        {
            if (KeyStr == null)
                return -1;
            var arr = GetKeyStrRecords;
            return SQLCacheTemplate<IdKey>.Find(KeyStr, arr, arr.Length);
        }

        public int GetIndex(int RowId)
        {
            var rec = Get(RowId);
            if (rec == null)
                return -1;
            var arr = GetKeyStrRecords;
            var i = rec.KeyStr != null ? SQLCacheTemplate<IdKey>.Find(rec.KeyStr, arr, arr.Length) : -1;
            if (i >= 0 && arr[i] == rec)
                return i;
            return Array.IndexOf(arr, rec);
        }
        #endregion

        #region Changing
        /// <summary>
        /// Adds the record. A record with RowId 0 is not stored (null is returned); if the RowId is
        /// already cached, the cached record stays and is returned.
        /// </summary>
        public IdKey Add(IdKey rec)
        {
            if (rec == null || rec.RowId == 0)
                return null;
            lock (this)
            {
                var arr = arrRowId;
                var i = FindRowId(rec.RowId, arr);
                if (i >= 0)
                    return arr[i];
                rec = Fit(rec);
                arrRowId = Insert(arr, ~i, rec);
                InsertKeyStr(rec);
            }
            return rec;
        }

        /// <summary>
        /// Replaces the cached record with rec. The cached record is found by RowId, otherwise by
        /// OrgKey (the key before the change) or rec.KeyStr. Returns false when nothing matched;
        /// rec is then not added.
        /// </summary>
        public bool Update(IdKey rec, string OrgKey)
        {
            if (rec == null)
                return false;
            lock (this)
            {
                var old = rec.RowId != 0 ? Get(rec.RowId) : null;
                if (old == null)
                    old = Get(OrgKey ?? rec.KeyStr);
                if (old == null)
                    return false;

                Remove(old);
                rec = Fit(rec);
                var other = Get(rec.RowId);
                if (other != null)
                    Remove(other);
                var arr = arrRowId;
                arrRowId = Insert(arr, ~FindRowId(rec.RowId, arr), rec);
                InsertKeyStr(rec);
            }
            return true;
        }

        /// <summary>
        /// Removes the record with the same RowId (or, for RowId 0, the same KeyStr). Returns the
        /// removed record, or null if it was not cached.
        /// </summary>
        public IdKey Delete(IdKey rec)
        {
            if (rec == null)
                return null;
            lock (this)
            {
                var old = rec.RowId != 0 ? Get(rec.RowId) : Get(rec.KeyStr);
                if (old == null)
                    return null;
                Remove(old);
                return old;
            }
        }

        /// <summary>
        /// Replaces the whole content with a freshly loaded list; the cache is then up to date.
        /// </summary>
        public void UpdateAllValues(IdKey[] arr)
        {
            var sorted = SortByRowId(arr);
            lock (this)
            {
                arrRowId = sorted;
                arrKeyStr = null;
                IsUpdated = false;
            }
        }
        #endregion

        #region Helpers
        IdKey[] SortByRowId(IdKey[] arr)
        {
            int n = 0;
            if (arr != null)
                foreach (var rec in arr)
                    if (rec != null)
                        n++;
            var res = (IdKey[])Array.CreateInstance(ArrayType, n);
            if (n > 0)
            {
                n = 0;
                foreach (var rec in arr)
                    if (rec != null)
                        res[n++] = Fit(rec);
                Array.Sort(res, rowIdSorter);
            }
            return res;
        }

        /// <summary>
        /// Binary search by RowId; not found gives the bitwise complement of the insert position.
        /// </summary>
        static int FindRowId(int RowId, IdKey[] arr)
        {
            int lo = 0, hi = arr.Length - 1;
            while (lo <= hi)
            {
                var i = lo + ((hi - lo) >> 1);
                var o = arr[i].RowId;
                if (RowId < o)
                    hi = i - 1;
                else if (RowId > o)
                    lo = i + 1;
                else
                    return i;
            }
            return ~lo;
        }

        /// <summary>
        /// A record that does not fit the cache's array type is copied into a new ArrayType record.
        /// </summary>
        IdKey Fit(IdKey rec)
        {
            if (ArrayType.IsInstanceOfType(rec))
                return rec;
            return (IdKey)StreamingManager.Copy((TorlatecBaseEntity)rec, (TorlatecBaseEntity)Activator.CreateInstance(ArrayType));
        }

        IdKey Convert(IdKey rec, Type RetType)
        {
            if (rec == null || RetType == null || rec.GetType() == RetType)
                return rec;
            var newrec = (IdKey)StreamingManager.Copy((TorlatecBaseEntity)rec, (TorlatecBaseEntity)Activator.CreateInstance(RetType));
            if (!ReadOnly && ArrayType.IsAssignableFrom(RetType))
            {
                lock (this)
                {
                    if (Get(rec.RowId) == rec)
                    {
                        Remove(rec);
                        var arr = arrRowId;
                        arrRowId = Insert(arr, ~FindRowId(newrec.RowId, arr), newrec);
                        InsertKeyStr(newrec);
                    }
                }
            }
            return newrec;
        }

        IdKey[] Insert(IdKey[] arr, int at, IdKey rec)
        {
            var n = arr.Length;
            var res = (IdKey[])Array.CreateInstance(ArrayType, n + 1);
            Array.Copy(arr, res, at);
            res[at] = rec;
            Array.Copy(arr, at, res, at + 1, n - at);
            return res;
        }

        IdKey[] RemoveAt(IdKey[] arr, int at)
        {
            var n = arr.Length;
            var res = (IdKey[])Array.CreateInstance(ArrayType, n - 1);
            Array.Copy(arr, res, at);
            Array.Copy(arr, at + 1, res, at, n - at - 1);
            return res;
        }

        // callers hold the lock
        void InsertKeyStr(IdKey rec)
        {
            var arr = arrKeyStr;
            if (arr == null)
                return;
            var i = SQLCacheTemplate<IdKey>.Find(rec.KeyStr, arr, arr.Length);
            arrKeyStr = Insert(arr, i >= 0 ? i : ~i, rec);
        }

        // callers hold the lock
        void Remove(IdKey rec)
        {
            var arr = arrRowId;
            var i = Array.IndexOf(arr, rec);
            if (i >= 0)
                arrRowId = RemoveAt(arr, i);
            arr = arrKeyStr;
            if (arr != null)
            {
                i = Array.IndexOf(arr, rec);
                if (i >= 0)
                    arrKeyStr = RemoveAt(arr, i);
            }
        }
        #endregion
    }
}
