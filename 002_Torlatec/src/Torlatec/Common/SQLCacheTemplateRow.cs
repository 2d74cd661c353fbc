/*
 * Keeps rows in an array sorted by ascending RowId, and UsedInArray counts how many leading slots
 * are live. Lookups use a binary search (Find) over that prefix. Add, Delete and Update lock on
 * the instance and increment version. Add and Delete either write into the current array or build
 * a new one and swap it in. Readers take arrInt and UsedInArray into locals without locking.
 * _MaxRowIdEver keeps the highest id seen, so MaxRowId does not drop when the top row is deleted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Torlatec.Common;
using System.Linq;

namespace Torlatec.Common
{
    public class SQLCacheTemplateRow<T> where T : class, IRowId
    {
        /// <summary>
        /// May be longer than UsedInArray. Only the first UsedInArray slots hold rows, and they are
        /// sorted by RowId.
        /// </summary>
        private T[] arrInt;
        private int UsedInArray; // used in arrInt
        /// <summary>
        /// Runtime element type for every array this class creates, so a replacement array keeps
        /// the original array's element type, which may be a subtype of T.
        /// </summary>
        public readonly Type ArrayType;
        public DateTime Loaded;
        public bool ReadOnly;
        /// <summary>
        /// Raised by Add and by recomputation. It is reset to 0 only when Delete removes the last
        /// remaining row.
        /// </summary>
        public int _MaxRowIdEver;
        public int version;

        /// <summary>
        /// Resets only the count. The array contents and _MaxRowIdEver stay as they are.
        /// </summary>
        public void Clear() { UsedInArray = 0; }

        public int Count { get { return UsedInArray; } }

        /// <summary>
        /// Returns the whole backing array, including any slots past Count.
        /// </summary>
        public T[] GetRecords { get { return arrInt; } }

        public List<int> GetKeyList()
        {
            var keys = new List<int>();
            var items = arrInt;
            var _UsedInArray = UsedInArray;
            for (var i = 0; i < _UsedInArray; i++)
            {
                var obj = items[i];
                // Skips null slots, because Delete nulls the slot when it removes the last row.
                if (obj != null)
                    keys.Add(obj.RowId);
            }

            return keys;
        }

        public int MaxRowId
        {
            // The larger of the last row's id and the id ever seen. For example, rows 3 and 7 with
            // _MaxRowIdEver 9 give 9.
            get { return UsedInArray <= 0 ? _MaxRowIdEver : Math.Max(arrInt[UsedInArray - 1].RowId, _MaxRowIdEver); }
        }

        public T Last
        {
            get { return UsedInArray <= 0 ? null : arrInt[UsedInArray - 1]; }
        }

        private static CompareInt compareInt;
        public static CompareInt KeyIntSorter { get { return compareInt ?? (compareInt = new CompareInt()); } }

        public class CompareInt : IComparer, IComparer<IRowId>
        {
            /// <summary>
            /// Subtracting the two ids orders rows by ascending RowId.
            /// </summary>
            public int Compare(IRowId x, IRowId y) { return x.RowId - y.RowId; ; }
            public int Compare(object x, object y) { return Compare((T)x, (T)y); }
        }

        public SQLCacheTemplateRow(IEnumerable<T> list, Type ObjectType)
        {
            Loaded = DateTime.UtcNow;
            if (compareInt == null)
                compareInt = new CompareInt();

            // Count() enumerates the list once to size the array, and the foreach below enumerates
            // it again.
            var len = list != null ? list.Count() : 0;
            var arr = (T[])Array.CreateInstance(ObjectType, len);
            if (len > 0)
            {
                var i = 0;
                foreach (var rec in list)
                    arr[i++] = rec;
            }

            ArrayType = ObjectType;

            arrInt = arr;
            UsedInArray = len;
            // Sorts only the first len entries, using the comparer.
            Array.Sort(arr, 0, len, compareInt);
            _MaxRowIdEver = MaxRowId;
        }

        /// <summary>
        /// With a null type, the element type falls back to the first row's runtime type, or to T
        /// when the array is empty.
        /// </summary>
        public SQLCacheTemplateRow(T[] list) : this(list, null)
        {
        }

        public SQLCacheTemplateRow(T[] arr, Type ObjectType)
        {
            Loaded = DateTime.UtcNow;
            if (compareInt == null)
                compareInt = new CompareInt();

            if (arr == null || arr.Length == 0)
            {
                if (ObjectType == null)
                    ObjectType = typeof(T);

                // Even an empty cache gets a typed array and ArrayType, so that Add can later grow
                // it.
                arrInt = (T[])Array.CreateInstance(ObjectType, 0);
                ArrayType = ObjectType;
                return;
            }

            ArrayType = ObjectType ?? arr[0].GetType();

            UsedInArray = arr.Length;
            // Adopts the caller's array rather than copying it, so the caller's array is sorted in
            // place.
            arrInt = arr;
            // Array covariance lets T[] be viewed as IRowId[], so the IComparer<IRowId> overload
            // applies.
            var arrToBeSorted = (IRowId[])arr;
            Array.Sort(arrToBeSorted, compareInt);
            _MaxRowIdEver = MaxRowId;
        }


        /// <summary>
        /// Sorts and adopts the given array in place. _MaxRowIdEver is recomputed from the old
        /// value and the new top id, so it never decreases here.
        /// </summary>
        public void UpdateAllValues(T[] arr)
        {
            var arrToBeSorted = (IRowId[])arr;
            Array.Sort(arrToBeSorted, compareInt);
            UsedInArray = arr.Length;
            arrInt = arr;
            version++;
            Loaded = DateTime.UtcNow;
            _MaxRowIdEver = MaxRowId;
        }

        /// <summary>
        /// Binary search over the first min(Length, UsedInArray) slots. It returns the index on a
        /// hit and a value below zero otherwise. With ids 2,5,9: searching 5 gives 1, searching 6
        /// ends at hi 2 and gives -2, and searching 1 or searching an empty array gives -1. Callers
        /// only test for a result below zero.
        /// </summary>
        static int Find(int Id, T[] items, int UsedInArray)
        {
            var lo = 0;
            var hi = Math.Min(items.Length, UsedInArray) - 1;
            while (lo < hi)
            {
                var i = ((hi - lo) >> 1) + lo;

                var o = items[i].RowId;
                if (Id < o)
                    hi = i;
                else if (Id > o)
                    lo = i + 1;
                else
                    return i;
            }

            if (hi >= 0)
            {
                var obj = items[hi];
                if (obj.RowId == Id)
                    return hi;
                else if (hi > 0)
                    return -hi;
            }

            return -1;
        }

        public int GetIndex(int Id)
        {
            return Find(Id, arrInt, UsedInArray);
        }

        public T First()
        {
            var _UsedInArray = UsedInArray;
            var items = arrInt;
            for (var i = 0; i < _UsedInArray; i++)
            {
                var t = items[i];
                if (t != null)
                    return t;
            }

            return null;
        }

        public T Get(int? Id)
        {
            return Id == null ? null : Get(Id.Value);
        }

        /// <summary>
        /// Returns null when the id is not cached.
        /// </summary>
        public T Get(int Id)
        {
            var items = arrInt;
            var index = Find(Id, items, UsedInArray);
            return (index < 0) ? null : items[index];
        }

        /// <summary>
        /// Get a row from the cache and if it isnot of the correct type, this function will create a new row of correct type and returns it. The old row in the cache will also be updated and replace with the new row of correct type
        /// [use with care, its not often you use this function]
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="RetType"></param>
        /// <returns></returns>
        public T Get(int Id, Type RetType)
        {
            var items = arrInt;
            var index = Find(Id, items, UsedInArray);
            if (index < 0)
                return null;

            var rec = items[index];
            // If the row already has the requested type, the same object is returned. Otherwise it
            // is copied into a new RetType instance, which must be a TorlatecBaseEntity, and the
            // copy replaces the cached row unless ReadOnly is set.
            if (rec.GetType() == RetType)
                return rec;

            // Converting records
            var newrecord = (T)StreamingManager.Copy((TorlatecBaseEntity)rec, (TorlatecBaseEntity)Activator.CreateInstance(RetType));
            if (!ReadOnly)
                items[index] = newrecord;
            return newrecord;
        }

        public T Add(T obj)
        {
            var Id = obj.RowId;
            // Rows with RowId 0 are never cached, and null is returned.
            if (Id == 0)
                return null;

            lock (this)
            {
                var items = arrInt;
                var numberOfItems = UsedInArray;
                var isSet = false;
                // Fast path: when the array has spare slots and the new id is above the current
                // top, the row is written in place with no reallocation. An equal top id returns
                // the cached row unchanged.
                if (numberOfItems > 0 && numberOfItems < items.Length)
                {
                    var itemObj = items[numberOfItems - 1].RowId; // highest in array
                    if (itemObj < Id)
                    {
                        items[numberOfItems] = obj;
                        isSet = true;
                    }
                    else if (itemObj == Id)
                        return items[numberOfItems - 1];
                }

                if (!isSet)
                {
                    // Otherwise a new array one slot longer is built by scanning downward for the
                    // first smaller id. Adding 7 to 2,5,9 stops at 5 and gives 2,5,7,9.
                    var newItems = (T[])Array.CreateInstance(ArrayType, numberOfItems + 1);
                    var i = numberOfItems;
                    while (--i >= 0)
                    {
                        var rec = items[i];
                        var _rowid = rec.RowId;
                        if (_rowid < Id)
                        {
                            Array.Copy(items, newItems, i + 1);
                            Array.Copy(items, i + 1, newItems, i + 2, numberOfItems - i - 1);
                            newItems[i + 1] = obj;
                            arrInt = newItems;
                            isSet = true;
                            break;
                        }
                        else if (_rowid == Id)
                            return rec;

                        // On the first step of the scan, a binary search finds a duplicate id
                        // anywhere in the array and returns the cached row instead of inserting.
                        if (i + 1 == numberOfItems) // not at end, lets have a look
                        {
                            var index = Find(Id, items, numberOfItems);
                            if (index >= 0)
                                return items[index];
                            i = Math.Min(3 - index, i);
                        }
                    }

                    // No smaller id was found, so the row goes first and everything else shifts up
                    // by one.
                    if (!isSet)
                    {
                        // lowest id, insert first
                        Array.Copy(items, 0, newItems, 1, numberOfItems);
                        newItems[0] = obj;
                        arrInt = newItems;
                    }
                }

                UsedInArray = numberOfItems + 1;
                version++;
                if (Id > _MaxRowIdEver)
                    _MaxRowIdEver = Id;
            }
            // Returns obj when it was inserted, or the already cached row when its id was present.
            return obj;
        }

        /// <summary>
        /// Linear scan by id. Returns obj when it was removed, or null for id 0 or an id not found.
        /// </summary>
        public T Delete(T obj)
        {
            var Id = obj.RowId;
            if (Id == 0)
                return null;
            lock (this)
            {
                var items = arrInt;
                var count = UsedInArray;
                for (var i = 0; i < count; i++)
                {
                    var rec = items[i];
                    if (rec.RowId == Id)
                    {
                        // Removing the last row only nulls its slot and keeps the array. Any other
                        // position gets a new shorter array, so deleting 5 from 2,5,9 gives 2,9.
                        if (i + 1 == count)
                            items[i] = null;
                        else
                        {
                            // bygg ny variabel
                            var newItems = (T[])Array.CreateInstance(ArrayType, count - 1);
                            Array.Copy(items, newItems, i);
                            Array.Copy(items, i + 1, newItems, i, count - i - 1);
                            UsedInArray = count - 1;
                            arrInt = newItems;
                        }
                        version++;
                        UsedInArray = count - 1;
                        // The id ceiling resets only when the cache becomes empty. Otherwise a
                        // deleted top id still counts in MaxRowId.
                        if (count == 1)
                            _MaxRowIdEver = 0;
                        return obj;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Replaces the cached row that has the same id, in place. Unknown ids and id 0 are ignored
        /// rather than inserted.
        /// </summary>
        public void Update(T obj)
        {
            var Id = obj.RowId;
            if (Id == 0)
                return;

            lock (this)
            {
                var arrObjects = arrInt;
                var index = Find(obj.RowId, arrObjects, UsedInArray);
                if (index < 0)
                    return;

                arrObjects[index] = obj;
            }
            version++;
        }
    }
}
