/*
 * Represents a payroll category record that is serialized field by field and can fetch its
 * per-employee rate rows on demand. Persisted state lives in the public underscore fields. Two
 * booleans are packed into the _Flags byte, and RowId and KeyStr expose the row number and number
 * as the record key. Version picks a stream version from the client API version, saveFields writes
 * the fields in a fixed order, and loadFields reads them back, skipping fields that later versions
 * added. LoadRates shares a pending query task through tcs and caches the result in Rates.
 */
using System;
using System.Collections.Generic;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.Common.Utility;
using ZenmeTor.System;
using System.Threading.Tasks;

namespace Torlatec.DataModel
{
    public class EmpPayrollCategory : TorlatecBaseEntity, IdKey
    {
        int _CompanyId;
        /// <summary>
        /// _RowNo is 16 bits wide and is the record's identity in Equals and GetHashCode; RowId
        /// widens and narrows it.
        /// </summary>
        protected internal short _RowNo; public string _Number, _Name, _Item, _PrCategory, _InternalProject;
        public string _ExternCode, _InvoiceText;
        private byte _Flags;
        public ItemUnit _Unit;
        public PayrollType _PayrollType;
        public InternalType _InternalType;
        public double _Rate, _SalesPrice, _Factor;
        public string _Dim1, _Dim2, _Dim3, _Dim4, _Dim5;

        /// <summary>
        /// The setter is write-once: it takes a value only while the id is still 0, whereas
        /// SetMaster and loadFields assign the field directly.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
        }

        #region Extend by code
        /// <summary>
        /// Keep Instance of Employee Payroll Categories on Employee
        /// </summary>
        public IEnumerable<EmpPayrollCategoryEmployeeClient> Rates { get; set; }

        /// <summary>
        /// Holds the pending completion source while a rates query runs and is null otherwise;
        /// IsLoading and LoadRates both read it.
        /// </summary>
        TaskCompletionSource<IEnumerable<EmpPayrollCategoryEmployeeClient>> tcs;

        public bool IsLoading()
        {
            return tcs != null;
        }

        /// <summary>
        /// Loads the Rates if not already loaded
        /// </summary>
        /// <param name="qapi">QueryAPI</param>
        public Task<IEnumerable<EmpPayrollCategoryEmployeeClient>> LoadRates(QueryAPI qapi)
        {
            // The field is copied into a local so the continuation completes the same source even
            // after the field is cleared; a load already running hands its task to every later
            // caller.
            var tcs = this.tcs;
            if (tcs != null)
                return tcs.Task;
            tcs = new TaskCompletionSource<IEnumerable<EmpPayrollCategoryEmployeeClient>>();
            // If Rates is already present, whether loaded earlier or assigned from outside, the
            // caller gets an already completed task and no query runs, and the field stays null so
            // IsLoading stays false.
            if (Rates != null)
                tcs.TrySetResult(Rates);
            else
            {
                // The field is set before the query starts, so a LoadRates call made while the
                // query runs returns this same task instead of starting a second query.
                this.tcs = tcs;
                var t = qapi.Query<EmpPayrollCategoryEmployeeClient>(this);
                // The continuation stores the result, clears the in-flight marker, then completes
                // the task, so a caller woken by the task sees Rates set and IsLoading false. A
                // failed or cancelled query clears the marker and ends the task the same way.
                t.ContinueWith((r) => {
                    if (r.IsFaulted || r.IsCanceled)
                    {
                        this.tcs = null;
                        if (r.IsFaulted)
                            tcs.TrySetException(r.Exception.InnerExceptions);
                        else
                            tcs.TrySetCanceled();
                        return;
                    }
                    var list = r.Result;
                    Rates = list;
                    this.tcs = null;
                    tcs.TrySetResult(list);
                });
            }
            return tcs.Task;
        }

        #endregion

        /// <summary>
        /// The setter casts to short, so values outside the 16-bit range wrap; for example, 40000
        /// becomes -25536.
        /// </summary>
        public int RowId { get { return _RowNo; } set { _RowNo = (short)value; } }
        public string KeyStr { get { return _Number; } set { _Number = value; } }
        public string KeyName { get { return _Name; } }
        public string PropertyOfKeyStr { get { return "Number"; } }
        public DateTime UpdatedAt { get; set; }
        public bool HasNotes { get { return false; } set { } }
        public bool HasDocs { get { return false; } set { } }
        public object Attachment { get; set; }

        /// <summary>
        /// Bit 0x01 stores _ATP directly, while bit 0x02 is inverted so that a set bit means not
        /// invoiceable. With _Flags 0 the record reads _ATP false and _Invoiceable true; setting
        /// _Invoiceable to false gives _Flags 0x02.
        /// </summary>
        public bool _ATP { get { return (_Flags & 0x01) != 0; } set { _Flags = (byte)((_Flags & ~0x01) | (value ? 0x01 : 0)); } }
        public bool _Invoiceable { get { return (_Flags & 0x02) == 0; } set { _Flags = (byte)((_Flags & ~0x02) | (value ? 0x00 : 0x02)); } }

        public Type BaseEntityType() { return typeof(EmpPayrollCategory); }
        /// <summary>
        /// A nonzero row number on either side decides equality by row number alone, so rows 7 and
        /// 0 differ, and two unsaved records with row 0 are equal only when they are the same
        /// object; GetHashCode returning the row number agrees with this.
        /// </summary>
        public override bool Equals(object obj)
        {
            var rec = obj as EmpPayrollCategory;
            if (rec != null && (rec._RowNo != 0 || _RowNo != 0))
            {
                return _RowNo == rec._RowNo;
            }
            return ReferenceEquals(this, rec);
        }
        public override int GetHashCode()
        {
            return _RowNo;
        }
        /// <summary>
        /// Maps the client API version to a stream version: below 76 gives 3, 76 to 80 gives 4, and
        /// 81 or above gives 5, which is the range loadFields accepts.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 81)
                return (ClientAPIVersion < 76) ? 3 : 4;
            return 5;
        }


        public int ClassId() { return 98; }
        /// <summary>
        /// Writes the fields in the order loadFields reads them at version 5, narrowing each of the
        /// three enums to one byte.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeShortId(_RowNo, w);
            Streaming.writeString(_Number, w);
            Streaming.writeString(_Name, w);
            w.write(_Flags);
            Streaming.writeString(_ExternCode, w);
            Streaming.writeMoney(_Rate, w);
            Streaming.writeString(_InvoiceText, w);
            Streaming.writeMoney(_SalesPrice, w);
            w.write((byte)_PayrollType);
            w.write((byte)_Unit);
            Streaming.writeString(_Item, w);
            Streaming.writeString(_Dim1, w);
            Streaming.writeString(_Dim2, w);
            Streaming.writeString(_Dim3, w);
            Streaming.writeString(_Dim4, w);
            Streaming.writeString(_Dim5, w);
            Streaming.writeString(_PrCategory, w);
            Streaming.writeString(_InternalProject, w);
            w.write((byte)_InternalType);
            Streaming.writeMoney(_Factor, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Versions outside 3 to 5 go to VersionException.Exit before anything is read.
            if (SavedWithVersion < 3 || SavedWithVersion > 5)
                VersionException.Exit(this, SavedWithVersion);

            _CompanyId = r.CompanyId;
            _RowNo = StreamingManager.readShortId(r);
            // Each string read is passed the matching field of the cached record with the same
            // company and row number, or of this object when the cache has no such record.
            var rec = (EmpPayrollCategory)Company.GetRecordFromCache(_CompanyId, typeof(EmpPayrollCategory), _RowNo) ?? this;
            _Number = Streaming.readString(r, rec._Number, 10);
            _Name = Streaming.readString(r, rec._Name,40);
            _Flags = r.readByte();
            _ExternCode = Streaming.readString(r, rec._ExternCode, 10);
            _Rate = Streaming.readMoney32Null(r);
            _InvoiceText = Streaming.readString(r, rec._InvoiceText, 60);
            _SalesPrice = Streaming.readMoney32Null(r);
            _PayrollType = (PayrollType)r.readByte();
            _Unit = (ItemUnit)r.readByte();
            _Item = Streaming.ReadKeyStr(r, typeof(InvItem));
            _Dim1 = Streaming.ReadKeyStr(r, typeof(GLDimType1));
            _Dim2 = Streaming.ReadKeyStr(r, typeof(GLDimType2));
            _Dim3 = Streaming.ReadKeyStr(r, typeof(GLDimType3));
            _Dim4 = Streaming.ReadKeyStr(r, typeof(GLDimType4));
            _Dim5 = Streaming.ReadKeyStr(r, typeof(GLDimType5));
            // Version 4 added the project category, and version 5 added the internal project,
            // internal type and factor; older streams leave those fields as they were.
            if (SavedWithVersion >= 4)
            {
                _PrCategory = Streaming.ReadKeyStr(r, typeof(PrCategory));
            }
            if (SavedWithVersion >= 5)
            {
                _InternalProject = Streaming.ReadKeyStr(r, typeof(Project));
                _InternalType = (InternalType)r.readByte();
                _Factor = Streaming.readMoney16Null(r);
            }
        }
    }
}
