/*
 * Defines a record keyed by a 16-bit row number and its _Name, plus two row types below it that
 * are tied to that record by name. PrStandardCategory links a PrStandard name to a PrCategory
 * number. PrStandardCategoryCharge adds a row id and packs a charge type into its flags byte. Each
 * class writes its fields in saveFields, and loadFields reads them back in the same order.
 * PrStandard fetches its PrStandardCategoryClient rows on demand: callers share one task while the
 * query runs, the result is cached, and the call completes at once when rows are already held.
 * Consecutive PrStandardCategory rows in one stream share their master key through the clientParm
 * slot of the writer and reader.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.Common.Utility;
using ZenmeTor.System;



namespace Torlatec.DataModel
{
    public class PrStandard : TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId, IdKeyName
    {
        #region readonly variables

        /// <summary>
        /// Filled from the reader's CompanyId on load; after that, the public CompanyId setter
        /// leaves it unchanged, because that setter only writes while the value is zero.
        /// </summary>
        private int _CompanyId;
        private short _RowNo; // used for KeyField
        public string _Name;
        public string _Comment;
        public ItemPriceCalcMethods _ItemPriceCalculation;
        private Byte _Flags;
        #endregion

        #region variables for sub-table members
        private IEnumerable<PrStandardCategoryClient> _Categories;
        /// <summary>
        /// Non-null only while a query started by LoadCategories is running; IsLoading tests it,
        /// and callers arriving meanwhile receive the same task.
        /// </summary>
        TaskCompletionSource<IEnumerable<PrStandardCategoryClient>> tcs;
        #endregion

        #region Cached Properties

        /// <summary>
        /// The cast keeps only the low 16 bits, so a value above 32767 wraps: 40000 is stored and
        /// read back as -25536.
        /// </summary>
        public int RowId { get { return _RowNo; } set { _RowNo = (short)value; } }

        public string KeyStr { get { return _Name; } set { _Name = value; } }

        public string KeyName { get { return _Comment; } }

        public string PropertyOfKeyStr { get { return "Name"; } }

        #endregion

        #region Methods overridden

        public DateTime UpdatedAt { get; set; }
        public bool HasNotes { get { return false; } set { } }
        public bool HasDocs { get { return false; } set { } }

        public object Attachment { get; set; }

        public System.Type BaseEntityType() { return typeof(PrStandard); }

        /// <summary>
        /// Once either side has a row number, it alone decides equality, so an unsaved instance (0)
        /// never equals a saved record with row 7. Two unsaved instances are equal only when they
        /// are the same object.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as PrStandard;
            if (other != null && (_RowNo != 0 || other._RowNo != 0))
                return (_RowNo == other._RowNo);
            return object.ReferenceEquals(this, other);
        }

        /// <summary>
        /// Consistent with Equals for saved records; every unsaved instance hashes to 0.
        /// </summary>
        public override int GetHashCode() { return _RowNo; }

        public int Version(int ClientAPIVersion) { return 1; }

        public int ClassId() { return 96; }

        /// <summary>
        /// Writes row number, name, comment, flags, then the calculation method as one byte;
        /// loadFields reads this exact sequence, so a change here must be mirrored there.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeShortId(_RowNo, w);
            Streaming.writeString(_Name, w);
            Streaming.writeString(_Comment, w);
            w.write(_Flags);
            w.write((byte)_ItemPriceCalculation);
		}

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1) VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _RowNo = StreamingManager.readShortId(r);
            // The cached record with the same row number, or this instance when none is cached,
            // supplies the default value passed to each readString call below.
            var defaultRec = (PrStandard)Company.GetRecordFromCache(_CompanyId, typeof(PrStandard), _RowNo) ?? this;
            _Name = Streaming.readString(r, defaultRec._Name, 30);
            _Comment = Streaming.readString(r, defaultRec._Comment, 100);
            _Flags = r.readByte();
            // The byte is cast straight to the enum, so a value with no matching member is kept as
            // its raw number.
            _ItemPriceCalculation = (ItemPriceCalcMethods)r.readByte();
        }

        #endregion

        #region Properties-methods

        /// <summary>
        /// Get/Sets the value of CompanyId. 
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        /// <summary>
        /// Gets available categoires for this standard cost-breakdown.
        /// </summary>
        public IEnumerable<PrStandardCategoryClient> Categories 
        { 
            get { return _Categories; } 
            // Assigning null makes the next LoadCategories call query again; assigning a list
            // makes that call complete at once with that list.
            set { _Categories = value; }
        }

        public bool IsLoading()
        {
            return tcs != null;
        }

        /// <summary>
        /// Three paths: a running load returns its existing task; held categories give an already
        /// completed task without touching tcs; otherwise a query starts and tcs stays set until it
        /// ends.
        /// </summary>
        public Task<IEnumerable<PrStandardCategoryClient>> LoadCategories(QueryAPI qapi)
        {
            var t = tcs;
            if (t != null)
                return t.Task;

            t = new TaskCompletionSource<IEnumerable<PrStandardCategoryClient>>();

            if (_Categories != null)
                t.TrySetResult(_Categories);
            else
            {
                // Stored before the query starts, so calls made while it runs see IsLoading true
                // and share t.
                this.tcs = t;
                var rq = qapi.Query<PrStandardCategoryClient>(this);
                // A faulted or cancelled query clears tcs and passes the fault or cancellation on
                // to the returned task.
                rq.ContinueWith(x =>
                {
                    if (x.IsFaulted || x.IsCanceled)
                    {
                        this.tcs = null;
                        if (x.IsFaulted)
                            t.TrySetException(x.Exception.InnerExceptions);
                        else
                            t.TrySetCanceled();
                        return;
                    }
                    var result = x.Result;
                    // Caching the result lets later calls take the immediate path.
                    _Categories = result;
                    // Cleared before t completes, so code resuming on the task already sees
                    // IsLoading false.
                    this.tcs = null;
                    t.TrySetResult(result); 
                });
            }

            return t.Task;
        }
        #endregion
    }

    /// <summary>
    /// Links one PrStandard, by name, to one PrCategory, by number; that pair is its identity in
    /// Equals and GetHashCode.
    /// </summary>
    public class PrStandardCategory : TorlatecChildEntity, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        #region variables
        private int _CompanyId;
        public string _PrStandard;
        public string _PrCategory;
        public double _CostPctCharge;
        public double _CostAmountCharge;
        public double _SalesPctCharge;
        public double _SalesAmountCharge;
        private Byte _Flags;
        #endregion
        
        #region Methods overridden

        public bool MasterIsSet() { return Streaming.HasValue(_PrStandard); }
        public Type GetMaster() { return typeof(PrStandard); }
        /// <summary>
        /// Each call fills only the key of the entity it receives, so both masters must be passed
        /// to set both keys; the company id comes from whichever master is given.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            if (MasterEntity is PrStandard)
                _PrStandard = ((PrStandard)MasterEntity)._Name;
            else if (MasterEntity is PrCategory)
                _PrCategory = ((PrCategory)MasterEntity)._Number;
        }

        public System.Type BaseEntityType() { return typeof(PrStandardCategory); }

        public override bool Equals(object obj)
        {
            var o = obj as PrStandardCategory;
            // Only the other side's master key is checked; when it is null, the comparison falls
            // back to identity even if this side has keys.
            if (o != null && o._PrStandard != null)
                return (_PrStandard == o._PrStandard) && (_PrCategory == o._PrCategory);
            return object.ReferenceEquals(this, o);
        }

        /// <summary>
        /// Multiplication is commutative, so swapping the values of the two keys gives the same
        /// hash.
        /// </summary>
        public override int GetHashCode() { return Util.GetHashCode(_PrStandard) * Util.GetHashCode(_PrCategory); }

        public int Version(int ClientAPIVersion) { return 1; }

        public int ClassId() { return 105; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // w.clientParm holds the row written just before on this writer. When that row has the
            // same master key, one zero byte replaces the repeated string. For example, rows A/X,
            // A/Y, B/X write A, a zero byte, then B.
            PrStandardCategory previousPrStandardCategory = w.clientParm as PrStandardCategory;
            if (previousPrStandardCategory?._PrStandard != _PrStandard)
                Streaming.writeString(_PrStandard, w);
            else
                w.writeByte0();

            Streaming.writeString(_PrCategory, w);
            w.write(_Flags);
            Streaming.writeMoney(_CostPctCharge, w);
            Streaming.writeMoney(_CostAmountCharge, w);
            Streaming.writeMoney(_SalesPctCharge, w);
            Streaming.writeMoney(_SalesAmountCharge, w);

            // Stored for the next saveFields call, so rows must be written in the order in which
            // they will be read.
            w.clientParm = this;
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1) VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            // r.clientParm holds the row loaded just before on this reader.
            var previous = r.clientParm as PrStandardCategory;
            _PrStandard = Streaming.ReadKeyStr(r, typeof(PrStandard));
            // A null key with a previous row present takes that row's master key; the first row in
            // a stream has no previous row and keeps null.
            if (_PrStandard == null && previous != null)
                _PrStandard = previous._PrStandard;

            _PrCategory = Streaming.ReadKeyStr(r, typeof(PrCategory));
            _Flags = r.readByte();
            _CostPctCharge = Streaming.readMoney32Null(r);
            _CostAmountCharge = Streaming.readMoney32Null(r);
            _SalesPctCharge = Streaming.readMoney32Null(r);
            _SalesAmountCharge = Streaming.readMoney32Null(r);

            // Set last, so the next row compares against a fully loaded record.
            r.clientParm = this;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Get/Sets the value of CompanyId. 
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        #endregion
    }

    /// <summary>
    /// Identified by its row id together with both keys; the low bits of _Flags carry the charge
    /// type.
    /// </summary>
    public class PrStandardCategoryCharge : TorlatecChildEntity, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        #region variables
        private int _CompanyId;
        protected internal int _RowId; // used for KeyField
        public string _PrStandard;
        public string _PrCategory;
        public string _Name;
        private Byte _Flags;
        public double _Value;
        #endregion

        #region Methods overridden

        public bool MasterIsSet() { return Streaming.HasValue(_PrCategory); }
        public Type GetMaster() { return typeof(PrStandardCategory); }
        /// <summary>
        /// Only a PrStandardCategory master copies the keys; any other master sets the company id
        /// alone.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            if (MasterEntity is PrStandardCategory)
            {
                var m = MasterEntity as PrStandardCategory;
                _PrCategory = m._PrCategory;
                _PrStandard = m._PrStandard;
            }
        }

        /// <summary>
        /// The charge type uses the low two bits of _Flags, and the other bits survive a set.
        /// Example: with _Flags at 0x0C, setting 2 gives (0x0C &amp; ~0x3) | 2 = 0x0E; a value of 5
        /// is masked down to 1.
        /// </summary>
        public PrCategoryChargeType _ChargeType { get { return (PrCategoryChargeType)(_Flags & 0x3); } set { _Flags = (Byte)((_Flags & ~0x3) | ((Byte)value & 0x3)); } }

        public System.Type BaseEntityType() { return typeof(PrStandardCategoryCharge); }

        /// <summary>
        /// Once either side has a row id, the row id and both keys must all match; two rows with id
        /// 0 are equal only when they are the same object.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as PrStandardCategoryCharge;
            if (other != null && (_RowId != 0 || other._RowId != 0))
                return (_RowId == other._RowId) && (_PrStandard == other._PrStandard) && (_PrCategory == other._PrCategory);
            return object.ReferenceEquals(this, other);
        }

        /// <summary>
        /// Rows equal under Equals share a row id and therefore a hash; rows with the same id under
        /// different keys collide but stay unequal.
        /// </summary>
        public override int GetHashCode() { return _RowId; }

        public int Version(int ClientAPIVersion) { return 1; }

        public int ClassId() { return 100; }

        /// <summary>
        /// The order is row id, both keys, value, name, flags; loadFields reads the same order.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeNum(_RowId, w);
            Streaming.writeString(_PrStandard, w);
            Streaming.writeString(_PrCategory, w);
            Streaming.writeMoney(_Value, w);
            Streaming.writeString(_Name, w);
            w.write(_Flags);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1) throw new VersionException(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            _PrStandard = Streaming.ReadKeyStr(r, typeof(PrStandard));
            _PrCategory = Streaming.ReadKeyStr(r, typeof(PrCategory));
            _Value = Streaming.readMoney(r);
            _Name = Streaming.readStringClientOrg(r, _Name, 40);
            _Flags = r.readByte();
        }
        #endregion

        #region Properties-methods
        /// <summary>
        /// Get/Sets the value of CompanyId. 
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        public int RowId { get { return _RowId; } set { _RowId = value; } }
        #endregion
    }
}
