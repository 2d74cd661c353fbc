using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZenmeTor.Service;
using Torlatec.Common;
using System.ComponentModel.DataAnnotations;
using Torlatec.ClientTools;
using Torlatec.DataModel;
using System.Reflection;
using System.Collections;

namespace ZenmeTor.System
{
    public class QueryAPI : BaseAPI
    {
        public bool ReturnNullOnException, UpdateCacheOnQuery, KeepTypeInQuery, ForcePrimarySQL;
        public Task BaseQueryTask;

        const int MaxSearch = 30, MaxOR = 40;

        public static Guid ValidateGuid { get { return new Guid(0xbf936681, 0xc091, 0x4580, 0xaa, 0xd4, 0x68, 0x6d, 0xc6, 0xda, 0xf6, 0x31); } }
        public static Guid GetKeyValuesGuid { get { return new Guid(0xe2db6586, 0xa42c, 0x438c, 0x80, 0x7a, 0xf3, 0x21, 0xa5, 0x91, 0x94, 0x33); } }
        public static Guid QueryGuid { get { return new Guid(0x19e8a654, 0xeb75, 0x48c0, 0xbf, 0x31, 0xf5, 0x08, 0xac, 0x8d, 0xb7, 0x92); } }
        public static Guid QueryMasterDetailGuid { get { return new Guid(0x29705b6e, 0x444f, 0x45d5, 0xb6, 0x7d, 0xf8, 0x3e, 0x34, 0x8a, 0x11, 0x0d); } }

        public override byte Version { get { return 3; } }
#if !SILVERLIGHT
        public QueryAPI(BaseAPI api) : base(api) { UpdateCacheOnQuery = TorlatecConnection.UpdateCacheOnQuery; }
        public QueryAPI(Session session, Company CompanyEntity) : base(session, CompanyEntity) { UpdateCacheOnQuery = TorlatecConnection.UpdateCacheOnQuery; }
#endif

        public SQLTableCache<T> GetCache<T>() where T : class, TorlatecBaseEntity, IdKey, new()
        {
            var cache = CompanyEntity.GetCache(typeof(T));
            if (cache != null)
                return new SQLTableCache<T>(cache);
            return null;
        }

        public SQLCache GetCache(Type ObjectType)
        {
            return CompanyEntity.GetCache(ObjectType);
        }

        public void LoadCacheInBackground(Type ObjectType)
        {
            if (CompanyEntity.GetCache(ObjectType) == null)
                CompanyEntity.LoadCache(ObjectType, this);
        }

        public Task<SQLCache> LoadCache(Type ObjectType)
        {
            return LoadCache(ObjectType, false);
        }

        public Task<SQLCache> LoadCache(Type ObjectType, bool force)
        {
            var cache = CompanyEntity.GetCache(ObjectType);
            if (cache == null || force)
                return CompanyEntity.LoadCache(ObjectType, this, force);
            var tcs = new TaskCompletionSource<SQLCache>();
            tcs.SetResult(cache);
            return tcs.Task;
        }

        public Task<SQLTableCache<T>> LoadCache<T>() where T : class, TorlatecBaseEntity, IdKey, new()
        {
            return LoadCache<T>(false);
        }

        public Task<SQLTableCache<T>> LoadCache<T>(bool force) where T : class, TorlatecBaseEntity, IdKey, new()
        {
            var tcs = new TaskCompletionSource<SQLTableCache<T>>(TaskCreationOptions.None);
            var cache = CompanyEntity.GetCache(typeof(T));
            if (cache != null && !force)
                tcs.SetResult(new SQLTableCache<T>(cache));
            else
            {
                var ltask = CompanyEntity.LoadCache(typeof(T), this, force);
                if (ltask.IsCompleted)
                    tcs.SetResult(new SQLTableCache<T>(ltask.Result));
                else
                {
                    ltask.ContinueWith((e) =>
                    {
                        if (e.IsFaulted)
                        {
                            _LastError = ErrorCodes.Exception;
                            if (ReturnNullOnException)
                                tcs.TrySetResult(null);
                            else
                                tcs.TrySetException(e.Exception);
                        }
                        else
                            tcs.SetResult(new SQLTableCache<T>(e.Result));
                    }, TaskContinuationOptions.None);
                }
            }
            return tcs.Task;
        }

#if !SILVERLIGHT
        public void SetMaster(TorlatecChildEntity Child, IEnumerable<TorlatecBaseEntity> MasterEntities)
        {
            if (Child != null)
            {
                if (MasterEntities != null)
                {
                    foreach (var mr in MasterEntities)
                        Child.SetMaster(mr);
                }
                else
                    Child.SetMaster(CompanyEntity);
            }
        }
#if !SILVERLIGHT
        internal static void StreamType(CustomWriter w, Type TableType)
        {
            w.write(TableType.Name);
        }

        internal static void StreamTypeAndRecord(CustomWriter w, TorlatecBaseEntity record)
        {
            StreamType(w, record.BaseEntityType());
            w.ToStream(record);
        }

        public Task<ErrorCodes> ValidateKeyStr(string KeyStr, Type TableType)
        {
            var cs = InitCall(ValidateGuid);
            StreamType(cs, TableType);
            cs.write(KeyStr);
            return CallErrorCode(cs);
        }

        internal Task<byte[]> CallKeyValues(Type TableType, int MaxRecords, string Filter)
        {
            var cs = InitCall(GetKeyValuesGuid);
            StreamType(cs, TableType);
            cs.writeNum(MaxRecords);
            cs.write(Filter);
            return Call(cs);
        }

        public Task<KeyNamePair[]> GetKeyValues(Type TableType, int MaxRecords, string Filter)
        {
            var tcs = new TaskCompletionSource<KeyNamePair[]>();
            var ctask = CallKeyValues(TableType, MaxRecords, Filter);
            ctask.ContinueWith((e) =>
            {
                if (e.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    if (ReturnNullOnException)
                        tcs.TrySetResult(null);
                    else
                        tcs.TrySetException(e.Exception);
                }
                else
                {
                    KeyNamePair[] arr;
                    var res = unpack(e.Result);
                    if (res != null)
                    {
                        arr = (KeyNamePair[])StreamingManager.ToArray(typeof(KeyNamePair), res, 88, CompanyId);
                    }
                    else
                        arr = null;
                    tcs.TrySetResult(arr);
                }
            }, TaskContinuationOptions.None);

            return tcs.Task;
        }
#endif

        private static Sorter PackWhere(StreamingManager cs, TorlatecBaseEntity SelectType, IEnumerable<TorlatecBaseEntity> Masters, IEnumerable<PropValuePair> PropWhere, bool LocalSort = false, bool forcePrimarySQL=false)
        {
            switch (SelectType.ClassId())
            {
                case 61:
                case 101:
                case 126:
                case 147:
                case 251:
                case 256:
                case 257:
                case 400:
                    cs.writeByte(forcePrimarySQL ? (byte)3 : (byte)1);
                    StreamTypeAndRecord(cs, SelectType);
                    break;
                default:
#if !SILVERLIGHT
                    cs.writeByte(forcePrimarySQL ? (byte)2 : (byte)0);
#endif
                    StreamType(cs, SelectType.BaseEntityType());
                    break;
            }

            if (Masters != null)
            {
                int counter = 0;
                foreach (var m in Masters)
                    if (m != null)
                        counter++;
                cs.writeNum(counter);
                if (counter > 0)
                {
                    if (counter > 20)
                        throw new TorlatecException("Too many Masters");
                    foreach (var m in Masters)
                        if (m != null)
                            StreamTypeAndRecord(cs, m);
                }
            }
            else
                cs.writeByte0(); // No Masters
            Sorter sorter = null;
            if (PropWhere != null)
            {
                PropValuePair[] props = null;
                int cnt = 0;
                foreach (var p in PropWhere)
                {
                    if (p == null)
                        continue;
                    if (props == null)
                        props = new PropValuePair[MaxSearch + 1];
                    if (p.Nodetype == Torlatec.Common.SelectType.OrderBy)
                    {
                        if (LocalSort)
                        {
                            if (sorter == null)
                                sorter = new Sorter(SelectType.GetType());
                            sorter.Add(p);
                            continue;
                        }
                    }
                    else if (p.Nodetype <= Torlatec.Common.SelectType.CompareOp)
                    {
                        var prop = p.Prop;
                        if (string.IsNullOrEmpty(prop))
                            continue;
                        if (prop[0] == '_')
                        {
                            prop = prop.Remove(0, 1);
                            p.Prop = prop;
                        }
                        bool found = false;
                        for (var i = cnt; (--i >= 0);)
                        {
                            if (props[i].Prop == prop)
                            {
                                var existing = props[i];
                                if (existing.OrList == null || existing.OrList.Count == 0)
                                    existing.OrList = p.OrList;
                                else if (p.OrList != null)
                                {
                                    var lastOR = existing.OrList[existing.OrList.Count - 1];
                                    if (lastOR.Opr == CompareOperator.GreaterThanOrEqual && lastOR.SecundaryObjectValue == null && lastOR.SecundaryValue == null &&
                                        p.OrList.Count == 1 && p.OrList[0].Opr == CompareOperator.LessThanOrEqual)
                                    {
                                        var valueNode = p.OrList[0];
                                        lastOR.SecundaryObjectValue = valueNode.SecundaryObjectValue;
                                        lastOR.SecundaryValue = valueNode.SecundaryValue;
                                        continue;
                                    }
                                    else
                                    {
                                        var orlst = existing.OrList.ToList();
                                        orlst.AddRange(p.OrList);
                                        existing.OrList = orlst;
                                        if (orlst.Count > MaxOR)
                                            throw new TorlatecException("Too many OR/AND in where element");
                                    }
                                }
                                found = true;
                                break;
                            }
                        }
                        if (found)
                            continue;
                        if (p.OrList != null && p.OrList.Count > MaxOR)
                            throw new TorlatecException("Too many OR/AND in where element");
                    }
                    props[cnt] = p;
                    if (++cnt > (MaxSearch))
                        throw new TorlatecException("Too many PropValuePair in query");
                }
                if (cnt > 0)
                {
                    cs.writeByte(1);
                    cs.ToStream(props, false);
                }
                else
                    cs.writeByte0(); // no Where
            }
            else
                cs.writeByte0(); // no Where
            return (sorter != null && sorter.HasSorting) ? sorter : null;
        }

        public Task<T[]> Query<T>(T SelectType, IEnumerable<TorlatecBaseEntity> Masters, IEnumerable<PropValuePair> PropWhere) where T : class, TorlatecBaseEntity
        {
            {
                if (!session._LoggendIn)
                {
                    _LastError = ErrorCodes.UserNotLoggedIn;

                    var res = new TaskCompletionSource<T[]>();
                    res.TrySetResult(null);
                    return res.Task;
                }
            }

            var orgType = SelectType.GetType();
            bool newLoadType = false;
            bool SetCache = Masters == null && (PropWhere == null || PropWhere.Count() == 0) && UpdateCacheOnQuery && SelectType is IdKey;
            if (SetCache && !KeepTypeInQuery)
            {
                var FoundType = CompanyEntity.GetUserType(orgType);
                if (FoundType != null)
                {
                    SelectType = (T)Activator.CreateInstance(FoundType);
                    newLoadType = true;
                }
            }
            var cs = InitCall(QueryGuid);
            var sorter = PackWhere(cs, SelectType, Masters, PropWhere, true, ForcePrimarySQL);

            var tcs = new TaskCompletionSource<T[]>(TaskCreationOptions.None);
            var ctask = Call(cs);
            BaseQueryTask = ctask;

            ctask.ContinueWith((e) =>
            {
                BaseQueryTask = null;
                if (e.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    if (ReturnNullOnException)
                        tcs.TrySetResult(null);
                    else
                        tcs.TrySetException(e.Exception);
                }
                else
                {
                    _checkWarning = true;
                    if (Masters != null)
                        SetMaster(SelectType as TorlatecChildEntity, Masters);
                    var arr = (T[])UnpackCompression(SelectType, e.Result, null, !UpdateCacheOnQuery);
                    if (sorter != null  && arr != null)
                        Array.Sort(arr, sorter);
                    _checkWarning = false;
                    if (arr != null && SetCache)
                    {
                        if (newLoadType)
                            tcs.TrySetResult((T[])Company.CopyArray(orgType, arr));
                        else
                            tcs.TrySetResult(arr);
                        CompanyEntity.UpdateCache(arr);
                    }
                    else
                        tcs.TrySetResult(arr);
                }
            }, TaskContinuationOptions.None);

            if (hasEventHandler)
                callEvent(tcs.Task, SelectType, Masters, PropWhere);
            return tcs.Task;
        }
#endif
        public Task<T[]> Query<T>(IEnumerable<PropValuePair> PropWhere) where T : class, TorlatecBaseEntity, new()
        {
            return Query<T>(new T(), null, PropWhere);
        }

        public Task<T[]> Query<T>(TorlatecBaseEntity Masters) where T : class, TorlatecBaseEntity, new()
        {
            if (Masters != null)
                return Query<T>(new T(), new TorlatecBaseEntity[] { Masters }, null);
            return Query<T>(new T(), null, null);
        }
#if !SILVERLIGHT
        public Task<T[]> Query<T>(TorlatecBaseEntity Masters, IEnumerable<PropValuePair> PropWhere) where T : class, TorlatecBaseEntity, new()
        {
            if (Masters != null)
                return Query<T>(new T(), new TorlatecBaseEntity[] { Masters }, PropWhere);
            return Query<T>(new T(), null, PropWhere);
        }

        public Task<T[]> Query<T>(IEnumerable<TorlatecBaseEntity> Masters, IEnumerable<PropValuePair> PropWhere) where T : class, TorlatecBaseEntity, new()
        {
            return Query<T>(new T(), Masters, PropWhere);
        }

        public Task<T[]> Query<T>() where T : class, TorlatecBaseEntity, new()
        {
            return Query<T>(new T(), null, null);
        }

        /// <summary>
        /// Untyped query for all records of the record's table (Company cache loading). The array
        /// comes back typed as the record's own class.
        /// </summary>
        public Task<TorlatecBaseEntity[]> Query(TorlatecBaseEntity SelectType)
        {
            return Query<TorlatecBaseEntity>(SelectType, null, null);
        }
#endif
        public Task<TorlatecMasterDetail[]> Query(TorlatecBaseEntity MasterType, IEnumerable<TorlatecBaseEntity> Masters, IEnumerable<PropValuePair> MasterWhere, TorlatecBaseEntity ChildType, IEnumerable<PropValuePair> ChildWhere, int Flags = 0)
        {
            if (!session._LoggendIn)
            {
                _LastError = ErrorCodes.UserNotLoggedIn;

                var res = new TaskCompletionSource<TorlatecMasterDetail[]>();
                res.TrySetResult(null);
                return res.Task;
            }

            var cs = InitCall(QueryMasterDetailGuid);
            PackWhere(cs, ChildType, null, ChildWhere, false, ForcePrimarySQL);
            PackWhere(cs, MasterType, Masters, MasterWhere, false, false);
            cs.writeNum(Flags);

            var tcs = new TaskCompletionSource<TorlatecMasterDetail[]>(TaskCreationOptions.None);
            var ctask = Call(cs);
            BaseQueryTask = ctask;

            ctask.ContinueWith((e) =>
            {
                BaseQueryTask = null;
                if (e.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    if (ReturnNullOnException)
                        tcs.TrySetResult(null);
                    else
                        tcs.TrySetException(e.Exception);
                }
                else
                {
                    var parm = new MasterDetailParm();
                    parm.MasterType = MasterType.GetType();
                    parm.ChildType = ChildType.GetType();
                    tcs.TrySetResult((TorlatecMasterDetail[])UnpackCompression(new TorlatecMasterDetail(), e.Result, parm, false));
                }
            }, TaskContinuationOptions.None);

            if (hasEventHandler)
                callEvent(tcs.Task, MasterType, Masters, MasterWhere, ChildType, ChildWhere, Flags);
            return tcs.Task;
        }

        public Task<StreamingQueryReader<T>> QueryReader<T>(T SelectType, IEnumerable<TorlatecBaseEntity> Masters, IEnumerable<PropValuePair> PropWhere) where T : class, TorlatecBaseEntity
        {
            var cs = InitCall(QueryGuid);
            PackWhere(cs, SelectType, Masters, PropWhere, false, ForcePrimarySQL);

            var tcs = new TaskCompletionSource<StreamingQueryReader<T>>(TaskCreationOptions.None);
            var ctask = Call(cs);

            ctask.ContinueWith((e) =>
            {
                if (e.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    if (ReturnNullOnException)
                        tcs.TrySetResult(null);
                    else
                        tcs.TrySetException(e.Exception);
                }
                else
                {
                    tcs.TrySetResult(UnpackCompressionReader<T>(SelectType.GetType(), e.Result, null));
                }
            }, TaskContinuationOptions.None);

            if (hasEventHandler)
                callEvent(tcs.Task, SelectType, Masters, PropWhere);
            return tcs.Task;
        }

        public Task<StreamingQueryReader<T>> QueryReader<T>(IEnumerable<PropValuePair> PropWhere) where T : class, TorlatecBaseEntity, new()
        {
            return QueryReader<T>(new T(), null, PropWhere);
        }

        public Task<StreamingQueryReader<T>> QueryReader<T>(TorlatecBaseEntity Masters) where T : class, TorlatecBaseEntity, new()
        {
            if (Masters != null)
                return QueryReader<T>(new T(), new TorlatecBaseEntity[] { Masters }, null);
            return QueryReader<T>(new T(), null, null);
        }

        public Task<StreamingQueryReader<T>> QueryReader<T>(TorlatecBaseEntity Masters, IEnumerable<PropValuePair> PropWhere) where T : class, TorlatecBaseEntity, new()
        {
            if (Masters != null)
                return QueryReader<T>(new T(), new TorlatecBaseEntity[] { Masters }, PropWhere);
            return QueryReader<T>(new T(), null, PropWhere);
        }

        public Task<StreamingQueryReader<T>> QueryReader<T>(IEnumerable<TorlatecBaseEntity> Masters, IEnumerable<PropValuePair> PropWhere) where T : class, TorlatecBaseEntity, new()
        {
            return QueryReader<T>(new T(), Masters, PropWhere);
        }

        public Task<StreamingQueryReader<T>> QueryReader<T>() where T : class, TorlatecBaseEntity, new()
        {
            return QueryReader<T>(new T(), null, null);
        }

        public class Sorter : IComparer
        {
            class props
            {
                public FieldInfo fieldInfo;
                public PropertyInfo propInfo;
                public bool Ascending;
            }
            readonly List<props> sortingProperties;
            readonly Type TableType;

            public bool HasSorting { get { return sortingProperties.Count > 0; } }

            public Sorter(Type TableType)
            {
                sortingProperties = new List<props>();
                this.TableType = TableType;
            }

            public void Add(PropValuePair Sort)
            {
                Add(Sort.Prop, Sort.Descending);
            }

            public void Add(string Property, bool Descending = false)
            {
                PropertyInfo pi = TableType.GetProperty(Property);
                if (pi != null)
                {
                    sortingProperties.Add(new props() { propInfo = pi, Ascending = !Descending });
                    return;
                }
                FieldInfo fi = TableType.GetField(Property);
                if (fi == null)
                    fi = TableType.GetField("_" + Property);
                if (fi != null)
                    sortingProperties.Add(new props() { fieldInfo = fi, Ascending = !Descending });
            }

            public int Compare(object x, object y)
            {
                {
                    object valueX, valueY;

                    for (var i = 0; i < sortingProperties.Count; i++)
                    {
                        var SortOn = sortingProperties[i];
                        if (SortOn.propInfo != null)
                        { 
                            valueY = SortOn.propInfo.GetValue(y, null); // can be null
                            valueX = SortOn.propInfo.GetValue(x, null);
                        }
                        else
                        {
                            valueY = SortOn.fieldInfo.GetValue(y); // can be null
                            valueX = SortOn.fieldInfo.GetValue(x);
                        }

                        var cv = (IComparable)valueX;
                        if (cv != null)
                        {
                            var result = valueY != null ? cv.CompareTo(valueY) : 1;
                            if (result != 0)
                                return (SortOn.Ascending ? result : -result);
                        }
                        else if (valueY != null)
                            return (SortOn.Ascending ? -1 : 1);
                    }

                }
                return 0;
            }

        }
    }
}
