/*
 * Represents one line of a closing sheet. It holds account-side and offset-side posting data
 * (accounts, VAT codes, transaction types, texts and five dimensions each), an amount in cents, a
 * split template with its date range, a voucher number and a date. As a child entity it is
 * attached by SetMaster, either to a GLClosingSheet through that sheet's RowId or to a GLAccount
 * by copying the account key. The stream format has versions 2 to 5, picked from the client API
 * version. saveFields and loadFields gate the same optional fields on the same thresholds, so
 * their order must stay in step. Equality and hashing rest on _RowId.
 */
using System;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    public class GLClosingSheetLine : TorlatecChildEntity, TorlatecStreamableEntity
    {
        public const Int32 CLASS_ID = 81;
        private Int32 _CompanyId;
        private Int32 _ClosingSheetId;
        private Int32 _RowId;

        public string _Account;
        public string _ShowOnAccount;
        public string _OffsetAccount;
        public string _Vat;
        public string _OffsetVat;
        public string _TransType;
        public string _OffsetTransType;
        public Int32 _Voucher;
        public Int64 _AmountCent;
        public byte _Flags;
        public byte _Code;

        public string _Text, _Note, _OffsetText;
        
        public string _Dim1;
        public string _Dim2;
        public string _Dim3;
        public string _Dim4;
        public string _Dim5;

        public string _OffsetDim1;
        public string _OffsetDim2;
        public string _OffsetDim3;
        public string _OffsetDim4;
        public string _OffsetDim5;

        public string _Split;
        public DateTime _SplitFromDate;
        public DateTime _SplitToDate;
        
        public DateTime _Date;

        /// <summary>
        /// A non-null _Text or a non-zero amount is enough; accounts, dimensions and the other
        /// fields are not looked at.
        /// </summary>
        public bool HasValues()
        {
            return _Text != null || _AmountCent != 0;
        }

        public bool MasterIsSet() { return _ClosingSheetId != 0; }
        public Type GetMaster() { return typeof(GLClosingSheet); }
        /// <summary>
        /// The company id is always copied from the master, overwriting any earlier value. A
        /// closing sheet master sets the parent id, and an account master sets both _Account and
        /// _ShowOnAccount to its key. Both branches reset RowId to 0 so the line carries no old row
        /// id. Any other master type only passes on its company id.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var m = MasterEntity as GLClosingSheet;
            if (m != null)
            {
                _ClosingSheetId = m.RowId;
                _RowId = 0;
            }
            else 
            {
                var acc = MasterEntity as GLAccount;
                if (acc != null)
                {
                    _ShowOnAccount = _Account = acc._Account;
                    _RowId = 0;
                }
            }
        }

        /// <summary>
        /// _Flags is a byte: bit 1 is _Correction and bit 2 is _NoAccountPosting. Each setter
        /// clears its bit before OR-ing.
        /// </summary>
        public bool _Correction
        {
            get { return (_Flags & 1) != 0;}
            set { _Flags = (byte)((_Flags & ~1) | (value ? 1 : 0)); }
        }

        public bool _NoAccountPosting
        {
            get { return (_Flags & 2) != 0; }
            set { _Flags = (byte)((_Flags & ~2) | (value ? 2 : 0)); }
        }

        public Type BaseEntityType()
        {
            return typeof(GLClosingSheetLine);
        }
        
        /// <summary>
        /// Same rule as the sheet: a matching non-zero RowId means equal; otherwise the result
        /// comes from this == entity.
        /// </summary>
        public override bool Equals(object obj) {
            GLClosingSheetLine entity = (obj as GLClosingSheetLine);
            if ((((entity != null) 
                        && ((entity._RowId != 0) 
                        || (this._RowId != 0)))
                        && (this._RowId == entity._RowId))) {
                // if ids are 0, we are comparing references of entity
                return true;
            }
            return (this == entity);
        }
        
        public override int GetHashCode() {
            return this._RowId;
        }
        
        /// <summary>
        /// Maps the client API version to a stream version: 64 and up gives 5, 54–63 gives 4, 50–53
        /// gives 3, and anything lower gives 2. For example, client 60 gets version 4, so _Note is
        /// streamed but _Date is not.
        /// </summary>
        public int Version(int ClientAPIVersion) {
            if (ClientAPIVersion >= 64)
                return (5);
            if (ClientAPIVersion >= 54)
                return 4;
            return ClientAPIVersion >= 50 ? 3 : 2;
        }
        
        public int ClassId() {
            return (CLASS_ID);
        }
        
        /// <summary>
        /// Writes row id, parent id, amount, flags and code first. _Note is added only from version
        /// 4, and _Date only from version 5, placed after the split dates. _CompanyId is not
        /// written.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion) {
            w.writeNum(_RowId);
            w.writeNum(_ClosingSheetId);
            w.writeNum(_AmountCent);
            w.write(_Flags);
            w.write(_Code);
            if (SaveVersion >= 4)
                w.write(_Note);
            w.write(_Text);
            w.write(_OffsetText);
            Streaming.writeSmallDate(_SplitFromDate, w);
            Streaming.writeSmallDate(_SplitToDate, w);
            if (SaveVersion >= 5)
                Streaming.writeSmallDate(_Date, w);
            Streaming.writeNum(_Voucher, w);
            Streaming.writeString(_ShowOnAccount, w);
            Streaming.writeString(_Account, w);
            Streaming.writeString(_OffsetAccount, w);
            Streaming.writeString(_Vat, w);
            Streaming.writeString(_OffsetVat, w);
            Streaming.writeString(_TransType, w);
            Streaming.writeString(_OffsetTransType, w);
            Streaming.writeString(_Dim1, w);
            Streaming.writeString(_Dim2, w);
            Streaming.writeString(_Dim3, w);
            Streaming.writeString(_Dim4, w);
            Streaming.writeString(_Dim5, w);
            Streaming.writeString(_OffsetDim1, w);
            Streaming.writeString(_OffsetDim2, w);
            Streaming.writeString(_OffsetDim3, w);
            Streaming.writeString(_OffsetDim4, w);
            Streaming.writeString(_OffsetDim5, w);
            Streaming.writeString(_Split, w);
        }
        
        public void loadFields(CustomReader r, int SavedWithVersion) {
        // Only versions 2 to 5 are accepted; anything else goes to VersionException.Exit.
        if (SavedWithVersion < 2 || SavedWithVersion > 5) VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _RowId = ((Int32)(r.readNum()));
            _ClosingSheetId = ((Int32)(r.readNum()));
            _AmountCent = r.readNum();
            _Flags = r.readByte();
            _Code = r.readByte();
            // For streams older than version 4, _Note is not read and keeps whatever value this
            // object already had.
            if (SavedWithVersion >= 4)
                _Note = Streaming.readStringClientOrg(r, _Note, 300);
            // The current field value and a length limit (300 for the note, 50 for the texts) are
            // passed to readStringClientOrg.
            _Text = Streaming.readStringClientOrg(r, _Text, 50);
            _OffsetText = Streaming.readStringClientOrg(r, _OffsetText, 50);
            _SplitFromDate = Streaming.readSmallDateNull(r);
            _SplitToDate = Streaming.readSmallDateNull(r);
            // For streams older than version 5, _Date is left unchanged.
            if (SavedWithVersion >= 5)
                _Date = Streaming.readSmallDateNull(r);
            _Voucher = Streaming.readNum32Null(r);
            _ShowOnAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _Account = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _OffsetAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _Vat = Streaming.ReadKeyStr(r, typeof(GLVat));
            _OffsetVat = Streaming.ReadKeyStr(r, typeof(GLVat));
            _TransType = Streaming.ReadKeyStr(r, typeof(GLTransType));
            _OffsetTransType = Streaming.ReadKeyStr(r, typeof(GLTransType));
            _Dim1 = Streaming.ReadKeyStr(r, typeof(GLDimType1));
            _Dim2 = Streaming.ReadKeyStr(r, typeof(GLDimType2));
            _Dim3 = Streaming.ReadKeyStr(r, typeof(GLDimType3));
            _Dim4 = Streaming.ReadKeyStr(r, typeof(GLDimType4));
            _Dim5 = Streaming.ReadKeyStr(r, typeof(GLDimType5));
            _OffsetDim1 = Streaming.ReadKeyStr(r, typeof(GLDimType1));
            _OffsetDim2 = Streaming.ReadKeyStr(r, typeof(GLDimType2));
            _OffsetDim3 = Streaming.ReadKeyStr(r, typeof(GLDimType3));
            _OffsetDim4 = Streaming.ReadKeyStr(r, typeof(GLDimType4));
            _OffsetDim5 = Streaming.ReadKeyStr(r, typeof(GLDimType5));
            _Split = Streaming.ReadKeyStr(r, typeof(GLSplitTemplate));
        }
        
        public Int32 CompanyId {
            get {
                return this._CompanyId;
            }
            set {
                if ((this._CompanyId == 0)) {
                    this._CompanyId = value;
                }
            }
        }
        
        public GLClosingSheetLine() { }
        
        /// <summary>
        /// The property has no setter; the parent id changes only through SetMaster or loadFields.
        /// </summary>
        public Int32 ClosingSheetId {
            get {
                return this._ClosingSheetId;
            }
        }
        
        public Int32 RowId {
            get {
                return this._RowId;
            }
            set {
                this._RowId = value;
            }
        }

        /// <summary>
        /// The amount is kept as whole cents in _AmountCent. The getter divides by 100, so 1234
        /// cents reads as 12.34. The setter scales by 100 and leaves the conversion to long to
        /// NumberConvert.ToLong.
        /// </summary>
        public double _Amount
        {
            get { return _AmountCent / 100d; }
            set { _AmountCent = NumberConvert.ToLong(value * 100d); }
        }
    }
}
