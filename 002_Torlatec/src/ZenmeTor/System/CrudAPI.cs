using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

using ZenmeTor.Service;
using Torlatec.Common;
using Torlatec.DataModel;

namespace ZenmeTor.System
{
    /// <summary>
    /// Sends single and batch create, read, update and delete calls. The options byte is set from
    /// the flags below, and the local SQL cache is updated after each change.
    /// </summary>
    public class CrudAPI : QueryAPI
    {
        public int MessageNumber;
        bool _CheckAll;
        bool _NoTransaction;
        bool _ignoreKeyErrors;
        public static Guid InsertGuid { get { return new Guid(1460944093, -17576, 17871, new byte[] { 131, 12, 224, 88, 81, 205, 88, 54 }); } }
        public static Guid UpdateGuid { get { return new Guid(854250436, -32130, 18252, new byte[] { 147, 5, 136, 33, 201, 199, 203, 190 }); } }
        public static Guid DeleteGuid { get { return new Guid(-1523739209, 31463, 18597, new byte[] { 143, 196, 71, 32, 171, 41, 209, 57 }); } }
        public static Guid ReadGuid { get { return new Guid(1108315362, 15987, 18475, new byte[] { 140, 253, 255, 196, 40, 102, 0, 150 }); } }
        /// <summary>
        /// Call id for a combined insert, update and delete in one transaction.
        /// </summary>
        public static Guid MultiGrud { get { return new Guid(-736666084, 17659, 17089, new byte[] { 132, 198, 183, 30, 142, 152, 101, 104 }); } }
        /// <summary>
        /// Call id for an update that is sent without the loaded row.
        /// </summary>
        public static Guid UpdateSimpleGrud { get { return new Guid(-1166066432, -20273, 17655, new byte[] { 141, 241, 12, 171, 108, 128, 187, 59 }); } }

        public CrudAPI(BaseAPI api) : base(api) { }
        public CrudAPI(Session session, Company CompanyEntity) : base(session, CompanyEntity) { }


        private StreamingManagerReuse InitCallCrud(Guid callGuid)
        {
            var cs = InitCall(callGuid);
            MessageNumber = cs.MessageNumber;
            // Writes must go to the primary database, so reads that follow in this session see the
            // change.
            ForcePrimarySQL = true;
            // The options byte is a bit set. 1 means check-all (no background crud), 2 means no
            // transaction and 4 means ignore key errors. For example, IgnoreKeyErrors with
            // RunInTransaction false sends 6. It must be the first byte after the call header on
            // every crud call.
            int options = _CheckAll ? 1 : 0;
            if (_NoTransaction)
                options |= 2;
            if (_ignoreKeyErrors)
                options |= 4;
            cs.writeByte((byte)options);
            return cs;
        }

        /// <summary>
        /// Boolean if we can update in background.
        /// For ex: If Order is submitted then we should not allow it to be updated in background
        /// </summary>
        public bool AllowBackgroundCrud
        {
            get { return !_CheckAll; }
            set { _CheckAll = !value; }
        }

        /// <summary>
        /// if false, all Create Update Delete will run in one db transaction scope. That is, all operations will be rolled back if any fails
        /// </summary>
        public bool RunInTransaction
        {
            get { return !_NoTransaction; }
            set { _NoTransaction = !value; }
        }

        /// <summary>
        /// Will ignore errors if 'Primary Key and Unique Indexes' is violated, the operation will be ignored
        /// </summary>
        public bool IgnoreKeyErrors
        {
            get { return _ignoreKeyErrors; }
            set { _ignoreKeyErrors = value; }
        }

        /// <summary>
        /// If child record is created, it will check if the master is already entered. If not it will return false.
        /// </summary>
        public bool IsMasterSet(TorlatecBaseEntity record)
        {
            // CompanyId 0 marks a record that has not been stored yet. Only then does a child need
            // its master set.
            if (record.CompanyId == 0)
            {
                var child = record as TorlatecChildEntity;
                if (child != null && !child.MasterIsSet())
                    return false;
            }
            return true;
        }

        public void SetMaster(TorlatecChildEntity Child, TorlatecBaseEntity MasterEntity)
        {
            if (Child != null)
                Child.SetMaster(MasterEntity);
        }

        /// <summary>
        /// If child record is created, it will check if the master is already entered. If not it will return false.
        /// </summary>
        public bool IsMasterSet(IEnumerable<TorlatecBaseEntity> Entities)
        {
            var Comp = CompanyId;
            foreach (var record in Entities)
            {
                if (record.CompanyId == 0)
                {
                    var child = record as TorlatecChildEntity;
                    if (child != null && !child.MasterIsSet())
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Insert a new record.
        /// </summary>
        /// <param name="record">The record to insert. Must NOT have been selected for edit, but it can be unselected and then selected again for edit.</param>
        /// <returns><code>null</code> if the operation has been queued for background processing, otherwise the result.</returns>
        public Task<ErrorCodes> Insert(TorlatecBaseEntity record)
        {
            CheckChild(record);
            var ret = crud(record, null, null, InsertGuid, CacheUpdateAction.add);
            if (hasEventHandler) callEvent(ret, record);
            return ret;
        }

        /// <summary>
        /// Will set expected size for import operation. For example, Import Order Lines 1000 - It will insert 500 order and 500 order lines. 
        /// </summary>
        public Task<ErrorCodes> SetImportSize(TorlatecBaseEntity record, int Count)
        {
            var cs = InitCall(new Guid(2122345205, 6242, 19460, new byte[] { 156, 66, 138, 42, 60, 119, 72, 8 }));
            StreamType(cs, record.BaseEntityType());
            cs.writeNum(Count);
            return CallErrorCode(cs);
        }


        /// <summary>
        /// Insert a new record. Here you do NOT need to wait for a response.
        /// </summary>
        /// <param name="record">The record to insert. Must NOT have been selected for edit, but it can be unselected and then selected again for edit.</param>
        public void InsertNoResponse(TorlatecBaseEntity record)
        {
            CheckChild(record);
            var cs = prepCrud(record, null, InsertGuid, CacheUpdateAction.add);
            if (cs != null)
                CallVoid(cs);
        }

        /// <summary>
        /// Makes sure a child record from another company belongs to this one and has its master
        /// set before it is inserted.
        /// </summary>
        private void CheckChild(TorlatecBaseEntity record)
        {
            var compId = record.CompanyId;
            // Records with CompanyId 0 (new) or the current company need no check. Only records
            // from another company go through CheckCompany and the master test.
            if (compId != CompanyId && compId != 0)
            {
                var child = record as TorlatecChildEntity;
                if (child != null)
                {
                    CheckCompany(record);
                    if (!child.MasterIsSet())
                        MasterErr();
                }
            }
        }

        /// <summary>
        /// Update a record with changes. The loaded row must have been S_ELECTED for EDIT and MUST have a valid primary key.
        /// </summary>
        /// <param name="loaded">The row that must have been Selected for Edit. This MUST have a valid primary key.</param>
        /// <param name="modified">The row with the fields that must be updated.</param>
        /// <returns><code>null</code> if the operation has been queued for background processing, otherwise the result.</returns>
        public Task<ErrorCodes> Update(TorlatecBaseEntity loaded, TorlatecBaseEntity modified)
        {
            if (loaded.CompanyId == CompanyId)
            {
                // The reply is merged into modified, so the cache then holds the updated values.
                var ret = crud(loaded, modified, modified, UpdateGuid, CacheUpdateAction.update);
                if (hasEventHandler) callEvent(ret, loaded, modified);
                return ret;
            }
            else
                return recordNotSelected(loaded);
        }

        /// <summary>
        /// Update a record with changes. The loaded row must have been S_ELECTED for EDIT and MUST have a valid primary key. Here you do NOT need to wait for a response.
        /// </summary>
        /// <param name="loaded">The row that must have been Selected for Edit. This MUST have a valid primary key.</param>
        /// <param name="modified">The row with the fields that must be updated.</param>
        public void UpdateNoResponse(TorlatecBaseEntity loaded, TorlatecBaseEntity modified)
        {
            if (loaded.CompanyId == CompanyId)
            {
                var cs = prepCrud(loaded, modified, UpdateGuid, CacheUpdateAction.update);
                if (cs != null)
                    CallVoid(cs);
            }
            else
                recordNotSelected(loaded);
        }

        /// <summary>
        /// Quickly update a record with changes. This method will not read changes from server. For this to be fastest, do not select row for EDIT. If you have already selected for edit please use Update(loaded, modified)
        /// </summary>
        /// <param name="modified">The row with the fields that must be updated.</param>
        /// <returns><code>null</code> if the operation has been queued for background processing, otherwise the result.</returns>
        public Task<ErrorCodes> Update(TorlatecBaseEntity modified)
        {
            // CompanyId 0 is allowed here because this call does not need a selected row.
            if (modified.CompanyId == CompanyId || modified.CompanyId == 0)
            {
                var ret = crud(modified, null, null, UpdateSimpleGrud, CacheUpdateAction.update);
                if (hasEventHandler) callEvent(ret, modified);
                return ret;
            }
            else
                return recordNotSelected(modified);
        }

        /// <summary>
        /// Quickly update a record with changes. This method will not read changes from server. For this to be fastest, do not select row for EDIT. If you have already selected for edit please use UpdateNoResponse(loaded, modified)
        /// </summary>
        /// <param name="modified">The row with the fields that must be updated.</param>
        public void UpdateNoResponse(TorlatecBaseEntity modified)
        {
            if (modified.CompanyId == CompanyId || modified.CompanyId == 0)
            {
                var cs = prepCrud(modified, null, UpdateSimpleGrud, CacheUpdateAction.update);
                if (cs != null)
                    CallVoid(cs);
            }
            else
                recordNotSelected(modified);
        }

        /// <summary>
        /// Update a record with changes. This loaded row must have been S_ELECTED for EDIT and MUST have a valid primary key.
        /// </summary>
        /// <param name="loaded">The row that must have been Selected for Edit. This MUST have a valid primary key.</param>
        /// <param name="modified">The row with the fields that must be updated.</param>
        /// <param name="updateInto">The update will be merged into updateInto and useful if you want to use logic that uses updated row.</param>
        /// <returns>If operation is successful, it will return None.</returns>
        public Task<ErrorCodes> Update(TorlatecBaseEntity loaded, TorlatecBaseEntity modified, TorlatecBaseEntity updateInto)
        {
            if (loaded.CompanyId == CompanyId)
            {
                var ret = crud(loaded, modified, updateInto, UpdateGuid, CacheUpdateAction.update);
                if (hasEventHandler) callEvent(ret, loaded, modified, updateInto);
                return ret;
            }
            else
                return recordNotSelected(loaded);
        }

        /// <summary>
        /// Read a record from the back-end.
        /// </summary>
        /// <param name="record">The record to read. This <b>must</b> have valid primary key or unique key (from RowId or KeyStr)</param>
        /// <returns>If the record is found, <code>ErrorCodes.OK</code>. If not, <code>ErrorCodes.CouldNotFind</code>.
        /// <br>Any other error code indicates that an internal error has occurred which the developer should examine, and not the user.</returns>
        public Task<ErrorCodes> Read(TorlatecBaseEntity record)
        {
            var temp = record as IdKey;
            // A record with no KeyStr and no RowId can never match. It is reported as not found
            // without a round trip.
            if (temp != null && temp.KeyStr == null && temp.RowId == 0)
                return RetErr(ErrorCodes.CouldNotFind);

            var ret = crud(record, null, null, ReadGuid, CacheUpdateAction.update);
            if (hasEventHandler)
                callEvent(ret, record);
            return ret;
        }

        static Task<ErrorCodes> recordSizeExceeded(StreamingManagerReuse cs)
        {
            if (cs != null)
                cs.Release();
            return RetErr(ErrorCodes.TooManyLinesSelected);
        }

        static Task<ErrorCodes> recordNotSelected(StreamingManagerReuse cs)
        {
            if (cs != null)
                cs.Release();
            return RetErr(ErrorCodes.RecordNotSelected);
        }

        Task<ErrorCodes> recordNotSelected(TorlatecBaseEntity loaded)
        {
            // CompanyId 0 means the record was never loaded from the server, so it cannot have
            // been selected for edit.
            if (loaded.CompanyId == 0)
                return recordNotSelected((StreamingManagerReuse)null);
            CheckCompany(loaded);
            // For a record from another company, CheckCompany is expected to raise the error. If
            // it returns, the caller gets null rather than a task.
            return null;
        }

        StreamingManagerReuse prepCrud(TorlatecBaseEntity record, TorlatecBaseEntity Changed, Guid method, CacheUpdateAction action)
        {
            var cs = InitCallCrud(method);
            cs.writeByte(1); // one record
            StreamTypeAndRecord(cs, record);
            if (Changed != null)
            {
                CheckCompany(Changed);
                cs.ToStream(Changed);
                // The cache gets the changed row, not the loaded one, so it holds the values after
                // the update. This happens before the call is sent, so the cache changes even if
                // the server later rejects it.
                record = Changed; // cache will be update
            }

            // Only IdKey entities are kept in the local cache.
            if (record is IdKey)
                UpdateCache(new TorlatecBaseEntity[] { record }, action);
            return cs;
        }

        Task<ErrorCodes> crud(TorlatecBaseEntity record, TorlatecBaseEntity Changed, TorlatecBaseEntity updateInto, Guid method, CacheUpdateAction action)
        {
            var cs = InitCallCrud(method);
            cs.writeByte(1); // one record
            StreamTypeAndRecord(cs, record);
            if (Changed != null)
            {
                CheckCompany(Changed);
                cs.ToStream(Changed); // only if changes
            }
            var tcs = new TaskCompletionSource<ErrorCodes>(TaskCreationOptions.None);
            // A fault sets _LastError to Exception and faults the task. An empty reply returns
            // _LastError as the result.
            Call(cs).ContinueWith((Task<byte[]> task) =>
            {
                if (task.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    tcs.TrySetException(task.Exception);
                    return;
                }
                ErrorCodes ret;
                var arr = unpack(task.Result);
                if (arr != null)
                {
                    // The key is taken before the server reply is merged in, because the reply may
                    // change KeyStr. The cache can then find the entry under its old key.
                    var OrgKey = (record as IdKey)?.KeyStr;
                    // The reply is merged into updateInto when one is given, otherwise into
                    // record. That object, not a new copy, is what goes into the cache.
                    var recs = StreamingManager.ToArray(new TorlatecBaseEntity[] { updateInto ?? record }, arr, 88, CompanyId);
                    UpdateCache(recs, action, OrgKey);
                    ret = ErrorCodes.Succes;
                }
                else
                    ret = _LastError;
                tcs.TrySetResult(ret);
            }, TaskContinuationOptions.None);
            return tcs.Task;
        }

        /// <summary>
        /// Delete a record. The loaded row must have been S_ELECTED for EDIT.
        /// </summary>
        /// <param name="record">The record to delete.</param>
        /// <returns><code>null</code> if the operation has been queued for background processing, otherwise the result.</returns>
        public Task<ErrorCodes> Delete(TorlatecBaseEntity record)
        {
            var compId = record.CompanyId;
            if (compId != CompanyId && compId != 0)
                return recordNotSelected(record);

            var cs = InitCallCrud(DeleteGuid);
            cs.writeByte(1); // only one record
            StreamTypeAndRecord(cs, record);
            var ret = CallErrorCode(cs);
            // The cache is only changed after the server returns 0 (success), so a failed delete
            // keeps the cached row.
            if (record is IdKey) // lets update local cache
                ret.ContinueWith((Task<ErrorCodes> tsk) =>
            {
                if (tsk.IsFaulted)
                    _LastError = ErrorCodes.Exception;
                else if (tsk.Result == 0)
                {
                    UpdateCache(new TorlatecBaseEntity[] { record }, CacheUpdateAction.delete);
                    _LastError = ErrorCodes.Succes;
                }
                else
                    _LastError = tsk.Result;
            });
            if (hasEventHandler)
                callEvent(ret, record);
            return ret;
        }

        /// <summary>
        /// Delete a record. Here you do not need to wait for the response.
        /// </summary>
        /// <param name="record">The record to delete.</param>
        public void DeleteNoResponse(TorlatecBaseEntity record)
        {
            var compId = record.CompanyId;
            if (compId != CompanyId && compId != 0)
            {
                recordNotSelected(record);
                return;
            }

            var cs = InitCallCrud(DeleteGuid);
            cs.writeByte(1); // only one record
            StreamTypeAndRecord(cs, record);
            CallVoid(cs);
            // Without a reply, the cache is changed as soon as the call is sent, even if the
            // server later fails.
            if (record is IdKey) // lets update local cache
                UpdateCache(new TorlatecBaseEntity[] { record }, CacheUpdateAction.delete);
        }

        /// <summary>
        /// Delete a bunch of records. These must have been S_ELECTED for EDIT.
        /// </summary>
        /// <param name="records">The records to delete.</param>
        /// <returns><code>null</code> if the operation has been queued for background processing, otherwise the result.</returns>        
        public Task<ErrorCodes> Delete(IEnumerable<TorlatecBaseEntity> records)
        {
            // 1 turns on the delete company check in StreamList.
            var cs = PrepateList(records, DeleteGuid, 1);  // delete
            if (cs == null)
                return RetErr(SizeExceeded ? ErrorCodes.TooManyLinesSelected : ErrorCodes.Succes);

            var ret = CallErrorCode(cs);
            // Only the first record is tested. The whole list is assumed to be of one kind.
            if (records.FirstOrDefault() is IdKey) // lets update local cache
                ret.ContinueWith((Task<ErrorCodes> tsk) =>
            {
                if (tsk.IsFaulted)
                    _LastError = ErrorCodes.Exception;
                else if (tsk.Result == 0)
                {
                    UpdateCache(records, CacheUpdateAction.delete);
                    _LastError = ErrorCodes.Succes;
                }
                else
                    _LastError = tsk.Result;
            });
            if (hasEventHandler)
                callEvent(ret, records);
            return ret;
        }

        /// <summary>
        /// Delete a bunch of records. Here you do not need to wait for the response. If you are interested in knowing if the result succeed, please use Delete(records)
        /// </summary>
        /// <param name="records">The records to delete.</param>        
        public void DeleteNoResponse(IEnumerable<TorlatecBaseEntity> records)
        {
            var cs = PrepateList(records, DeleteGuid, 1);  // delete
            if (cs != null)
            {
                CallVoid(cs);
                if (records.FirstOrDefault() is IdKey) // lets update local cache
                    UpdateCache(records, CacheUpdateAction.delete);
            }
        }

        private Task<ErrorCodes> call(StreamingManagerReuse cs, IEnumerable<TorlatecBaseEntity> lst, CacheUpdateAction action, int[] NumberOfRecords = null, IEnumerable<TorlatecBaseEntity> Deletes = null)
        {
            var tcs = new TaskCompletionSource<ErrorCodes>(TaskCreationOptions.None);
            Call(cs).ContinueWith((Task<byte[]> task) =>
            {
                if (task.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    tcs.TrySetException(task.Exception);
                }
                else
                {
                    var result = unpack(task.Result);
                    ErrorCodes ret;
                    if (result != null)
                    {
                        var recs = StreamingManager.ToArray(lst, result, 88, CompanyId);
                        if (action != CacheUpdateAction.none)
                            UpdateCache(recs, action);
                        else
                        {
                            var cnt = 0;
                            // For MultiCrud, NumberOfRecords holds the counts for inserts, updates
                            // and deletes, in that order. The returned records hold inserts first
                            // and then updates, so cnt walks through them in that order. Index i
                            // is cast straight to CacheUpdateAction, which only works if add is 0
                            // and update is 1. For example, counts {2,3,1} copy recs[0..1] as add
                            // and recs[2..4] as update.
                            for (int i = 0, cntLen = NumberOfRecords.Length; i < cntLen; i++)
                            {
                                var len = NumberOfRecords[i];
                                if (len > 0)
                                {
                                    // Deleted rows are not echoed back, so the Deletes list passed
                                    // in is used for the cache instead of a slice of recs.
                                    if (i == 2)
                                        UpdateCache(Deletes, CacheUpdateAction.delete);
                                    else
                                    {
                                        var lst2 = new TorlatecBaseEntity[len];
                                        Array.Copy(recs, cnt, lst2, 0, len);
                                        UpdateCache(lst2, (CacheUpdateAction)i);
                                    }
                                    // cnt also moves on past the delete count. Nothing is sliced
                                    // after index 2, so this has no effect on the result.
                                    cnt += len;
                                }
                            }
                        }
                        ret = ErrorCodes.Succes;
                    }
                    else
                    {
                        ret = _LastError;
                        // UpdateInBackground means the server accepted the batch and queued it. It
                        // is reported as Succes so callers treat it like a finished call.
                        if (ret == ErrorCodes.UpdateInBackground)
                            ret = ErrorCodes.Succes;
                    }
                    tcs.TrySetResult(ret);
                }
            }, TaskContinuationOptions.None);
            return tcs.Task;
        }

        /// <summary>
        /// Create a bunch of new records. These must NOT have been S_ELECTED for EDIT. However they must have been UN_SELECTED, in case if they had been selected once.
        /// </summary>
        /// <param name="records">The records to create.</param>
        /// <returns><code>null</code> if the operation has been queued for background processing, otherwise the result.</returns>        
        public Task<ErrorCodes> Insert(IEnumerable<TorlatecBaseEntity> records)
        {
            // 2 turns on the insert company and master checks.
            var cs = PrepateList(records, InsertGuid, 2);
            if (cs == null)
                return RetErr(SizeExceeded ? ErrorCodes.TooManyLinesSelected : ErrorCodes.Succes);

            var ret = call(cs, records, CacheUpdateAction.add);
            if (hasEventHandler)
                callEvent(ret, records);
            return ret;
        }

        /// <summary>
        /// Create a bunch of new records. These must NOT have been S_ELECTED for EDIT. However they must have been UN_SELECTED, in case if they had been selected once. 
        /// </summary>
        /// <param name="records">The records to create.</param>        
        public void InsertNoResponse(IEnumerable<TorlatecBaseEntity> records)
        {
            var cs = PrepateList(records, InsertGuid, 2);
            if (cs != null)
            {
                CallVoid(cs);
                if (records.FirstOrDefault() is IdKey) // lets update local cache
                    UpdateCache(records, CacheUpdateAction.add);
            }
        }

        /// <summary>
        /// Read a bunch of records.
        /// </summary>
        /// <param name="records">The records to read</param>
        /// <returns><code>null</code> if the operation has been queued for background processing, otherwise the result.</returns>        
        public Task<ErrorCodes> Read(IEnumerable<TorlatecBaseEntity> records)
        {
            var cs = PrepateList(records, ReadGuid, 0);
            if (cs == null)
                return RetErr(SizeExceeded ? ErrorCodes.TooManyLinesSelected : ErrorCodes.Succes);

            var ret = call(cs, records, CacheUpdateAction.update);
            if (hasEventHandler)
                callEvent(ret, records);
            return ret;
        }

        bool SizeExceeded;
        /// <summary>
        /// Writes the options, the count and each record. If nothing valid was written, the stream
        /// is released and null is returned.
        /// </summary>
        StreamingManagerReuse PrepateList(IEnumerable<TorlatecBaseEntity> records, Guid Method, int CheckCompany)
        {
            // This is reset on every call. When null is returned, callers read it to tell an
            // overflow from an empty list or a company error.
            SizeExceeded = false;
            var cs = InitCallCrud(Method);
            if (StreamList(cs, records, CheckCompany) > 0)
                return cs;
            cs.Release();
            return null;
        }

        int StreamList(StreamingManagerReuse cs, IEnumerable<TorlatecBaseEntity> records, int checkCompany)
        {
            // A null list counts as empty. The count is written even when it is 0, so the server
            // still finds the section where it expects it.
            var cnt = records?.Count() ?? 0;
            cs.writeNum(cnt);
            if (cnt == 0)
                return 0;

            var compId = CompanyId;
            Type prevType = null;
            foreach (var record in records)
            {
                // checkCompany is 0 for read, 1 for delete and 2 for insert. With 0 the company
                // check is skipped.
                if (checkCompany > 0 && record.CompanyId != compId && record.CompanyId != 0)
                {
                    if (checkCompany == 2) // Insert records
                    {
                        var child = record as TorlatecChildEntity;
                        if (child != null)
                        {
                            CheckCompany(record);
                            if (!child.MasterIsSet())
                            {
                                MasterErr();
                                return 0;
                            }
                        }
                    }
                    else
                    {
                        CheckCompany(record);
                        return 0;
                    }
                }

                // For ex: when we streaming we only stream as if records where Header, Header, Line, Header, Line, Line. It will stream Record twice, then Line then Header then Line, Line.
                // It will configer int[] or NumberOfRecords in order to update local cache
                var type = record.BaseEntityType();
                // The type is written only when it changes. A run of the same type sends a single
                // zero byte per record, which the server takes as "same type".
                if (type != prevType)
                {
                    prevType = type;
                    StreamType(cs, type);
                }
                else
                    cs.writeByte0(); // same type!
                // Once the secure size limit is reached, the whole batch is dropped. SizeExceeded
                // tells this apart from an empty list.
                if (cs.TestSecureSize())
                    cs.ToStream(record);
                else
                {
                    SizeExceeded = true;
                    return 0;
                }
            }
            return cnt;
        }

        /// <summary>
        /// Update a bunch of records with changes. The loaded rows must have been S_ELECTED for EDIT.
        /// </summary>
        /// <param name="records">A list of loaded and modified records.</param>
        /// <returns><code>null</code> if the operation has been queued for background processing, otherwise the result.</returns>        
        public Task<ErrorCodes> Update(IEnumerable<UpdatePair> records)
        {
            var cs = InitCallCrud(UpdateGuid);
            var lst = PrepareUpdate(cs, records);
            if (lst != null)
            {
                var ret = call(cs, lst, CacheUpdateAction.update);
                if (hasEventHandler)
                    callEvent(ret, records);
                return ret;
            }
            if (SizeExceeded)
                return recordSizeExceeded(cs);
            return recordNotSelected(cs);
        }

        TorlatecBaseEntity[] PrepareUpdate(StreamingManagerReuse cs, IEnumerable<UpdatePair> records)
        {
            SizeExceeded = false;
            var compId = CompanyId;
            // records is enumerated twice, once to count and once to stream, so it must give the
            // same sequence both times.
            var cnt = records.Count();
            cs.writeNum(cnt);
            Type prevType = null;
            var lst = new TorlatecBaseEntity[cnt];
            cnt = 0;
            foreach (var rec in records)
            {
                // The modified rows are gathered in the same order as they are streamed. call()
                // maps the server's reply back onto them by position.
                lst[cnt++] = rec.modified;
                var type = rec.modified.BaseEntityType();
                if (type != prevType)
                {
                    prevType = type;
                    StreamType(cs, type);
                }
                else
                    cs.writeByte0(); // same type!
                if (cs.TestSecureSize())
                {
                    // for a given record we only stream the fields that are different
                    // the modified records will have all other fields set to default.
                    CheckCompany(rec.loaded);
                    cs.ToStream(rec.loaded);
                    CheckCompany(rec.modified);
                    cs.ToStream(rec.modified);
                }
                else
                {
                    SizeExceeded = true;
                    return null;
                }
            }
            return lst;
        }

        /// <summary>
        /// Update a bunch of records with changes. The loaded rows must have been S_ELECTED for EDIT.
        /// </summary>
        /// <param name="loaded">The rows that must have been Selected for Edit.</param>
        /// <param name="modified">List of modified records</param>
        /// <returns><code>null</code> if the operation has been queued for background processing, otherwise the result.</returns>        
        public Task<ErrorCodes> Update(IEnumerable<TorlatecBaseEntity> loaded, IEnumerable<TorlatecBaseEntity> modified)
        {
            var cs = InitCallCrud(UpdateGuid);
            var cnt = PackUpdate(loaded, modified, cs);
            if (cnt > 0)
            {
                var ret = call(cs, modified, CacheUpdateAction.update);
                if (hasEventHandler)
                    callEvent(ret, loaded, modified);
                return ret;
            }
            else if (cnt == 0)
            {
                // An empty modified list is sent as nothing and counts as success.
                cs.Release();
                return RetErr(ErrorCodes.Succes);
            }
            return recordNotSelected(cs);
        }

        /// <summary>
        /// Update a bunch of records with changes. The loaded rows must have been S_ELECTED for EDIT. Here you do NOT need to wait for a response.
        /// </summary>
        /// <param name="loaded">The rows that must have been Selected for Edit.</param>
        /// <param name="modified">List of modified records</param>
        public void UpdateNoResponse(IEnumerable<TorlatecBaseEntity> loaded, IEnumerable<TorlatecBaseEntity> modified)
        {
            var cs = InitCallCrud(UpdateGuid);
            var cnt = PackUpdate(loaded, modified, cs);
            if (cnt > 0)
            {
                CallVoid(cs);
                if (modified.FirstOrDefault() is IdKey) // lets update local cache
                    UpdateCache(modified, CacheUpdateAction.update);
            }
            else
                cs.Release();
        }

        int PackUpdate(IEnumerable<TorlatecBaseEntity> loaded, IEnumerable<TorlatecBaseEntity> modified, StreamingManagerReuse cs)
        {
            // The count comes from modified, while the loop walks loaded. A loaded list longer
            // than modified throws. A shorter one sends fewer records than the count written.
            var cnt = modified.Count();
            cs.writeNum(cnt);
            if (cnt == 0)
                return 0;

            Type prevType = null;
            var compId = CompanyId;
            var enumerator = modified.GetEnumerator();
            foreach (var rec in loaded)
            {
                var type = rec.BaseEntityType();
                // The first record always writes its type. The next two branches do the same as
                // the single type != prevType test used elsewhere.
                if (prevType == null)
                {
                    prevType = type;
                    StreamType(cs, type);
                }
                else if (prevType != type)
                {
                    prevType = type;
                    StreamType(cs, type);
                }
                else
                    cs.writeByte0(); // same type!
                if (rec.CompanyId != compId)
                {
                    // A record with CompanyId 0 was never selected. -1 makes the caller report
                    // RecordNotSelected and release the stream.
                    if (rec.CompanyId == 0)
                        return -1;
                    CheckCompany(rec);
                }
                cs.ToStream(rec);
                if (enumerator.MoveNext() == false)
                    throw new TorlatecException("List of modified is not of same length as loaded");
                var mod = enumerator.Current;
                if (mod.CompanyId != compId)
                {
                    if (mod.CompanyId == 0)
                        return -1;
                    CheckCompany(mod);
                }
                cs.ToStream(mod);
            }
            return cnt;
        }

        int PackUpdate(IEnumerable<TorlatecBaseEntity> modified, StreamingManagerReuse cs)
        {
            var cnt = modified.Count();
            cs.writeNum(cnt);
            if (cnt == 0)
                return 0;

            var compId = CompanyId;
            Type prevType = null;
            foreach (var rec in modified)
            {
                var type = rec.BaseEntityType();
                if (type != prevType)
                {
                    prevType = type;
                    StreamType(cs, type);
                }
                else
                    cs.writeByte0(); // same type!
                if (rec.CompanyId != compId)
                {
                    if (rec.CompanyId == 0)
                        return -1;
                    CheckCompany(rec);
                }
                // Returns -1 on overflow, which is the same value as a company error. Callers
                // check SizeExceeded to tell them apart.
                if (cs.TestSecureSize())
                    cs.ToStream(rec);
                else
                {
                    SizeExceeded = true;
                    return -1;
                }
            }
            return cnt;
        }

        /// <summary>
        /// Update a bunch of fields in records. You do NOT need to select them for EDIT. Using this function will be faster than selecting for EDIT and then Update.
        /// </summary>
        /// <param name="modified">A list of records with fields that must be updated.</param>
        /// <returns><code>null</code> if the operation has been queued for background processing, otherwise the result.</returns>        
        public Task<ErrorCodes> Update(IEnumerable<TorlatecBaseEntity> modified)
        {
            // SizeExceeded is reset here because PackUpdate never clears it, and the check below
            // depends on its value.
            SizeExceeded = false;
            StreamingManagerReuse cs = InitCallCrud(UpdateSimpleGrud);
            var cnt = PackUpdate(modified, cs);
            if (cnt > 0)
            {
                Task<ErrorCodes> ret = call(cs, modified, CacheUpdateAction.update);
                if (hasEventHandler)
                    callEvent(ret, modified);
                return ret;
            }
            else if (cnt == 0)
            {
                cs.Release();
                return RetErr(ErrorCodes.Succes);
            }
            if (SizeExceeded)
                return recordSizeExceeded(cs);
            return recordNotSelected(cs);
        }

        /// <summary>
        /// Update a bunch of fields in records. You do NOT need to select them for EDIT. Using this function will be faster than selecting for EDIT and then Update.
        /// </summary>
        /// <param name="modified">A list of records with fields that must be updated.</param>
        public void UpdateNoResponse(IEnumerable<TorlatecBaseEntity> modified)
        {
            SizeExceeded = false;
            StreamingManagerReuse cs = InitCallCrud(UpdateSimpleGrud);
            var cnt = PackUpdate(modified, cs);
            if (cnt > 0)
            {
                CallVoid(cs);
                if (modified.FirstOrDefault() is IdKey) // lets update local cache
                    UpdateCache(modified, CacheUpdateAction.update);
            }
            else
                cs.Release();
        }

        /// <summary>
        /// Insert, Update AND Delete a bunch of records 'atomically' ie, in one transaction.
        /// </summary>
        /// <returns><code>null</code> if the operation has been queued for background processing, otherwise the result.</returns>        
        public Task<ErrorCodes> MultiCrud(IEnumerable<TorlatecBaseEntity> Inserts, IEnumerable<UpdatePair> Updates, IEnumerable<TorlatecBaseEntity> Deletes)
        {
            var cs = InitCallCrud(MultiGrud);
            // The first byte tells the server whether the update section holds pairs (1) or the
            // plain modified rows the other overload sends (0).
            if (Updates != null && Updates.Count() > 0)
                cs.writeByte(1);
            else
                cs.writeByte0();

            var NumberOfRecords = new int[] { 0, 0, 0 };
            SizeExceeded = false;
            var insertLst = Inserts;
            if (Inserts != null)
                NumberOfRecords[0] = StreamList(cs, Inserts, 2);
            else
                cs.writeByte0();
            if (SizeExceeded)
                return recordSizeExceeded(cs);

            TorlatecBaseEntity[] modifyLst;
            if (Updates != null)
            {
                modifyLst = PrepareUpdate(cs, Updates);
                if (modifyLst == null)
                {
                    if (SizeExceeded)
                        return recordSizeExceeded(cs);
                    return recordNotSelected(cs);
                }
                NumberOfRecords[1] = modifyLst.Length;
            }
            else
            {
                modifyLst = null;
                cs.writeByte0();
            }
            if (SizeExceeded)
                return recordSizeExceeded(cs);

            if (Deletes != null)
                NumberOfRecords[2] = StreamList(cs, Deletes, 1);
            else
                cs.writeByte0();
            if (SizeExceeded)
                return recordSizeExceeded(cs);

            // If every section is empty, nothing is sent and the call succeeds.
            if (NumberOfRecords[0] + NumberOfRecords[1] + NumberOfRecords[2] == 0)
            {
                cs.Release();
                return RetErr(ErrorCodes.Succes);
            }
            // The list given to call() must be inserts followed by updates, in the same order they
            // were streamed, to match the counts in NumberOfRecords.
            if (insertLst == null)
                insertLst = modifyLst ?? new TorlatecBaseEntity[0];
            else if (modifyLst != null)
            {
                var lst = new List<TorlatecBaseEntity>(insertLst.Count() + modifyLst.Length);
                lst.AddRange(insertLst);
                lst.AddRange(modifyLst);
                insertLst = lst;
            }

            var ret = call(cs, insertLst, CacheUpdateAction.none, NumberOfRecords, Deletes);
            if (hasEventHandler)
                callEvent(ret, Inserts, Updates, Deletes);
            return ret;
        }

        public Task<ErrorCodes> MultiCrud(IEnumerable<TorlatecBaseEntity> Inserts, IEnumerable<TorlatecBaseEntity> Updates, IEnumerable<TorlatecBaseEntity> Deletes)
        {
            var cs = InitCallCrud(MultiGrud);
            cs.writeByte0();

            var NumberOfRecords = new int[] { 0, 0, 0 };
            SizeExceeded = false;
            var insertLst = Inserts;
            if (Inserts != null)
                NumberOfRecords[0] = StreamList(cs, Inserts, 2);
            else
                cs.writeByte0();
            if (SizeExceeded)
                return recordSizeExceeded(cs);

            if (Updates != null)
            {
                var cnt = PackUpdate(Updates, cs);
                if (cnt < 0)
                {
                    if (SizeExceeded)
                        return recordSizeExceeded(cs);
                    return recordNotSelected(cs);
                }
                NumberOfRecords[1] = cnt;
            }
            else
                cs.writeByte0();

            if (Deletes != null)
                NumberOfRecords[2] = StreamList(cs, Deletes, 1);
            else
                cs.writeByte0();
            if (SizeExceeded)
                return recordSizeExceeded(cs);

            if (NumberOfRecords[0] + NumberOfRecords[1] + NumberOfRecords[2] == 0)
            {
                cs.Release();
                return RetErr(ErrorCodes.Succes);
            }
            // Same ordering rule as the pair overload. Here the update rows are the modified
            // entities themselves.
            if (insertLst == null)
            {
                if (Updates != null)
                    insertLst = new List<TorlatecBaseEntity>(Updates);
                else
                    insertLst = new TorlatecBaseEntity[0];
            }
            else if (Updates != null)
            {
                var lst = new List<TorlatecBaseEntity>(insertLst.Count() + Updates.Count());
                lst.AddRange(insertLst);
                lst.AddRange(Updates);
                insertLst = lst;
            }

            var ret = call(cs, insertLst, CacheUpdateAction.none, NumberOfRecords, Deletes);
            if (hasEventHandler)
                callEvent(ret, Inserts, Updates, Deletes);
            return ret;
        }

        /// <summary>
        /// All Internal functions to update catche
        /// </summary>
        void UpdateCache(IEnumerable<TorlatecBaseEntity> rows, CacheUpdateAction action, string OrgKey = null)
        {
            if (rows == null)
                return;

            var classId = 0;
            SQLCache Cache = null;

            foreach (var record in rows)
            {
                var temp = record as IdKey;
                // Rows are assumed to be of one kind. The first row that is not an IdKey stops the
                // whole update.
                if (temp == null)
                    return; // none of the tables has idkey. We do not need update cache

                if (Cache == null)
                {
                    classId = record.ClassId();
                    Cache = CompanyEntity.GetCache(record);
                    if (Cache == null)
                        return;
                }

                // The cache lookup is made once, from the first row. Rows of any other class in a
                // mixed list are skipped and their caches are left unchanged.
                if (classId != record.ClassId())
                    continue;

                UpdateCache(Cache, record, action, OrgKey);
            }
        }

        /// <summary>
        /// The loaded rows must come before the modified rows, because the server reads them in
        /// that order.
        /// </summary>
        internal static void UpdateCache(SQLCache Cache, TorlatecBaseEntity rec, CacheUpdateAction action, string OrgKey = null)
        {
            var temp = rec as IdKey;
            if (temp != null)
                switch (action)
                {
                    case CacheUpdateAction.add:
                        Cache.Add(temp);
                        break;
                    case CacheUpdateAction.update:
                        // If no entry matches and OrgKey is set (a single-record crud reply), the
                        // row is added instead. With no OrgKey, a missing entry is left out.
                        if (!Cache.Update(temp, OrgKey) && OrgKey != null)
                            Cache.Add(temp);
                        break;
                    case CacheUpdateAction.delete:
                        Cache.Delete(temp);
                        break;
                }
        }

        public class UpdatePair
        {
            public TorlatecBaseEntity loaded;
            public TorlatecBaseEntity modified;
            public int TimeStamp, SaveStamp;

            /// <summary>
            /// Two pairs are equal when they refer to the same modified instance (reference
            /// equality). The hash code follows the same rule, so a null modified will throw in
            /// GetHashCode.
            /// </summary>
            public override bool Equals(object obj)
            {
                var z = obj as UpdatePair;
                if (z != null)
                    return modified == z.modified;
                return this == z;
            }

            public override int GetHashCode()
            {
                return modified.GetHashCode();
            }
        }
    }
}
