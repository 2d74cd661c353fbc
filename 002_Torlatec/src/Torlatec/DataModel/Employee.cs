/*
 * Holds one employee record of a company and streams it to and from a compact binary form, with
 * its user-defined fields kept either as raw bytes or as a parsed row. saveFields writes a
 * presence mask from version 12 on, or derives one from the version, and then writes only the
 * flagged fields. loadFields reads them back in exactly the same order, so the two methods must
 * always change together. Payroll prices and time journal lines are loaded on demand through
 * QueryAPI and cached on the instance. The row number drives equality and hashing, and the company
 * id scopes user-field definitions and cache lookups.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ZenmeTor.System;
using Torlatec.Common;
using Torlatec.Common.Utility;
using Torlatec.DataModel;
using Torlatec.ClientTools.DataModel;
using static Torlatec.Script.parser;

namespace Torlatec.DataModel
{
    public class Employee : TorlatecBaseEntity, IdKey, IRowId, ITableFieldData, IdKeyName, TorlatecStreamableEntity, ObjectWithUserDefinedFields
    {
        public const int CLASSID = 95;

        #region Database fields
        /// <summary>
        /// Parsed user-defined fields, built lazily from _CustomFields by UserField. When non-null,
        /// every getter, setter and saveFields use this row instead of the raw bytes.
        /// </summary>
        private TableFieldDataRow userFields;
        int _CompanyId;
        short _RowNo;
        public string _Number;
        public string _Name;
        /// <summary>
        /// Bit field behind _Invoice (1), _Confirmation (2), _Offer (4), _ShowCost (8, inverted)
        /// and _ApproveOnEmail (16); streamed as one byte.
        /// </summary>
        byte _Flags;
        public string _Address1;
        public string _Address2;
        public string _City;
        public string _ZipCode;
        public string _Email;
        public string _PrivateEmail;
        public string _Mobil;
        public string _PrivateMobil;
        public string _PersonalId;
        public string _PayId;
        public string _VechicleRegNo;
        public DateTime _Hired;
        public DateTime _Terminated;
        public DateTime _TMCloseDate;
        public DateTime _TMApproveDate;
        public ContactTitle _Title;
        public double _CostPrice;
        public double _SalesPrice;
        public Int32 _Uid;
        public int _MNENo;
        public string _UserName;
        public string _UserLogidId;

        public string _Dim1;
        public string _Dim2;
        public string _Dim3;
        public string _Dim4;
        public string _Dim5;
        public string _Group;
        public string _PayrollCategory;
        public string _Approver;
        public string _Approver2;
        public string _Warehouse;
        /// <summary>
        /// Raw user-field bytes as last read from the stream; written back unchanged by saveFields
        /// unless userFields has been built.
        /// </summary>
        byte[] _CustomFields;
        #endregion

        #region fields
        /// <summary>
        /// Invoice
        /// </summary>
        public bool _Invoice { get { return (_Flags & 1) != 0; } set { _Flags = (byte)(_Flags & ~1 | (value ? 1 : 0)); } }
        /// <summary>
        /// Confirmation
        /// </summary>
        public bool _Confirmation { get { return (_Flags & 2) != 0; } set { _Flags = (byte)(_Flags & ~2 | (value ? 2 : 0)); } }
        /// <summary>
        /// Quotation
        /// </summary>
        public bool _Offer { get { return (_Flags & 4) != 0; } set { _Flags = (byte)(_Flags & ~4 | (value ? 4 : 0)); } }
        /// <summary>
        /// _ShowCost
        /// </summary>
        public bool _ShowCost { get { return ((_Flags & 8)==0); } set { _Flags = (byte)(_Flags & ~8 | (value ? 0 : 8)); } }
        public bool _ApproveOnEmail { get { return (_Flags & 16) != 0; } set { _Flags = (byte)(_Flags & ~16 | (value ? 16 : 0)); } }
        #endregion

        /// <summary>
        /// EmpPrices
        /// </summary>
        IEnumerable<EmpPayrollCategoryEmployeeClient> _EmpPrices;
        public IEnumerable<EmpPayrollCategoryEmployeeClient> EmpPrices { get { return _EmpPrices; } set { _EmpPrices = value; } }
        /// <summary>
        /// Non-null only while a price query is running; IsLoading reports exactly that.
        /// </summary>
        System.Threading.Tasks.TaskCompletionSource<IEnumerable<EmpPayrollCategoryEmployeeClient>> tcs;
        public bool IsLoading() { return tcs != null; }
        /// <summary>
        /// Calls made while a query is running share one task, because the pending source is stored
        /// in tcs until the query completes. When the query fails or is cancelled, tcs is cleared
        /// and the returned task ends the same way, so a later call starts a new query.
        /// </summary>
        public System.Threading.Tasks.Task<IEnumerable<EmpPayrollCategoryEmployeeClient>> LoadPrices(QueryAPI qapi)
        {
            // The field is read once into a local so the check and the returned task refer to the
            // same source.
            var tc = tcs;
            if (tc != null)
                return tc.Task;
            tc = new System.Threading.Tasks.TaskCompletionSource<IEnumerable<EmpPayrollCategoryEmployeeClient>>();
            // A cached list completes the task at once without querying, and tcs is left null, so
            // IsLoading stays false.
            if (_EmpPrices != null)
                tc.TrySetResult(_EmpPrices);
            else
            {
                // Published before the query starts, so calls arriving while it runs return this
                // same task instead of starting a second query.
                this.tcs = tc;
                var task = qapi.Query<EmpPayrollCategoryEmployeeClient>(this);
                task.ContinueWith(_ =>
                {
                    if (_.IsFaulted || _.IsCanceled)
                    {
                        this.tcs = null;
                        // Passing InnerExceptions rather than the AggregateException makes
                        // awaiting callers see the query's own exceptions.
                        if (_.IsCanceled) tc.TrySetCanceled(); else tc.TrySetException(_.Exception.InnerExceptions);
                        return;
                    }
                    var result = _.Result;
                    // The cache is filled before tcs is cleared, so any call after this point
                    // either shares the pending task or hits the cache; it never starts a new
                    // query.
                    _EmpPrices = result;
                    this.tcs = null;
                    tc.TrySetResult(result);
                });
            }
            return tc.Task;
        }

        /// <summary>
        /// TMTransactions
        /// </summary>
        IEnumerable<TMJournalLineClient> _TMTransactions;
        public IEnumerable<TMJournalLineClient> TMTransactions { get { return _TMTransactions; } set { _TMTransactions = value; } }
        /// <summary>
        /// Non-null only while a journal query is running; IsLoadingTrans reports it.
        /// </summary>
        System.Threading.Tasks.TaskCompletionSource<IEnumerable<TMJournalLineClient>> tts;
        public bool IsLoadingTrans() { return tts != null; }
        /// <summary>
        /// Works like LoadPrices, but only fetches lines whose Date is filtered from
        /// _TMApproveDate. The cache is not tied to that date, so changing _TMApproveDate has no
        /// effect until TMTransactions is set back to null.
        /// </summary>
        public System.Threading.Tasks.Task<IEnumerable<TMJournalLineClient>> LoadTMTrans(QueryAPI qapi)
        {
            var tc = tts;
            if (tc != null)
                return tc.Task;
            tc = new System.Threading.Tasks.TaskCompletionSource<IEnumerable<TMJournalLineClient>>();
            if (_TMTransactions != null)
                tc.TrySetResult(_TMTransactions);
            else
            {
                this.tts = tc;
                // The filter value is the short date of _TMApproveDate, formatted with the current
                // culture and followed by "..".
                PropValuePair[] propValues = new PropValuePair[] { PropValuePair.GenereteWhereElements(nameof(TMJournalLineClient.Date), typeof(DateTime), String.Format("{0:d}..", this._TMApproveDate)) };
                var task = qapi.Query<TMJournalLineClient>(this, propValues);
                task.ContinueWith(_ =>
                {
                    if (_.IsFaulted || _.IsCanceled)
                    {
                        this.tts = null;
                        if (_.IsCanceled) tc.TrySetCanceled(); else tc.TrySetException(_.Exception.InnerExceptions);
                        return;
                    }
                    var result = _.Result;
                    _TMTransactions = result;
                    this.tts = null;
                    tc.TrySetResult(result);
                });
            }
            return tc.Task;
        }

        #region Tablegenerator Code
        /// <summary>
        /// Only the company is taken from the master. _RowNo is reset to 0, so Equals treats the
        /// record as unsaved and compares by reference.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            _RowNo = 0;
        }
        [Browsable(false)]
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        [Browsable(false)]
        public int RowId { get { return _RowNo; } set { _RowNo = (short)value; } }
        [Key]
        [Display(Name = "Number", ResourceType = typeof(DataModelTxt))]
        [Measurement(StreamingPayload.ShortString)]
        public string KeyStr { get { return _Number; } set { _Number = value; } }

        [Column]
        [Display(Name = "Name", ResourceType = typeof(DataModelTxt))]
        [Measurement(StreamingPayload.String)]
        public string KeyName { get { return _Name; } }
        public string PropertyOfKeyStr => "Number";
        [Browsable(false)]
        public DateTime UpdatedAt { get; set; }
        [Browsable(false)]
        public object Attachment { get; set; }
        /// <summary>
        /// HasNotes uses bit 1 and HasDocs uses bit 2 of AttachmentFlags. The byte is streamed only
        /// when it is non-zero.
        /// </summary>
        public bool HasNotes { get { return (AttachmentFlags & 0x01) > 0; } set { AttachmentFlags = (byte)((AttachmentFlags & ~0x01) | (value ? 0x01 : 0)); } }
        public bool HasDocs { get { return (AttachmentFlags & 0x02) > 0; } set { AttachmentFlags = (byte)((AttachmentFlags & ~0x02) | (value ? 0x02 : 0)); } }
        byte AttachmentFlags;
        /// <summary>
        /// Once either side has a row number, the row numbers decide equality. Two unsaved records
        /// (both 0) are equal only when they are the same instance. An object of another type gives
        /// n = null, and the reference test then returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var n = obj as Employee;
            if (n != null)
            {
                if (n._RowNo != 0 || _RowNo != 0)
                    return (_RowNo == n._RowNo);
            }
            return object.ReferenceEquals(this, n);
        }
        /// <summary>
        /// Consistent with Equals: equal records share _RowNo, and every unsaved record hashes to
        /// 0.
        /// </summary>
        public override int GetHashCode()
        {
            return _RowNo;
        }
        /// <summary>
        /// Maps the client API level to the stream version to save with. Below 68 gives 6, 68 gives
        /// 7, 69–78 give 8, 79–83 give 9, 84–86 give 10, 87 gives 11, and 88 or higher gives 12.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 88)
            {
                if (ClientAPIVersion < 87)
                {
                    if (ClientAPIVersion < 84)
                    {
                        if (ClientAPIVersion < 79)
                        {
                            if (ClientAPIVersion < 69)
                            {
                                if (ClientAPIVersion < 68)
                                    return 6;
                                return 7;
                            }
                            return 8;
                        }
                        return 9;
                    }
                    return 10;
                }
                return 11;
            }
            return 12;
        }
        public int ClassId()
        {
            return CLASSID;
        }
        /// <summary>
        /// The write order here is the contract loadFields reads by; it does not follow the mask's
        /// bit order. For example, _PrivateMobil (bit 27) comes right after _PersonalId (bit 6).
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            int Exist;
            if (SaveVersion >= 12)
            {
                // From version 12 the mask records which optional fields carry a value, so null or
                // empty fields cost no bytes. The mask is written first so the reader knows what
                // follows.
                Exist = 0;
                if (_Address1 != null) Exist |= 1;
                if (_Address2 != null) Exist |= 2;
                if (_City != null) Exist |= 4;
                if (_ZipCode != null) Exist |= 8;
                if (_Mobil != null) Exist |= 16;
                if (_Email != null) Exist |= 32;
                if (_PersonalId != null) Exist |= 64;
                // Bit 128 covers both login fields together, and also _Uid, so a user with only a
                // name still streams all three.
                if (_UserLogidId != null || _UserName != null) Exist |= 128;
                if (_PayrollCategory != null) Exist |= 256;
                if (_Approver != null) Exist |= 512;
                if (_Approver2 != null) Exist |= 1024;
                // Dates, money and _MNENo are flagged by Util.HasValue rather than a null test,
                // since these value types cannot be null.
                if (Util.HasValue(_Hired)) Exist |= 2048;
                if (Util.HasValue(_CostPrice)) Exist |= 4096;
                if (Util.HasValue(_SalesPrice)) Exist |= 8192;
                if (Util.HasValue(_TMCloseDate)) Exist |= 16384;
                if (Util.HasValue(_TMApproveDate)) Exist |= 32768;
                if (Util.HasValue(_Terminated)) Exist |= 65536;
                if (_PayId != null) Exist |= 131072;
                if (_Group != null) Exist |= 262144;
                if (_Warehouse != null) Exist |= 524288;
                if (_VechicleRegNo != null) Exist |= 1048576;
                if (_Dim1 != null) Exist |= 2097152;
                if (_Dim2 != null) Exist |= 4194304;
                if (_Dim3 != null) Exist |= 8388608;
                if (_Dim4 != null) Exist |= 16777216;
                if (_Dim5 != null) Exist |= 33554432;
                if (AttachmentFlags != 0) Exist |= 67108864;
                if (_PrivateMobil != null) Exist |= 134217728;
                if (_PrivateEmail != null) Exist |= 268435456;
                if (Util.HasValue(_MNENo)) Exist |= 536870912;
                w.writeNum(Exist);
            }
            else
            {
                // Older versions have no mask in the stream, so a fixed mask is used and bits are
                // removed for fields each version lacks. For SaveVersion 9, the lines below
                // subtract 512+1024 (the approvers) and 134217728+268435456 (private mobile and
                // email).
                Exist = 535298047;
                if (SaveVersion < 7) Exist -= (1 << 12) + (1 << 13);
                if (SaveVersion < 8) Exist -= (1 << 8);
                if (SaveVersion < 9) Exist -= (1 << 15) + (1 << 14);
                if (SaveVersion < 10) Exist -= (1 << 10) + (1 << 9);
                if (SaveVersion < 11) Exist -= (1 << 28) + (1 << 27);
            }
            // The row id, number, name and flags are always written, whatever the mask holds.
            StreamingManager.writeShortId(_RowNo, w);
            w.write(_Number);
            w.write(_Name);
            w.write(_Flags);
            if ((Exist & 1) != 0) w.write(_Address1);
            if ((Exist & 2) != 0) w.write(_Address2);
            if ((Exist & 4) != 0) w.write(_City);
            if ((Exist & 8) != 0) w.write(_ZipCode);
            if ((Exist & 16) != 0) w.write(_Mobil);
            if ((Exist & 32) != 0) w.write(_Email);
            if ((Exist & 64) != 0) w.write(_PersonalId);
            if ((Exist & 134217728) != 0) w.write(_PrivateMobil);
            if ((Exist & 268435456) != 0) w.write(_PrivateEmail);
            if ((Exist & 1048576) != 0) w.writeNotNullStr(_VechicleRegNo);
            if ((Exist & 4096) != 0) Streaming.writeMoney(_CostPrice, w);
            if ((Exist & 8192) != 0) Streaming.writeMoney(_SalesPrice, w);
            if ((Exist & 16384) != 0) Streaming.writeSmallDate(_TMCloseDate, w);
            if ((Exist & 32768) != 0) Streaming.writeSmallDate(_TMApproveDate, w);
            if ((Exist & 131072) != 0) w.write(_PayId);
            if ((Exist & 2048) != 0) Streaming.writeSmallDate(_Hired, w);
            if ((Exist & 65536) != 0) Streaming.writeSmallDate(_Terminated, w);
            if ((Exist & 536870912) != 0) w.writeNum(_MNENo);
            // _Uid is written only together with the login fields under bit 128, ahead of the
            // always-written title byte.
            if ((Exist & 128) != 0) Streaming.writeNum(_Uid, w);
            w.write((byte)_Title);
            if ((Exist & 128) != 0)
            {
                w.write(_UserName);
                w.write(_UserLogidId);
            }
            if ((Exist & 67108864) != 0) w.write(AttachmentFlags);
            if ((Exist & 2097152) != 0) w.write(_Dim1);
            if ((Exist & 4194304) != 0) w.write(_Dim2);
            if ((Exist & 8388608) != 0) w.write(_Dim3);
            if ((Exist & 16777216) != 0) w.write(_Dim4);
            if ((Exist & 33554432) != 0) w.write(_Dim5);
            if ((Exist & 262144) != 0) w.write(_Group);
            if ((Exist & 256) != 0) w.write(_PayrollCategory);
            if ((Exist & 512) != 0) w.write(_Approver);
            if ((Exist & 1024) != 0) w.write(_Approver2);
            if ((Exist & 524288) != 0) w.write(_Warehouse);
            // Saving also stamps the record with the writer's company, which then scopes
            // UserFieldDef below.
            _CompanyId = w.CompanyId;
            // A built user-field row is packed against the current field definitions. A null
            // result is written as a single zero byte. Otherwise the raw bytes pass through
            // untouched.
            if (userFields != null)
            {
                var writer = userFields.PackFieldsInStreamingManager(UserFieldDef());
                if (writer != null)
                {
                    w.writeBytes(writer);
                    writer.Release();
                }
                else
                    w.writeByte0();
            }
            else
                Streaming.writeBytes(_CustomFields, w);
        }
        /// <summary>
        /// Mirrors saveFields field by field. Any change in order or in the bits tested here must
        /// match the writer.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only stream versions 6 to 12 are accepted; any other version goes to
            // VersionException.Exit.
            if ((SavedWithVersion < 6) || (SavedWithVersion > 12))
                VersionException.Exit(this, SavedWithVersion);
            int Exist;
            // Version 12 streams carry their own mask; older ones rebuild the same fixed mask
            // saveFields uses for that version.
            if (SavedWithVersion >= 12)
                Exist = (int)r.readNum();
            else
            {
                Exist = 535298047;
                if (SavedWithVersion < 7) Exist -= (1 << 12) + (1 << 13);
                if (SavedWithVersion < 8) Exist -= (1 << 8);
                if (SavedWithVersion < 9) Exist -= (1 << 15) + (1 << 14);
                if (SavedWithVersion < 10) Exist -= (1 << 10) + (1 << 9);
                if (SavedWithVersion < 11) Exist -= (1 << 28) + (1 << 27);
            }
            _CompanyId = r.CompanyId;
            _RowNo = StreamingManager.readShortId(r);
            // d is the company's cached copy of this row when one exists, otherwise the record
            // itself. Its values are handed to the string readers as the previous value of each
            // field.
            var d = (Employee)Company.GetRecordFromCache(_CompanyId, typeof(Torlatec.DataModel.Employee), _RowNo) ?? this;
            _Number = Streaming.readString(r, d._Number, 20);
            _Name = Streaming.readString(r, d._Name, 40);
            _Flags = r.readByte();
            if ((Exist & 1) != 0) _Address1 = Streaming.readString(r, d._Address1, 40); else _Address1 = null;
            if ((Exist & 2) != 0) _Address2 = Streaming.readString(r, d._Address2, 40); else _Address2 = null;
            if ((Exist & 4) != 0) _City = Streaming.readString(r, d._City, 30); else _City = null;
            if ((Exist & 8) != 0) _ZipCode = Streaming.readString(r, d._ZipCode, 12); else _ZipCode = null;
            if ((Exist & 16) != 0) _Mobil = Streaming.readString(r, d._Mobil, 20); else _Mobil = null;
            if ((Exist & 32) != 0) _Email = Streaming.readString(r, d._Email, 60); else _Email = null;
            if ((Exist & 64) != 0) _PersonalId = Streaming.readString(r, d._PersonalId, 15); else _PersonalId = null;
            if ((Exist & 134217728) != 0) _PrivateMobil = Streaming.readString(r, d._PrivateMobil, 20); else _PrivateMobil = null;
            if ((Exist & 268435456) != 0) _PrivateEmail = Streaming.readString(r, d._PrivateEmail, 60); else _PrivateEmail = null;
            if ((Exist & 1048576) != 0) _VechicleRegNo = Streaming.readString(r, d._VechicleRegNo, 20); else _VechicleRegNo = null;
            // Unlike the string fields, absent money, date and _MNENo fields are not reset; they
            // keep whatever the instance held before loading.
            if ((Exist & 4096) != 0) _CostPrice = Streaming.readMoney32Null(r);
            if ((Exist & 8192) != 0) _SalesPrice = Streaming.readMoney32Null(r);
            if ((Exist & 16384) != 0) _TMCloseDate = Streaming.readSmallDateNull(r);
            if ((Exist & 32768) != 0) _TMApproveDate = Streaming.readSmallDateNull(r);
            if ((Exist & 131072) != 0) _PayId = Streaming.readString(r, d._PayId, 20); else _PayId = null;
            if ((Exist & 2048) != 0) _Hired = Streaming.readSmallDateNull(r);
            if ((Exist & 65536) != 0) _Terminated = Streaming.readSmallDateNull(r);
            if ((Exist & 536870912) != 0) _MNENo = (int)r.readNum();
            if ((Exist & 128) != 0) _Uid = Streaming.readNum32Null(r);
            _Title = (ContactTitle)r.readByte();
            // Without bit 128, all three login fields are cleared, including _Uid, which was not
            // read.
            if ((Exist & 128) != 0)
            {
                _UserName = r.readString(d._UserName);
                _UserLogidId = r.readString(d._UserLogidId);
            }
            else
            {
                _UserName = null;
                _UserLogidId = null;
                _Uid = 0;
            }
            if ((Exist & 67108864) != 0) AttachmentFlags = r.readByte(); else AttachmentFlags = 0;
            // Key fields are read with the type of the table they refer to: dimensions, group,
            // payroll category, approvers (other employees) and warehouse.
            if ((Exist & 2097152) != 0) this._Dim1 = Streaming.ReadKeyStr(r, typeof(GLDimType1)); else this._Dim1 = null;
            if ((Exist & 4194304) != 0) this._Dim2 = Streaming.ReadKeyStr(r, typeof(GLDimType2)); else this._Dim2 = null;
            if ((Exist & 8388608) != 0) this._Dim3 = Streaming.ReadKeyStr(r, typeof(GLDimType3)); else this._Dim3 = null;
            if ((Exist & 16777216) != 0) this._Dim4 = Streaming.ReadKeyStr(r, typeof(GLDimType4)); else this._Dim4 = null;
            if ((Exist & 33554432) != 0) this._Dim5 = Streaming.ReadKeyStr(r, typeof(GLDimType5)); else this._Dim5 = null;
            if ((Exist & 262144) != 0) this._Group = Streaming.ReadKeyStr(r, typeof(EmployeeGroup)); else this._Group = null;
            if ((Exist & 256) != 0) this._PayrollCategory = Streaming.ReadKeyStr(r, typeof(EmpPayrollCategory)); else this._PayrollCategory = null;
            if ((Exist & 512) != 0) _Approver = Streaming.ReadKeyStr(r, typeof(Employee)); else _Approver = null;
            if ((Exist & 1024) != 0) _Approver2 = Streaming.ReadKeyStr(r, typeof(Employee)); else _Approver2 = null;
            if ((Exist & 524288) != 0) this._Warehouse = Streaming.ReadKeyStr(r, typeof(InvWarehouse)); else this._Warehouse = null;

            bool same;
            // When the stream's user-field bytes match the cached record's, its parsed row is
            // reused, unless the reader is for internal use. Otherwise userFields is cleared, so
            // UserField rebuilds it from the new bytes on demand.
            _CustomFields = Streaming.readBytes(d._CustomFields, r, out same);
            if (!r.InternalUse && same)
                userFields = d.userFields;
            else
                userFields = null;
        }

        /// <summary>
        /// Get user-defined field by index
        /// </summary>
        public object GetUserFieldIdx(int index)
        {
            // Returns null when there is neither a parsed row nor raw bytes; raw bytes alone make
            // UserField build and cache the row.
            if (userFields != null)
                return userFields[index];
            else
                return _CustomFields != null ? UserField[index] : null;
        }
        /// <summary>
        /// Get user-defined field as number
        /// </summary>
        public Int64 GetUserFieldInt64(int index)
        {
            // With no parsed row and no raw bytes, null is passed instead of building an empty
            // row. The typed getters below share this pattern.
            return TableFieldDataRowBase._getInt64(userFields ?? (_CustomFields == null ? null : UserField), index);
        }
        /// <summary>
        /// Get user-defined field as DateTime
        /// </summary>
        public DateTime GetUserFieldDateTime(int index)
        {
            return TableFieldDataRowBase._getDateTime(userFields ?? (_CustomFields == null ? null : UserField), index);
        }
        /// <summary>
        /// Get user-defined field as DateTime?
        /// </summary>
        public DateTime? GetUserFieldDateTimeNull(int index)
        {
            return TableFieldDataRowBase._getDateTimeNull(userFields ?? (_CustomFields == null ? null : UserField), index);
        }
        /// <summary>
        /// Get user-defined field as double
        /// </summary>
        public double GetUserFieldDouble(int index)
        {
            return TableFieldDataRowBase._getDouble(userFields ?? (_CustomFields == null ? null : UserField), index);
        }
        /// <summary>
        /// Get user-defined field as float
        /// </summary>
        public float GetUserFieldSingle(int index)
        {
            return TableFieldDataRowBase._getSingle(userFields ?? (_CustomFields == null ? null : UserField), index);
        }
        /// <summary>
        /// Get user-defined field as boolean
        /// </summary>
        public bool GetUserFieldBoolean(int index)
        {
            return TableFieldDataRowBase._getBoolean(userFields ?? (_CustomFields == null ? null : UserField), index);
        }
        /// <summary>
        /// Get user-defined field as string
        /// </summary>
        public string GetUserFieldString(int index)
        {
            return TableFieldDataRowBase._getString(userFields ?? (_CustomFields == null ? null : UserField), index);
        }
        /// <summary>
        /// Get user-defined field as number
        /// </summary>
        public Int64 GetUserFieldInt64(string Name)
        {
            // The name-based overloads resolve the index through the company's field definitions
            // for CLASSID, so _CompanyId must already be set.
            return GetUserFieldInt64(GetUserFieldIndex(Name));
        }
        /// <summary>
        /// Get user-defined field as DateTime
        /// </summary>
        public DateTime GetUserFieldDateTime(string Name)
        {
            return GetUserFieldDateTime(GetUserFieldIndex(Name));
        }
        /// <summary>
        /// Get user-defined field as DateTime?
        /// </summary>
        public DateTime? GetUserFieldDateTimeNull(string Name)
        {
            return GetUserFieldDateTimeNull(GetUserFieldIndex(Name));
        }
        /// <summary>
        /// Get user-defined field as double
        /// </summary>
        public double GetUserFieldDouble(string Name)
        {
            return GetUserFieldDouble(GetUserFieldIndex(Name));
        }
        /// <summary>
        /// Get user-defined field as float
        /// </summary>
        public float GetUserFieldSingle(string Name)
        {
            return GetUserFieldSingle(GetUserFieldIndex(Name));
        }
        /// <summary>
        /// Get user-defined field as boolean
        /// </summary>
        public bool GetUserFieldBoolean(string Name)
        {
            return GetUserFieldBoolean(GetUserFieldIndex(Name));
        }
        /// <summary>
        /// Get user-defined field as string
        /// </summary>
        public string GetUserFieldString(string Name)
        {
            return GetUserFieldString(GetUserFieldIndex(Name));
        }
        /// <summary>
        /// Set user-defined field as number
        /// </summary>
        public void SetUserFieldInt64(string Name, Int64 value)
        {
            SetUserFieldInt64(GetUserFieldIndex(Name), value);
        }
        /// <summary>
        /// Set user-defined field as DateTime
        /// </summary>
        public void SetUserFieldDateTime(string Name, DateTime value)
        {
            SetUserFieldDateTime(GetUserFieldIndex(Name), value);
        }
        /// <summary>
        /// Set user-defined field as DateTime?
        /// </summary>
        public void SetUserFieldDateTimeNull(string Name, DateTime? value)
        {
            SetUserFieldDateTimeNull(GetUserFieldIndex(Name), value);
        }
        /// <summary>
        /// Set user-defined field as double
        /// </summary>
        public void SetUserFieldDouble(string Name, double value)
        {
            SetUserFieldDouble(GetUserFieldIndex(Name), value);
        }
        /// <summary>
        /// Set user-defined field as float
        /// </summary>
        public void SetUserFieldSingle(string Name, float value)
        {
            SetUserFieldSingle(GetUserFieldIndex(Name), value);
        }
        /// <summary>
        /// Set user-defined field as boolean
        /// </summary>
        public void SetUserFieldBoolean(string Name, bool value)
        {
            SetUserFieldBoolean(GetUserFieldIndex(Name), value);
        }
        /// <summary>
        /// Set user-defined field as string
        /// </summary>
        public void SetUserFieldString(string Name, string value)
        {
            SetUserFieldString(GetUserFieldIndex(Name), value);
        }
        /// <summary>
        /// Set user-defined field as number
        /// </summary>
        public void SetUserFieldInt64(int index, Int64 value)
        {
            // Without a parsed row or raw bytes, writing the type's default (here 0) is skipped,
            // so no empty row is created. For example, SetUserFieldInt64(3, 0) on a record without
            // user data changes nothing. The other typed setters apply the same rule with their
            // own default.
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0 || _CustomFields != null)
                UserField.setValue(index, value);
        }
        /// <summary>
        /// Set user-defined field as DateTime
        /// </summary>
        public void SetUserFieldDateTime(int index, DateTime value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != DateTime.MinValue || _CustomFields != null)
                UserField.setValue(index, value);
        }
        /// <summary>
        /// Set user-defined field as DateTime?
        /// </summary>
        public void SetUserFieldDateTimeNull(int index, DateTime? value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value.HasValue || _CustomFields != null)
                UserField.setValue(index, value);
        }
        /// <summary>
        /// Set user-defined field as double
        /// </summary>
        public void SetUserFieldDouble(int index, double value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0d || _CustomFields != null)
                UserField.setValue(index, value);
        }
        /// <summary>
        /// Set user-defined field as float
        /// </summary>
        public void SetUserFieldSingle(int index, float value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0f || _CustomFields != null)
                UserField.setValue(index, value);
        }
        /// <summary>
        /// Set user-defined field as boolean
        /// </summary>
        public void SetUserFieldBoolean(int index, bool value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != false || _CustomFields != null)
                UserField.setValue(index, value);
        }
        /// <summary>
        /// Set user-defined field as string
        /// </summary>
        public void SetUserFieldString(int index, string value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (!string.IsNullOrEmpty(value) || _CustomFields != null)
                UserField.setValue(index, value);
        }
        /// <summary>
        /// TableID for user-defined fields
        /// </summary>
        public int UserFieldTableId() { return CLASSID; }
        /// <summary>
        /// Description of user-defined field
        /// </summary>
        public TableField[] UserFieldDef() { return TableFieldDataRow.GetFieldDef(_CompanyId, CLASSID); }
        /// <summary>
        /// Index of user-defined field
        /// </summary>
        public int GetUserFieldIndex(string Name)
        {
            // Index lookup depends on _CompanyId and CLASSID. A record whose company is still 0
            // resolves against company 0's definitions.
            return TableField.GetUserFieldIndex(_CompanyId, CLASSID, Name);
        }
        /// <summary>
        /// Get user-defined field as object
        /// </summary>
        public object GetUserField(string Name)
        {
            // Goes through UserField, so reading by name builds and caches the parsed row even
            // when the raw bytes are null.
            return TableField.GetUserField(_CompanyId, CLASSID, UserField, Name);
        }
        /// <summary>
        /// Set user-defined field as object
        /// </summary>
        public bool SetUserField(string Name, object value)
        {
            return TableField.SetUserField(_CompanyId, CLASSID, UserField, Name, value);
        }
        /// <summary>
        /// Set user-defined field as object
        /// </summary>
        public void SetUserFieldIdx(int index, object value)
        {
            // Always builds the parsed row first, even for a default value, unlike the typed
            // setters.
            UserField[index] = value;
        }
        /// <summary>
        /// List of user-defined fields
        /// </summary>
        public IEnumerable<UserDefinedField> UserFields { get { return UserFieldDef(); } }
        /// <summary>
        /// Set user-defined fiels as object array
        /// </summary>
        public void SetUserFields(object[] Values)
        {
            // Replaces any parsed row with one built from the given values. saveFields then packs
            // these values instead of _CustomFields.
            userFields = new TableFieldDataRow(Values);
        }
        /// <summary>
        /// User-defined fields
        /// </summary>
        public TableFieldDataRow UserField
        {
            get
            {
                // Lazy build: the row is created from the raw bytes on first access and then
                // cached in userFields for later calls.
                return userFields != null ? userFields : (userFields = new TableFieldDataRow(_CustomFields, _CompanyId, CLASSID));
            }
            set
            {
                // Assigning null discards the parsed row, so the next get rebuilds it from
                // _CustomFields.
                userFields = (TableFieldDataRow)value;
            }
        }
        /// <summary>
        /// BaseEntityType
        /// </summary>
        public Type BaseEntityType() { return typeof(Torlatec.DataModel.Employee); }
        #endregion

    }
}
