/*
 * Holds a daily journal's setup. This covers its key (_Journal) and name, default accounts and
 * VAT, number series, transaction type, five dimensions, six trace accounts, the field to jump to
 * on the next line, and a line count. More than twenty options and three small enumerations are
 * packed into the int _Flags through the properties below. Through IdKey and IdKeyName, the
 * journal code serves as the key and the name as the key name. Streams use version 2 or 3, and
 * version 3 adds _NumberOfLines. On load, the record already cached under the same company and
 * RowId supplies the previous string values passed to readString.
 */
using Torlatec.Common;


namespace Torlatec.DataModel {
    using System;

    public class GLDailyJournal : TorlatecBaseEntity, TorlatecStreamableEntity , IdKey, IRowId, IdKeyName {
        public const Int32 CLASSID = 45;

        public Int32 _NumberOfLines;

        private Int32 _CompanyId;
        private Int32 _RowId;
        public string _Journal;
        public string _Name;
        public string _Account;
        public string _OffsetAccount;
        public string _Vat;
        public string _OffsetVat;
        private Int32 _Flags;

        public string _NumberSerie;
        public string _TransType;

        public string _NextLineField;

        public string _Dim1;
        public string _Dim2;
        public string _Dim3;
        public string _Dim4;
        public string _Dim5;
        public string _TraceAccount;
        public string _TraceAccount2;
        public string _TraceAccount3;
        public string _TraceAccount4;
        public string _TraceAccount5;
        public string _TraceAccount6;      
     
        /// <summary>
        /// The key maps straight onto _Journal, and PropertyOfKeyStr names that property as
        /// "Journal".
        /// </summary>
        public string KeyStr { get { return _Journal; } set { _Journal = value; } }
        public string KeyName { get { return _Name; } }
        public string PropertyOfKeyStr { get { return "Journal"; } }
        public DateTime UpdatedAt { get; set; }

        /// <summary>
        /// Notes and documents always read false, and the setters discard what is assigned.
        /// </summary>
        public bool HasNotes { get { return false; } set { } }
        public bool HasDocs { get { return false; } set { } }
        public object Attachment { get; set; }


        /// <summary>
        /// Bits 0–1 hold the default account type and bits 2–3 the default offset account type. The
        /// offset setter masks the value with 3 and shifts it by 2; for example, type 2 is stored
        /// as 8.
        /// </summary>
        public GLJournalAccountType _DefaultAccountType { get { return (GLJournalAccountType)(byte)(_Flags & 3); } set { _Flags = (_Flags & ~3) | (byte)(value); } }
        public GLJournalAccountType _DefaultOffsetAccountType { get { return (GLJournalAccountType)(byte)((_Flags >> 2) & 3); } set { _Flags = (_Flags & ~(3 << 2)) | (((byte)value & 3) << 2); } }
        public bool _Blocked { get { return (_Flags & (1 << 4)) != 0; } set { _Flags = (_Flags & ~(1 << 4)) | (value ? (1 << 4) : 0); } }
        public bool _DeleteLines { get { return (_Flags & (1 << 5)) != 0; } set { _Flags = (_Flags & ~(1 << 5)) | (value ? (1 << 5) : 0); } }

        /// <summary>
        /// _GenerateVoucher needs bit 6 set and bit 10 (_ManualAllocation) clear. _OneVoucherForAll
        /// needs bits 6 and 7 set and bit 10 clear, yet each setter changes only its own bit. For
        /// example, flags 192 make both true, and adding 1024 makes both false.
        /// </summary>
        public bool _GenerateVoucher { get { return (_Flags & ((1 << 6) | (1 << 10))) == (1 << 6); } set { _Flags = (_Flags & ~(1 << 6)) | (value ? (1 << 6) : 0); } }
        public bool _OneVoucherForAll { get { return (_Flags & ((3 << 6) | (1 << 10))) == (3 << 6); } set { _Flags = (_Flags & ~(1 << 7)) | (value ? (1 << 7) : 0); } }

        /// <summary>
        /// Bits 8–9 hold the date function; the value is masked with 3 before shifting.
        /// </summary>
        public GLJournalDate _DateFunction { get { return (GLJournalDate)((_Flags >> 8) & 3); } set { _Flags = (_Flags & ~(3 << 8)) | (((int)value & 3) << 8); } }

        public bool _ManualAllocation { get { return (_Flags & (1 << 10)) != 0; } set { _Flags = (_Flags & ~(1 << 10)) | (value ? (1 << 10) : 0); } }
        /// <summary>
        /// Several options are stored inverted and read true when their bit is clear: _TwoVatCodes,
        /// _JumpOnUnbalance, _DateMustBeZero, _CheckForInvoice, _SaveDocumentOnPayment and
        /// _AutoSave. With _Flags 0, all of them are on.
        /// </summary>
        public bool _TwoVatCodes { get { return (_Flags & (1 << 11)) == 0; } set { _Flags = (_Flags & ~(1 << 11)) | (value ? 0 : (1 << 11)); } }

        public bool _EmptyAccountOnHold { get { return (_Flags & (1 << 12)) != 0; } set { _Flags = (_Flags & ~(1 << 12)) | (value ? (1 << 12) : 0); } }
        /// <summary>
        /// Bit 13 holds the settle value; the value is masked with 1, so only its lowest bit is
        /// stored.
        /// </summary>
        public SettleValueType _SettleValue { get { return (SettleValueType)((_Flags & (1 << 13)) >> 13); } set { _Flags = (_Flags & ~(1 << 13)) | (((int)value & 1) << 13); } }
        public bool _ShowUnbalance { get { return (_Flags & (1 << 14)) != 0; } set { _Flags = (_Flags & ~(1 << 14)) | (value ? (1 << 14) : 0); } }
        public bool _JumpOnUnbalance { get { return (_Flags & (1 << 15)) == 0; } set { _Flags = (_Flags & ~(1 << 15)) | (value ? 0 : (1 << 15)); } }
        public bool _UseDCVat { get { return (_Flags & (1 << 16)) != 0; } set { _Flags = (_Flags & ~(1 << 16)) | (value ? (1 << 16) : 0); } }
        public bool _VoucherMustBeZero { get { return (_Flags & (1 << 17)) != 0; } set { _Flags = (_Flags & ~(1 << 17)) | (value ? (1 << 17) : 0); } }
        public bool _DateMustBeZero { get { return (_Flags & (1 << 18)) == 0; } set { _Flags = (_Flags & ~(1 << 18)) | (value ? 0 : (1 << 18)); } }
        public bool _CheckForInvoice { get { return (_Flags & (1 << 19)) == 0; } set { _Flags = (_Flags & ~(1 << 19)) | (value ? 0 : (1 << 19)); } }
        public bool _SaveDocumentOnPayment { get { return (_Flags & (1 << 20)) == 0; } set { _Flags = (_Flags & ~(1 << 20)) | (value ? 0 : (1 << 20)); } }
        public bool _AutoSave { get { return (_Flags & (1 << 21)) == 0; } set { _Flags = (_Flags & ~(1 << 21)) | (value ? 0 : (1 << 21)); } }
        public bool _GenOffsetAmount { get { return (_Flags & (1 << 22)) != 0; } set { _Flags = (_Flags & ~(1 << 22)) | (value ? (1 << 22) : 0); } }

        public bool _UseApproved { get { return (_Flags & (1 << 23)) != 0; } set { _Flags = (_Flags & ~(1 << 23)) | (value ? (1 << 23) : 0); } }
        public bool _FixedAccountType { get { return (_Flags & (1 << 24)) != 0; } set { _Flags = (_Flags & ~(1 << 24)) | (value ? (1 << 24) : 0); } }
        public bool _FixedOffsetAccountType { get { return (_Flags & (1 << 25)) != 0; } set { _Flags = (_Flags & ~(1 << 25)) | (value ? (1 << 25) : 0); } }
        public bool _NoVATCalculation { get { return (_Flags & (1 << 26)) != 0; } set { _Flags = (_Flags & ~(1 << 26)) | (value ? (1 << 26) : 0); } }
        public bool _NewVoucherPerLine { get { return (_Flags & (1 << 27)) != 0; } set { _Flags = (_Flags & ~(1 << 27)) | (value ? (1 << 27) : 0); } }
        public bool _UseVATEntered { get { return (_Flags & (1 << 28)) != 0; } set { _Flags = (_Flags & ~(1 << 28)) | (value ? (1 << 28) : 0); } }
        public bool _AskOverwriteAmount { get { return (_Flags & (1 << 29)) != 0; } set { _Flags = (_Flags & ~(1 << 29)) | (value ? (1 << 29) : 0); } }

        public Type BaseEntityType() {
            return typeof(GLDailyJournal);
        }
        
        /// <summary>
        /// A matching non-zero RowId means equal; otherwise the result comes from this == entity.
        /// </summary>
        public override bool Equals(object obj) {
            GLDailyJournal entity = (obj as GLDailyJournal);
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
        /// Clients below API version 76 get stream version 2, which lacks _NumberOfLines; all
        /// others get version 3.
        /// </summary>
        public int Version(int ClientAPIVersion) {
            if (ClientAPIVersion < 76) return 2;
            return 3;
        }
        
        public int ClassId() {
            return (CLASSID);
        }
        
        /// <summary>
        /// Writes the row id, journal code, name, next-line field and flags first, then the account
        /// and related keys. _NumberOfLines is appended only for version 3 and up. _CompanyId is
        /// not written.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion) {
            w.writeNum(_RowId);            
            w.write(_Journal);            
            w.write(_Name);
            w.write(_NextLineField);     
            w.writeNum(_Flags);            
            w.write(_Account);
            w.write(_OffsetAccount);
            Streaming.writeString(_NumberSerie, w);
            Streaming.writeString(_TransType, w);
            Streaming.writeString(_Vat, w);
            Streaming.writeString(_Dim1, w);
            Streaming.writeString(_Dim2, w);
            Streaming.writeString(_Dim3, w);
            Streaming.writeString(_Dim4, w);
            Streaming.writeString(_Dim5, w);
            Streaming.writeString(_TraceAccount, w);
            Streaming.writeString(_TraceAccount2, w);
            Streaming.writeString(_TraceAccount3, w);
            Streaming.writeString(_TraceAccount4, w);
            Streaming.writeString(_TraceAccount5, w);
            Streaming.writeString(_TraceAccount6, w);
            if (SaveVersion >= 3)
                StreamingManager.writeNum(_NumberOfLines, w);

        }
        
        public void loadFields(CustomReader r, int SavedWithVersion) {
            // Only versions 2 and 3 are accepted; anything else goes to VersionException.Exit.
            if (SavedWithVersion < 2 || SavedWithVersion > 3) VersionException.Exit(this, SavedWithVersion);

            this._CompanyId = r.CompanyId;

            this._RowId = ((Int32)(r.readNum()));
            // The lookup needs _CompanyId and _RowId, so both must be set first. When no cached
            // record exists, this object's own values are used.
            var orgEntity = (GLDailyJournal)Company.GetRecordFromCache(this._CompanyId, typeof(GLDailyJournal), _RowId);
            if (orgEntity == null)
                orgEntity = this;

            // The cached values are passed to readString together with length limits of 10, 30 and
            // 20.
            this._Journal = Streaming.readString(r, orgEntity._Journal, 10);
            this._Name = Streaming.readString(r, orgEntity._Name, 30);
            this._NextLineField = Streaming.readString(r, orgEntity._NextLineField, 20);
            this._Flags = ((Int32)(r.readNum()));

            this._Account = Streaming.ReadKeyStr(r, typeof(GLAccount));
            this._OffsetAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
            this._NumberSerie = Streaming.ReadKeyStr(r, typeof(NumberSerie));
            this._TransType = Streaming.ReadKeyStr(r, typeof(GLTransType));
            this._Vat = Streaming.ReadKeyStr(r, typeof(GLVat));
            this._Dim1 = Streaming.ReadKeyStr(r, typeof(GLDimType1));
            this._Dim2 = Streaming.ReadKeyStr(r, typeof(GLDimType2));
            this._Dim3 = Streaming.ReadKeyStr(r, typeof(GLDimType3));
            this._Dim4 = Streaming.ReadKeyStr(r, typeof(GLDimType4));
            this._Dim5 = Streaming.ReadKeyStr(r, typeof(GLDimType5));
            this._TraceAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
            this._TraceAccount2 = Streaming.ReadKeyStr(r, typeof(GLAccount));
            this._TraceAccount3 = Streaming.ReadKeyStr(r, typeof(GLAccount));
            this._TraceAccount4 = Streaming.ReadKeyStr(r, typeof(GLAccount));
            this._TraceAccount5 = Streaming.ReadKeyStr(r, typeof(GLAccount));
            this._TraceAccount6 = Streaming.ReadKeyStr(r, typeof(GLAccount));
            // Version 2 streams leave _NumberOfLines at its current value.
            if (SavedWithVersion >= 3)
                this._NumberOfLines = ((Int32)(r.readNum()));
        }

        /// <summary>
        /// A new journal starts with only bit 5 set, so _DeleteLines is true and every inverted
        /// option also reads true.
        /// </summary>
        public GLDailyJournal() { _DeleteLines = true; }

        /// <summary>
        /// The setter assigns only while the id is 0; loadFields sets the field directly.
        /// </summary>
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
      
        public Int32 RowId {
            get {
                return this._RowId;
            }
            set {
                this._RowId = value;
            }
        }
    }
}
