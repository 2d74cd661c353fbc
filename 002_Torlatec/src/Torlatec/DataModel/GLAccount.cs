/*
 * Holds one account record: its number, name, type codes, two packed option words, optional
 * reference strings, balances stored in hundredths, and user-defined field values. saveFields and
 * loadFields stream the record in a versioned layout. That layout is a fixed header, then a
 * presence bitmask, then each optional value in a fixed order that both methods must share.
 * Properties over _Flags and _DimUsed let callers read and set single options without handling the
 * raw shorts. User fields live either as raw bytes in _CustomFields or as a parsed row in
 * userFields, which is built on first use of UserField and preferred by the getters and by
 * saveFields.
 */
using System;
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.ClientTools;
using Torlatec.Common;
using Torlatec.Common.User;

namespace Torlatec.DataModel
{
    public class GLAccount : ITableFieldData, Torlatec.Common.TorlatecBaseEntity, Torlatec.Common.TorlatecStreamableEntity, Torlatec.Common.IdKey, Torlatec.Common.IRowId, Torlatec.Common.IdKeyName
    {
        /// <summary>
        /// Both balances are integers in hundredths and are always streamed, whatever the presence
        /// bits say.
        /// </summary>
        public long _CurBalance, _PrevBalance;
        /// <summary>
        /// Bit 0x01 is read by HasNotes and bit 0x02 by HasDocs; the byte is streamed only when
        /// nonzero, under presence bit 0x800.
        /// </summary>
        byte AttachmentFlags;
        public const Int32 CLASSID = 4;
        /// <summary>
        /// Parsed user-field row; when not null it takes precedence over _CustomFields for reads,
        /// writes and saving.
        /// </summary>
        private TableFieldDataRow userFields;
        private Int32 _CompanyId;
        private Int32 _RowId;
        public String _Account;
        public String _Name;
        public byte _AccountType;
        public byte _SystemAccount;
        /// <summary>
        /// Option word holding four single-bit flags in bits 0–3, two-bit codes in bits 4–5, 6–7
        /// and 8–9, and two more flags in bits 10–11; formats below version 6 stream only its low
        /// byte, so bits 8 and up are lost there.
        /// </summary>
        public Int16 _Flags;
        /// <summary>
        /// Bits 0–4 mark dimensions 1–5 as used, bits 8–12 mark them as mandatory, and bit 15 backs
        /// _MandatoryCategory.
        /// </summary>
        public Int16 _DimUsed;
        public String _DefaultOffsetAccount;
        public String _PrimoAccount;
        public String _PrCategory;
        public String _Vat;
        public String _SumInfo;
        /// <summary>
        /// Streamed only when Streaming.HasValue accepts it; otherwise loadFields sets it to 0.
        /// </summary>
        public int _SaveTotal;
        public Currencies _Currency;
        public String _VatOperation;
        public String _LegalIdent;
        public String _Withholding;
        public String _ExternalNo;
        public String _ExternalName;
        public String _Lookup;
        public String _StandardAccount;
        public String _ConsolidationAccount;
        public DateTime _Reconciled;
        public String _Dim1;
        public String _Dim2;
        public String _Dim3;
        public String _Dim4;
        public String _Dim5;
        /// <summary>
        /// Streamed only together with a nonzero currency and only from format version 7.
        /// </summary>
        public float Exchangerate;
        /// <summary>
        /// Raw user-field bytes as read from the stream; UserField parses them on demand.
        /// </summary>
        byte[] _CustomFields;

        /// <summary>
        /// Adopts the master's company id and clears the row id, so Equals then compares this
        /// instance by reference until a row id is set; a null master leaves both fields unchanged.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            if (MasterEntity != null)
            {
                _CompanyId = MasterEntity.CompanyId;
                _RowId = 0;
            }
        }

        /// <summary>
        /// Converts the stored hundredths to a double, e.g. a stored 12345 gives 123.45.
        /// </summary>
        public double CurBalance { get { return _CurBalance / 100d; } }
        public double PrevBalance { get { return _PrevBalance / 100d; } }
        public string KeyStr { get { return _Account; } set { _Account = value; } }
        /// <summary>
        /// Account type codes 2 and below wrap the name in asterisks, e.g. name "Assets" with type
        /// 1 gives "*** Assets ***"; higher codes return the name as stored.
        /// </summary>
        public string KeyName { get { return _AccountType <= 2 ? "*** " + _Name + " ***" : _Name; } }
        public string PropertyOfKeyStr { get { return "Account"; } }

        public DateTime UpdatedAt { get; set; }
        public object Attachment { get; set; }
        /// <summary>
        /// Each setter clears its own bit and then ORs it back in only when value is true, so the
        /// other bit is kept.
        /// </summary>
        public bool HasNotes { get { return (AttachmentFlags & 0x01) != 0; } set { AttachmentFlags = (byte)((AttachmentFlags & ~0x01) | (value ? 0x01 : 0)); } }
        public bool HasDocs { get { return (AttachmentFlags & 0x02) != 0; } set { AttachmentFlags = (byte)((AttachmentFlags & ~0x02) | (value ? 0x02 : 0)); } }
        /// <summary>
        /// If either side has a nonzero row id, the row ids decide equality; if both are 0, only
        /// the same instance is equal, so two unsaved accounts with the same number differ.
        /// GetHashCode returns the row id, so changing RowId while the object is in a hash set
        /// moves it to another bucket.
        /// </summary>
        public override bool Equals(Object obj)
        {
            var b = obj as GLAccount;
            if (b != null && (b._RowId != 0 || this._RowId != 0)) return this._RowId == b._RowId;
            return object.ReferenceEquals(this, b);
        }
        public override int GetHashCode() { return _RowId; }

        public GLAccountTypes AccountTypeEnum { get { return (GLAccountTypes)_AccountType; } set { _AccountType = (byte)value; } }

        public SystemAccountTypes SystemAccountEnum { get { return (SystemAccountTypes)_SystemAccount; } set { _SystemAccount = (byte)value; } }

        /// <summary>
        /// True for the same two account types that saveFields requires before it streams
        /// _LegalIdent and _Withholding.
        /// </summary>
        public bool _IsDCAccount { get { return _AccountType == (byte)GLAccountTypes.BalanceSheet || _AccountType == (byte)GLAccountTypes.BalancePosting; } }
        public bool _IsVatAccount { get { return _SystemAccount == ((byte)SystemAccountTypes.SalesTaxPayable) || _SystemAccount == ((byte)SystemAccountTypes.SalesTaxReceiveable) || _SystemAccount == ((byte)SystemAccountTypes.SalesTaxOffset); } }

        /// <summary>
        /// True for any type code above Blanks; loadFields also clears _SystemAccount for codes at
        /// or below it.
        /// </summary>
        public bool _PostingAccount { get { return _AccountType > (byte)GLAccountTypes.Blanks; } }
        public bool _IsRounding { get { return 
                    _SystemAccount == ((byte)SystemAccountTypes.Rounding) || 
                    _SystemAccount == ((byte)SystemAccountTypes.Payment) || 
                    _SystemAccount == ((byte)SystemAccountTypes.Payment1) ||
                    _SystemAccount == ((byte)SystemAccountTypes.Money);
            } }
        /// <summary>
        /// Both checks are range tests, so they rely on the numeric order of the GLAccountTypes
        /// members.
        /// </summary>
        public bool _IsCostAccount { get { return (_AccountType >= (byte)GLAccountTypes.CostOfGoodSold && _AccountType <= (byte)GLAccountTypes.Expense) || (_AccountType >= (byte)GLAccountTypes.ProjractCost && _AccountType <= (byte)GLAccountTypes.ProjractCommission); } }
        public bool _IsSalesAccount { get { return _AccountType >= (byte)GLAccountTypes.Revenue && _AccountType <= (byte)GLAccountTypes.Income; } }

        public bool _BlockedInJournal { get { return (_Flags & 0x0001) != 0; } set { _Flags = (Int16)((_Flags & ~0x0001) | (value ? 0x0001 : 0)); } }
        public bool _Blocked { get { return (_Flags & 0x0002) != 0; } set { _Flags = (Int16)((_Flags & ~0x0002) | (value ? 0x0002 : 0)); } }
        public bool _PageBreak { get { return (_Flags & 0x0004) != 0; } set { _Flags = (Int16)((_Flags & ~0x0004) | (value ? 0x0004 : 0)); } }
        public bool _Percentage { get { return (_Flags & 0x0008) != 0; } set { _Flags = (Int16)((_Flags & ~0x0008) | (value ? 0x0008 : 0)); } }
        /// <summary>
        /// Two-bit field in bits 4–5; the setter keeps only the low two bits of the value, e.g. a
        /// value of 2 is stored as 0x20.
        /// </summary>
        public VatOptions _MandatoryTax { get { return (VatOptions)((_Flags & 0x0030) >> 4); } set { _Flags = (Int16)((_Flags & ~0x0030) | (((byte)value & 0x03) << 4)); } }
        /// <summary>
        /// Bits 6–7; loadFields reads this value to choose the key type of _DefaultOffsetAccount.
        /// </summary>
        public GLJournalAccountType _DefaultOffsetAccountType { get { return (GLJournalAccountType)((_Flags & 0x00C0) >> 6); } set { _Flags = (Int16)((_Flags & ~0x00C0) | (((byte)value & 0x03) << 6)); } }
        /// <summary>
        /// Bits 8–9, which only survive formats from version 6, where _Flags is streamed as a full
        /// number.
        /// </summary>
        public DebitCreditPreference _DebetCredit { get { return (DebitCreditPreference)((_Flags & 0x0300) >> 8); } set { _Flags = (Int16)((_Flags & ~0x0300) | (((byte)value & 0x03) << 8)); } }
        public bool _HideInBalance { get { return (_Flags & 0x0400) != 0; } set { _Flags = (Int16)((_Flags & ~0x0400) | (value ? 0x0400 : 0)); } }
        public bool _DATEVAuto { get { return (_Flags & 0x0800) != 0; } set { _Flags = (Int16)((_Flags & ~0x0800) | (value ? 0x0800 : 0)); } }
        /// <summary>
        /// Uses bit 15 of _DimUsed, which lies outside the used and mandatory dimension bits.
        /// </summary>
        public bool _MandatoryCategory { get { return (_DimUsed & 0x8000) != 0; } set { _DimUsed = (Int16)((_DimUsed & ~0x8000) | (value ? 0x8000 : 0)); } }

        /// <summary>
        /// Maps dimension index 1–5 to bit index+offset-1, e.g. index 3 with offset 8 tests bit 10
        /// (0x400); any index outside 1–5 returns false.
        /// </summary>
        bool GetBit(int index, int offset)
        {
            return (index >= 1 && index <= 5) && (_DimUsed & (1 << index + offset - 1)) != 0;
        }
        /// <summary>
        /// Clears the bit and then sets it only when value is true; an index outside 1–5 leaves
        /// _DimUsed unchanged.
        /// </summary>
        void SetBit(int index, int offset, bool value)
        {
            if (index >= 1 && index <= 5)
            {
                Int16 bit = (Int16)(1 << (index + offset - 1));
                _DimUsed = (Int16)((_DimUsed & ~bit) | (value ? bit : 0));
            }
        }

        public String AccountNumber { get { return _Account; } set { _Account = value; } }

        public bool GetDimUsed(int index) { return GetBit(index, 0); }
        public void SetDimUsed(int index, bool value) { SetBit(index, 0, value); }

        public bool GetDimMandatory(int index) { return GetBit(index, 8); }
        public void SetDimMandatory(int index, bool value) { SetBit(index, 8, value); }

        /// <summary>
        /// Maps a client API version to a stream format version: below 60 gives 5, 60–65 gives 6,
        /// 66–76 gives 7, and 77 and above gives 8.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 77)
            {
                if (ClientAPIVersion < 66)
                {
                    if (ClientAPIVersion < 60) return 5;
                    return 6;
                }
                return 7;
            }
            return 8;
        }

        public Int32 ClassId()
        {
            return CLASSID;
        }

        /// <summary>
        /// Writes the header, a presence bitmask, and the optional values; loadFields must read
        /// them back in exactly this order.
        /// </summary>
        public void saveFields(CustomWriter w, Int32 SaveVersion)
        {
            w.writeNum(_RowId);
            w.write(_Account);
            w.write(_Name);
            w.writeByte(_AccountType);
            // From version 6 the whole option word is written; earlier versions truncate it to its
            // low byte.
            if (SaveVersion >= 6)
                w.writeNum(_Flags);
            else
                w.writeByte((byte)_Flags);
            w.writeByte(_SystemAccount);
            w.writeNum(_DimUsed);

            // Each set bit promises that the matching value follows; a clear bit means the reader
            // resets that field to its empty value.
            int bits = 0;
            if (Streaming.HasValue(_SaveTotal)) bits |= 0x01;
            if (_SumInfo != null) bits |= 0x02;
            if (_ExternalNo != null) bits |= 0x04;
            if (_Vat != null) bits |= 0x08;
            if (_DefaultOffsetAccount != null) bits |= 0x10;
            if (_VatOperation != null) bits |= 0x20;
            // Legal identity and withholding are written only for these two types, so other types
            // drop them from the stream even when they are set.
            if (_AccountType == (Int16)GLAccountTypes.BalanceSheet || _AccountType == (Int16)GLAccountTypes.BalancePosting)
            {
                if (_LegalIdent != null) bits |= 0x40;
                if (_Withholding != null) bits |= 0x80;
            }
            if (_PrimoAccount != null) bits |= 0x100;
            if (_PrCategory != null) bits |= 0x200;
            if (_Currency != 0) bits |= 0x400;
            if (AttachmentFlags != 0) bits |= 0x800;
            if (Streaming.HasValue(_Reconciled)) bits |= 0x1000;
            if (_ExternalName != null) bits |= 0x2000;
            if (_Lookup != null) bits |= 0x4000;
            if (_Dim1 != null) bits |= 0x10000;
            if (_Dim2 != null) bits |= 0x20000;
            if (_Dim3 != null) bits |= 0x40000;
            if (_Dim4 != null) bits |= 0x80000;
            if (_Dim5 != null) bits |= 0x100000;
            if (_StandardAccount != null) bits |= 0x200000;
            if (_ConsolidationAccount != null) bits |= 0x400000;
            w.writeNum(bits);

            // Values are written in this order, not in bit order, and loadFields reads them in the
            // same sequence.
            if ((bits & 0x01) != 0) w.writeNum(_SaveTotal);
            if ((bits & 0x02) != 0) w.writeNotNullStr(_SumInfo);
            if ((bits & 0x04) != 0) w.writeNotNullStr(_ExternalNo);
            if ((bits & 0x2000) != 0) w.writeNotNullStr(_ExternalName);
            if ((bits & 0x4000) != 0) w.writeNotNullStr(_Lookup);
            if ((bits & 0x400000) != 0) w.writeNotNullStr(_ConsolidationAccount);
            if ((bits & 0x800) != 0) w.writeByte(AttachmentFlags);
            w.writeNum(_CurBalance);
            w.writeNum(_PrevBalance);
            if ((bits & 0x08) != 0) w.writeNotNullStr(_Vat);
            if ((bits & 0x10) != 0) w.writeNotNullStr(_DefaultOffsetAccount);
            if ((bits & 0x20) != 0) w.writeNotNullStr(_VatOperation);
            if ((bits & 0x40) != 0) w.writeNotNullStr(_LegalIdent);
            if ((bits & 0x80) != 0) w.writeNotNullStr(_Withholding);
            if ((bits & 0x100) != 0) w.writeNotNullStr(_PrimoAccount);
            if ((bits & 0x200) != 0) w.writeNotNullStr(_PrCategory);
            // Currency is written as a single byte; the exchange rate follows it only from version
            // 7.
            if ((bits & 0x400) != 0)
            {
                w.writeByte((byte)_Currency);
                if (SaveVersion >= 7)
                    w.write(Exchangerate);
            }
            if ((bits & 0x1000) != 0) Streaming.writeSmallDate(_Reconciled, w);

            if ((bits & 0x10000) != 0) w.writeNotNullStr(_Dim1);
            if ((bits & 0x20000) != 0) w.writeNotNullStr(_Dim2);
            if ((bits & 0x40000) != 0) w.writeNotNullStr(_Dim3);
            if ((bits & 0x80000) != 0) w.writeNotNullStr(_Dim4);
            if ((bits & 0x100000) != 0) w.writeNotNullStr(_Dim5);
            if ((bits & 0x200000) != 0) w.writeNotNullStr(_StandardAccount);

            // For these types the tax option is reset to NoVat here, after _Flags has already been
            // written, so the stream holds the previous value and the reset shows only in memory
            // and in the next save.
            if (_AccountType == (Int16)GLAccountTypes.BalanceSheet
                || _AccountType == (Int16)GLAccountTypes.BalancePosting
                || _AccountType == (Int16)GLAccountTypes.Bank
                || _AccountType == (Int16)GLAccountTypes.LiquidAsset
                || _AccountType == (Int16)GLAccountTypes.Header
                || _AccountType <= (Int16)GLAccountTypes.Blanks)
            {
                _MandatoryTax = VatOptions.NoVat;
            }
            // Replaces the company id with the writer's, which UserFieldDef below then uses to
            // pick the field definitions.
            _CompanyId = w.CompanyId;
            // Live user field values take precedence over the raw stored bytes. A failed pack
            // writes a single zero byte in their place. Either is written only from version 8.
            if (SaveVersion >= 8 && userFields != null)
            {
                var mgr = userFields.PackFieldsInStreamingManager(UserFieldDef());
                if (mgr != null)
                {
                    w.writeBytes(mgr);
                    mgr.Release();
                }
                else
                    w.writeByte0();
            }
            else if (SaveVersion >= 8) Streaming.writeBytes(_CustomFields, w);
        }

        /// <summary>
        /// Rejects formats outside 5–8 before reading anything. It then reads fields in the order
        /// saveFields wrote them, resetting each absent optional field so a reused instance keeps
        /// no stale values.
        /// </summary>
        public void loadFields(CustomReader r, Int32 SavedWithVersion)
        {
            if (SavedWithVersion < 5 || SavedWithVersion > 8)
                Torlatec.Common.VersionException.Exit(this, SavedWithVersion);

            _CompanyId = r.CompanyId;
            _RowId = (Int32)r.readNum();
            // The cached record with the same company and row id, or this instance when none is
            // cached, supplies the previous values passed to the string readers together with a
            // length limit.
            var d = (GLAccount)Company.GetRecordFromCache(_CompanyId, typeof(GLAccount), _RowId);
            if (d == null) d = this;
            _Account = Streaming.readString(r, d._Account, 20);
            _Name = Streaming.readString(r, d._Name, 50);
            _AccountType = r.readByte();
            // Must mirror the version gate in saveFields: a full number from version 6, one byte
            // before.
            if (SavedWithVersion >= 6)
                _Flags = (Int16)r.readNum();
            else
                _Flags = r.readByte();
            _SystemAccount = r.readByte();
            _DimUsed = (short)r.readNum();

            if ((_AccountType <= (byte)GLAccountTypes.Blanks)) //row-account type has no systemaccount
                _SystemAccount = 0;

            // The presence bitmask decides which optional values follow in the stream.
            int bits = (int)r.readNum();
            if ((bits & 0x01) != 0)
                _SaveTotal = Streaming.readNum32Null(r);
            else _SaveTotal = 0;
            if ((bits & 0x02) != 0)
                _SumInfo = Streaming.readString(r, d._SumInfo, 500);
            else _SumInfo = null;
            if ((bits & 0x04) != 0)
                _ExternalNo = Streaming.readString(r, d._ExternalNo, 20);
            else _ExternalNo = null;
            if ((bits & 0x2000) != 0)
                _ExternalName = Streaming.readString(r, d._ExternalName, 150);
            else _ExternalName = null;
            if ((bits & 0x4000) != 0)
                _Lookup = Streaming.readString(r, d._Lookup, 10);
            else _Lookup = null;
            if ((bits & 0x400000) != 0)
                _ConsolidationAccount = Streaming.readString(r, d._ConsolidationAccount, 20);
            else _ConsolidationAccount = null;
            if ((bits & 0x800) != 0)
                AttachmentFlags = r.readByte();
            else
                AttachmentFlags = 0;
            _CurBalance = r.readNum();
            _PrevBalance = r.readNum();
            if ((bits & 0x08) != 0)
                _Vat = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLVat));
            else _Vat = null;
            // The key type depends on _DefaultOffsetAccountType, which is decoded from _Flags, so
            // _Flags must be read before this point.
            if ((bits & 0x10) != 0)
                _DefaultOffsetAccount = Streaming.ReadKeyStr(r,
                        _DefaultOffsetAccountType == GLJournalAccountType.Finans ? typeof(GLAccount) :
                        _DefaultOffsetAccountType == GLJournalAccountType.Debtor ? typeof(Debtor) : typeof(Creditor));
            else _DefaultOffsetAccount = null;
            if ((bits & 0x20) != 0)
                _VatOperation = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLVatType));
            else _VatOperation = null;
            if ((bits & 0x40) != 0)
                _LegalIdent = Streaming.readString(r, d._LegalIdent, 12);
            else _LegalIdent = null;
            if ((bits & 0x80) != 0)
                _Withholding = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.Withholding));
            else _Withholding = null;
            if ((bits & 0x100) != 0)
                _PrimoAccount = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLAccount));
            else _PrimoAccount = null;
            if ((bits & 0x200) != 0)
                _PrCategory = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.PrCategory));
            else _PrCategory = null;
            // A missing currency bit sets the currency to XXX; the exchange rate is read only when
            // the currency is present and the version is 7 or later.
            if ((bits & 0x400) != 0)
            {
                _Currency = (Currencies)r.readByte();
                if (SavedWithVersion >= 7)
                    Exchangerate = r.readSingle();
            }
            else _Currency = Currencies.XXX;
            // A missing date becomes DateTime.MinValue.
            if ((bits & 0x1000) != 0)
                _Reconciled = Streaming.readSmallDateNull(r);
            else _Reconciled = DateTime.MinValue;
            if ((bits & 0x10000) != 0)
                _Dim1 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType1));
            else _Dim1 = null;
            if ((bits & 0x20000) != 0)
                _Dim2 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType2));
            else _Dim2 = null;
            if ((bits & 0x40000) != 0)
                _Dim3 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType3));
            else _Dim3 = null;
            if ((bits & 0x80000) != 0)
                _Dim4 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType4));
            else _Dim4 = null;
            if ((bits & 0x100000) != 0)
                _Dim5 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType5));
            else _Dim5 = null;
            if ((bits & 0x200000) != 0)
                _StandardAccount = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLStandardCharOfAccount));
            else _StandardAccount = null;

            // User-field bytes exist only from version 8.
            if (SavedWithVersion >= 8)
            {
                bool same;
                _CustomFields = Streaming.readBytes(d._CustomFields, r, out same);
                // The cached parsed user fields are reused only when the bytes are unchanged
                // and the reader is not in internal use; otherwise they are rebuilt from the
                // bytes.
                userFields = same && !r.InternalUse ? d.userFields : null;
            }
        }

        /// <summary>
        /// Prefers the parsed row; if there is none but raw bytes exist, UserField parses and
        /// caches them; with neither, returns null.
        /// </summary>
        public object GetUserFieldIdx(Int32 index)
        {
            return userFields != null ? userFields[index] : _CustomFields != null ? UserField[index] : null;
        }

        /// <summary>
        /// Each typed getter passes the parsed row, or a row freshly parsed from the bytes, or null
        /// when there are no bytes, to the shared TableFieldDataRowBase helper.
        /// </summary>
        public Int64 GetUserFieldInt64(Int32 index) { return TableFieldDataRowBase._getInt64(userFields ?? (_CustomFields == null ? null : UserField), index); }
        public DateTime GetUserFieldDateTime(Int32 index) { return TableFieldDataRowBase._getDateTime(userFields ?? (_CustomFields == null ? null : UserField), index); }
        public DateTime? GetUserFieldDateTimeNull(Int32 index) { return TableFieldDataRowBase._getDateTimeNull(userFields ?? (_CustomFields == null ? null : UserField), index); }
        public double GetUserFieldDouble(Int32 index) { return TableFieldDataRowBase._getDouble(userFields ?? (_CustomFields == null ? null : UserField), index); }
        public float GetUserFieldSingle(Int32 index) { return TableFieldDataRowBase._getSingle(userFields ?? (_CustomFields == null ? null : UserField), index); }
        public bool GetUserFieldBoolean(Int32 index) { return TableFieldDataRowBase._getBoolean(userFields ?? (_CustomFields == null ? null : UserField), index); }
        public String GetUserFieldString(Int32 index) { return TableFieldDataRowBase._getString(userFields ?? (_CustomFields == null ? null : UserField), index); }

        /// <summary>
        /// Name overloads resolve the index through the company's field definitions on every call
        /// and then use the index overloads.
        /// </summary>
        public Int64 GetUserFieldInt64(String Name) { return GetUserFieldInt64(GetUserFieldIndex(Name)); }
        public DateTime GetUserFieldDateTime(String Name) { return GetUserFieldDateTime(GetUserFieldIndex(Name)); }
        public DateTime? GetUserFieldDateTimeNull(String Name) { return GetUserFieldDateTimeNull(GetUserFieldIndex(Name)); }
        public double GetUserFieldDouble(String Name) { return GetUserFieldDouble(GetUserFieldIndex(Name)); }
        public float GetUserFieldSingle(String Name) { return GetUserFieldSingle(GetUserFieldIndex(Name)); }
        public bool GetUserFieldBoolean(String Name) { return GetUserFieldBoolean(GetUserFieldIndex(Name)); }
        public String GetUserFieldString(String Name) { return GetUserFieldString(GetUserFieldIndex(Name)); }

        public void SetUserFieldInt64(String Name, Int64 value) { SetUserFieldInt64(GetUserFieldIndex(Name), value); }
        public void SetUserFieldDateTime(String Name, DateTime value) { SetUserFieldDateTime(GetUserFieldIndex(Name), value); }
        public void SetUserFieldDateTimeNull(String Name, DateTime? value) { SetUserFieldDateTimeNull(GetUserFieldIndex(Name), value); }
        public void SetUserFieldDouble(String Name, double value) { SetUserFieldDouble(GetUserFieldIndex(Name), value); }
        public void SetUserFieldSingle(String Name, float value) { SetUserFieldSingle(GetUserFieldIndex(Name), value); }
        public void SetUserFieldBoolean(String Name, bool value) { SetUserFieldBoolean(GetUserFieldIndex(Name), value); }
        public void SetUserFieldString(String Name, String value) { SetUserFieldString(GetUserFieldIndex(Name), value); }

        /// <summary>
        /// Without a parsed row or raw bytes, a default value is skipped so no row is built, e.g.
        /// SetUserFieldInt64(2, 0) on a new account leaves userFields null; any other value builds
        /// the row through UserField.
        /// </summary>
        public void SetUserFieldInt64(Int32 index, Int64 value)
        {
            if (userFields != null) userFields.setValue(index, value);
            else if (value != 0 || _CustomFields != null) UserField.setValue(index, value);
        }
        /// <summary>
        /// DateTime.MinValue counts as the default here.
        /// </summary>
        public void SetUserFieldDateTime(Int32 index, DateTime value)
        {
            if (userFields != null) userFields.setValue(index, value);
            else if (value != DateTime.MinValue || _CustomFields != null) UserField.setValue(index, value);
        }
        /// <summary>
        /// Null counts as the default here.
        /// </summary>
        public void SetUserFieldDateTimeNull(Int32 index, DateTime? value)
        {
            if (userFields != null) userFields.setValue(index, value);
            else if (value != null || _CustomFields != null) UserField.setValue(index, value);
        }
        public void SetUserFieldDouble(Int32 index, double value)
        {
            if (userFields != null) userFields.setValue(index, value);
            else if (value != 0 || _CustomFields != null) UserField.setValue(index, value);
        }
        public void SetUserFieldSingle(Int32 index, float value)
        {
            if (userFields != null) userFields.setValue(index, value);
            else if (value != 0 || _CustomFields != null) UserField.setValue(index, value);
        }
        /// <summary>
        /// False counts as the default here.
        /// </summary>
        public void SetUserFieldBoolean(Int32 index, bool value)
        {
            if (userFields != null) userFields.setValue(index, value);
            else if (value || _CustomFields != null) UserField.setValue(index, value);
        }
        /// <summary>
        /// Both null and the empty string count as the default here.
        /// </summary>
        public void SetUserFieldString(Int32 index, String value)
        {
            if (userFields != null) userFields.setValue(index, value);
            else if ((!string.IsNullOrEmpty(value) || _CustomFields != null)) UserField.setValue(index, value);
        }

        /// <summary>
        /// Returns the same number as CLASSID.
        /// </summary>
        public int UserFieldTableId() { return 4; }
        /// <summary>
        /// Definitions are looked up by company and CLASSID, so they depend on _CompanyId being set
        /// first.
        /// </summary>
        public TableField[] UserFieldDef()
        {
            return TableFieldDataRow.GetFieldDef(_CompanyId, CLASSID);
        }

        public int GetUserFieldIndex(string Name)
        {
            return TableField.GetUserFieldIndex(_CompanyId, CLASSID, Name);
        }

        /// <summary>
        /// Goes through UserField, so the call parses the raw bytes into a row if none exists yet.
        /// </summary>
        public object GetUserField(string Name)
        {
            return TableField.GetUserField(_CompanyId, CLASSID, UserField, Name);
        }

        public bool SetUserField(String Name, object value)
        {
            return TableField.SetUserField(_CompanyId, CLASSID, UserField, Name, value);
        }

        /// <summary>
        /// Unlike the typed setters, this always builds the row, even for a default value.
        /// </summary>
        public void SetUserFieldIdx(Int32 index, object value)
        {
            UserField[index] = value;
        }
        public IEnumerable<Torlatec.Script.parser.UserDefinedField> UserFields { get { return UserFieldDef(); } }
        /// <summary>
        /// Replaces the parsed row with one built from the given values; _CustomFields stays as it
        /// is, but saveFields writes the row instead of it.
        /// </summary>
        public void SetUserFields(object[] Values)
        {
            userFields = new TableFieldDataRow(Values);
        }
        /// <summary>
        /// Parses _CustomFields on first access and keeps the result; assigning null makes the next
        /// access parse the bytes again.
        /// </summary>
        public TableFieldDataRow UserField
        {
            get { return userFields ?? (userFields = new TableFieldDataRow(_CustomFields, _CompanyId, CLASSID)); }
            set { userFields = value; }
        }

        public Type BaseEntityType()
        {
            return typeof(GLAccount);
        }

        public GLAccount()
        {
        }

        /// <summary>
        /// The setter takes a value only while the id is 0, e.g. setting 5 and then 7 leaves 5;
        /// SetMaster, saveFields and loadFields assign the field directly and can change it.
        /// </summary>
        public Int32 CompanyId
        {
            get { return _CompanyId; }
            set { if (_CompanyId == 0) _CompanyId = value; }
        }
        public Int32 RowId
        {
            get { return _RowId; }
            set { _RowId = value; }
        }
        public string SumInfo { get { return _SumInfo; } }
        /// <summary>
        /// Exposes _SaveTotal as it was stored, 0 when it was absent from the stream.
        /// </summary>
        public int SaveTotalInIndex { get { return _SaveTotal; } }
    }
}
