/*
 * Holds the price list record shared by the debtor and creditor subtypes, streamed in formats 1 to
 * 5 chosen from the client API version. Subtypes override __DCType, and that code selects ClassId
 * and the Type that loadFields uses for the cache lookup and for reading the linked price list
 * key. Eight boolean settings share the bits of _Flags, and the notes and docs markers share
 * AttachmentFlags. LoadPrices fetches the price lines through a query API, stores them in
 * ItemPrices, and gives callers that arrive during a pending query the same task.
 */
using Torlatec.ClientTools.DataModel;
using System;
using System.Collections.Generic;
using Torlatec.Common;

namespace Torlatec.DataModel
{
public class InvPriceList: TorlatecBaseEntity, TorlatecStreamableEntity
    {
        #region Variables
        /// <summary>
        /// Bit 0 holds HasNotes and bit 1 holds HasDocs; the byte is streamed only from format 4.
        /// </summary>
        byte AttachmentFlags;
        const byte _DCType = 0;
        int _CompanyId;
        short _RowNo;
        public DateTime _ValidFrom;
        public DateTime _ValidTo;
        public String _Name;
        public String _LinkToPricelist;
        /// <summary>
        /// Bits 0 to 7 back the eight boolean properties below, and the whole byte is streamed as
        /// one value.
        /// </summary>
        byte _Flags;
        public byte _Currency;
        public Double _MarginRatio;
        public Double _SalesCharge;
        public Double _ExchangeRate;
        #endregion
       
        #region Properties
        public int RowId { get { return this._RowNo; } set { this._RowNo = (short)value; } }
        public string KeyStr { get { return this._Name; } set {this._Name = value; } }

        public string KeyName { get { return string.Empty; } }
        public string PropertyOfKeyStr { get { return "Name"; } }
        public DateTime UpdatedAt { get; set; }

        /// <summary>
        /// Setting true ORs in bit 0 and setting false clears only that bit, e.g. 0b10 with
        /// HasNotes set to true becomes 0b11.
        /// </summary>
        public bool HasNotes { get { return (AttachmentFlags & (1 << 0)) != 0; } set { AttachmentFlags = (byte)((AttachmentFlags & ~(1 << 0)) | ((value ? 1 : 0) << 0)); } }
        public bool HasDocs { get { return (AttachmentFlags & (1 << 1)) != 0; } set { AttachmentFlags = (byte)((AttachmentFlags & ~(1 << 1)) | ((value ? 1 : 0) << 1)); } }
        public object Attachment { get; set; }

        public virtual byte __DCType() { return _DCType; }
        public virtual System.Type BaseEntityType() { return typeof(InvPriceList); }
        public bool _Active 
        {
            get  { return (_Flags & (1 << 0)) != 0; }
            set  { _Flags = (byte)((_Flags & ~(1 << 0)) | ((value ? 1 : 0) << 0)); }
        }
        public bool _InclVat 
        {
            get  { return (_Flags & (1 << 1)) != 0; }
            set  { _Flags = (byte)((_Flags & ~(1 << 1)) | ((value ? 1 : 0) << 1)); }
        }
        public bool _RoundMargin 
        {
            get  { return (_Flags & (1 << 2)) != 0; }
            set  { _Flags = (byte)((_Flags & ~(1 << 2)) | ((value ? 1 : 0) << 2)); }
        }
        public bool _FirstMatch 
        {
            get  { return (_Flags & (1 << 3)) != 0; }
            set  { _Flags = (byte)((_Flags & ~(1 << 3)) | ((value ? 1 : 0) << 3)); }
        }
        public bool _PriceUpdate 
        {
            get  { return (_Flags & (1 << 4)) != 0; }
            set  { _Flags = (byte)((_Flags & ~(1 << 4)) | ((value ? 1 : 0) << 4)); }
        }
        public bool _UseDeliveryDate 
        {
            get  { return (_Flags & (1 << 5)) != 0; }
            set  { _Flags = (byte)((_Flags & ~(1 << 5)) | ((value ? 1 : 0) << 5)); }
        }
        public bool _PriceAndDiscount 
        {
            get  { return (_Flags & (1 << 6)) != 0; }
            set  { _Flags = (byte)((_Flags & ~(1 << 6)) | ((value ? 1 : 0) << 6)); }
        }
        public bool _DiscountGroupFirst 
        {
            get  { return (_Flags & (1 << 7)) != 0; }
            set  { _Flags = (byte)((_Flags & ~(1 << 7)) | ((value ? 1 : 0) << 7)); }
        }
        /// <summary>
        /// Compares by row number when either is nonzero, as InvLocation does; because the cast is
        /// to InvPriceList, a debtor and a creditor list with the same row number compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var rec = obj as InvPriceList;
            if (rec != null)
            {
                if (rec._RowNo != 0 || this._RowNo != 0)
                    return this._RowNo == rec._RowNo;
            }
            return ReferenceEquals(this, rec);
        }
        public override int GetHashCode()
        {
            return _RowNo;
        }
        /// <summary>
        /// 88 and up gives 5, 80 to 87 gives 4, 77 to 79 gives 3, 47 to 76 gives 2, lower gives 1;
        /// each step adds margin ratio, sales charge, attachment flags, then exchange rate.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion >= 88)
                return 5;
            if (ClientAPIVersion >= 80)
                return 4;
            if (ClientAPIVersion >= 77)
                return 3;
            if (ClientAPIVersion >= 47)
                return 2;
            return 1;
        }
    public int ClassId()
    {
        // A type code of 2 gives class id 30 and any other code gives 29.
        return __DCType() == 2 ? 30 : 29;
    }
    /// <summary>
    /// The write order must match loadFields, and the link key comes after all the version-gated
    /// fields except the exchange rate.
    /// </summary>
    public void saveFields(CustomWriter w, int SaveVersion)
        {
    StreamingManager.writeShortId(_RowNo, w);
    w.write(_Name);
    w.writeByte(this._Flags);
    Streaming.writeSmallDateTime(_ValidFrom, w);
    Streaming.writeSmallDateTime(_ValidTo, w);
    Streaming.writeNum(_Currency, w);
    if (SaveVersion >= 2)
        Streaming.writeMoney(_MarginRatio, w);
    if (SaveVersion >= 3)
        Streaming.writeMoney(_SalesCharge, w);
    if (SaveVersion >= 4)
        w.writeByte(this.AttachmentFlags);
    w.write(_LinkToPricelist);
    // The exchange rate is written only for a nonzero currency in format 5; loadFields reads it
    // under the same condition.
    if ((_Currency != 0) && (SaveVersion >= 5))
         StreamingManager.writeDouble(_ExchangeRate, w);
           }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Despite its name this holds the subtype's Type, used for the cache lookup and for
            // reading the linked price list key.
            var ClassId = this.__DCType() == 2 ? typeof(CreditorPriceList) : typeof(DebtorPriceList);
    if (SavedWithVersion < 1 || SavedWithVersion > 5)
       VersionException.Exit(this, SavedWithVersion);
    this._CompanyId = r.CompanyId;
    _RowNo = StreamingManager.readShortId(r);
    // A cached record with the same company, type and row supplies the prior name passed to
    // readString; without one, this instance's own value is used.
    var cachedInvPriceList = Company.GetRecordFromCache(_CompanyId, ClassId, (int)_RowNo) as InvPriceList ?? this;
    _Name = Streaming.readString(r, cachedInvPriceList._Name, 40);
    this._Flags = r.readByte();
    _ValidFrom = Streaming.readSmallDateTimeNull(r);
    _ValidTo = Streaming.readSmallDateTimeNull(r);
    _Currency = Streaming.readByteNull(r);
    if (SavedWithVersion >= 2)
        _MarginRatio = Streaming.readMoney16Null(r);
    if (SavedWithVersion >= 3)
       _SalesCharge = Streaming.readMoney32Null(r);
    if (SavedWithVersion >= 4)
        this.AttachmentFlags = r.readByte();
    _LinkToPricelist = Streaming.ReadKeyStr(r, ClassId);
    // When no rate was streamed it is set to 0.0 rather than keeping the old value.
    if ((this._Currency != 0) && (SavedWithVersion >= 5))
        this._ExchangeRate = StreamingManager.readDouble(r);
    else
        this._ExchangeRate = 0.0;
           }

        #endregion
    public InvPriceList() { }

           public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        #region Properties
        /// <summary>
        /// Currency 0 maps to null and null maps back to 0; any other byte is cast straight to
        /// Currencies.
        /// </summary>
        public Currencies? CurrencyEnum { get { return _Currency <= 0 ? (Currencies?)null : (Currencies)_Currency; } set { _Currency = (byte)(value ?? 0); } }

        public IEnumerable<InvPriceListLineClient> ItemPrices { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Non-null only while a query is pending; IsLoading reports exactly this.
        /// </summary>
        System.Threading.Tasks.TaskCompletionSource<IEnumerable<InvPriceListLineClient>> tcs;

        public bool IsLoading() { return tcs != null; }

        /// <summary>
        /// A pending query returns its shared task; lines already in ItemPrices return an
        /// already-completed task without setting tcs; otherwise a query starts.
        /// </summary>
        public System.Threading.Tasks.Task<IEnumerable<InvPriceListLineClient>> LoadPrices(ZenmeTor.System.QueryAPI qapi)
        {
            var task = tcs;
            if (task != null)
                return task.Task;

            task = new System.Threading.Tasks.TaskCompletionSource<IEnumerable<InvPriceListLineClient>>();

            var items = ItemPrices;
            if (items != null)
                task.TrySetResult(items);
            else
            {
                // tcs is set before the query starts, so a call made while the query runs gets the
                // same task.
                tcs = task;
                var tsk = qapi.Query<InvPriceListLineClient>(this);
                tsk.ContinueWith(t =>
                {
                    // A faulted or cancelled query clears tcs and passes its outcome on to the task.
                    if (t.IsFaulted || t.IsCanceled)
                    {
                        // Clearing tcs on failure means the next call starts a new query.
                        tcs = null;
                        if (t.IsFaulted)
                            task.TrySetException(t.Exception.InnerExceptions);
                        else
                            task.TrySetCanceled();
                        return;
                    }
                    var result = t.Result;
                    if (result != null)
                    {
                        // Each line gets a back reference to this price list before the list is
                        // published.
                        for (int i = 0; i < result.Length; i++)
                            result[i].pList = this;
                    }
                    this.ItemPrices = result;
                    // tcs is cleared before the task completes, so code resuming on completion
                    // sees IsLoading as false.
                    tcs = null;
                    task.TrySetResult(result);
                }, System.Threading.Tasks.TaskContinuationOptions.None);
            }
            return task.Task;
        }
        #endregion
    }
}
