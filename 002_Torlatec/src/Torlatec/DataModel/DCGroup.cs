/*
 * Holds a debtor or creditor group record: key and name, posting accounts, VAT codes, flag bits
 * and user fields, shared by DebtorGroup and CreditorGroup, which supply the type code through
 * __DCType. That type code picks the class id, the price list and layout group tables read on
 * load, and the cached record type. Version maps a client API level to a save version, and
 * saveFields and loadFields write and read the fields in one fixed order gated by that version, so
 * the two must change together. User fields are kept either as packed bytes in _CustomFields or as
 * an unpacked TableFieldDataRow that UserField builds on first use, and saving repacks that row
 * when it exists. Equality and hashing rest on the row number and the type code.
 */
using System;
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.Common.Utility;
using static Torlatec.Script.parser;

namespace Torlatec.DataModel
{
    public abstract class DCGroup : ITableFieldData, TorlatecStreamableEntity
    {
        /// <summary>
        /// Unpacked user-field row. It stays null until UserField, SetUserFields or a cache reuse
        /// in loadFields fills it, and while it is null the packed _CustomFields bytes are the
        /// source.
        /// </summary>
        TableFieldDataRow userFields;

        const byte _DCType = 0; // necessary not to store
        /// <summary>
        /// Set from the master, the writer or the reader, and through CompanyId only while it is
        /// still 0. It selects the per-company user-field definitions.
        /// </summary>
        private int _CompanyId;
        /// <summary>
        /// Row number kept as a short. RowId casts an int down to it, and it drives Equals and
        /// GetHashCode.
        /// </summary>
        private short _RowNo;
        public string _Group;
        public string _Name;
        /// <summary>
        /// Bit set behind the six boolean properties below; it is saved and loaded as one byte.
        /// </summary>
        private byte _Flags;
        public byte _PriceGroup;
        public double _PaymentFee;
        public string _PriceList;
        public string _AutoNumber;
        public string _LayoutGroup;
        public string _ItemNameGroup;
        public string _InvoiceSerie;
        public string _SummeryAccount;
        public string _RevenueAccount, _RevenueAccount1, _RevenueAccount2, _RevenueAccount3, _RevenueAccount4;
        public string _EndDiscountAccount, _DiscountAccount, _DiscountAccountOffset, _SettlementDiscountAccount, _CurrencyAdjustment;
        public string _Vat, _Vat1, _Vat2, _Vat3, _Vat4;
        public string _VatOpr, _VatOpr1, _VatOpr2, _VatOpr3, _VatOpr4;
        /// <summary>
        /// Packed user-field bytes as read from the stream. They are written back unchanged when no
        /// unpacked row exists.
        /// </summary>
        byte[] _CustomFields;

        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            // A null master leaves the record unchanged. Otherwise the company is copied and the
            // row number is reset to 0, so Equals falls back to reference identity until a row id
            // is assigned.
            if (MasterEntity != null)
            {
                _CompanyId = MasterEntity.CompanyId;
                _RowNo = (short)0;
            }
        }

        /* IdKey */
        internal virtual byte __DCType() { return _DCType; }
        /// <summary>
        /// The setter truncates to short, so values outside -32768..32767 wrap.
        /// </summary>
        public int RowId { get { return _RowNo; } set { _RowNo = (short)value; } }
        /// <summary>
        /// The group code serves as the key string; PropertyOfKeyStr names the property that holds
        /// it.
        /// </summary>
        public string KeyStr { get { return _Group; } set { _Group = value; } }

        public string KeyName { get { return _Name; } }
        public string PropertyOfKeyStr { get { return "Group"; } }

        public DateTime UpdatedAt { get; set; }
        /// <summary>
        /// Notes and documents are always reported absent, and any assignment is ignored.
        /// </summary>
        public bool HasNotes { get { return false; } set { } }
        public bool HasDocs { get { return false; } set { } }
        public object Attachment { get; set; }

        /* row property */
        public bool _RevenueFollowDC
        {
            // Bit 1. Each setter clears its own bit and then ORs in the new value, leaving the
            // other bits intact.
            get { return ((_Flags & 1) != 0); }
            set { _Flags = (byte)((_Flags & ~1) | (value ? 1 : 0)); }
        }

        public bool _Default
        {
            get { return ((_Flags & 2) != 0); }
            // For example, with _Flags = 8, setting this to true gives (8 & ~2) | 2 = 10.
            set { _Flags = (byte)((_Flags & ~2) | (value ? 2 : 0)); }
        }
        public bool _UseFirstIfBlank
        {
            get { return ((_Flags & 4) != 0); }
            set { _Flags = (byte)((_Flags & ~4) | (value ? 4 : 0)); }
        }

        public bool _CompressPosting
        {
            // Inverted bit: a clear bit 8 means true, so a record with _Flags = 0 reads as
            // compressed posting on.
            get { return (_Flags & 8) == 0; }
            // Setting true clears bit 8 and setting false sets it; for example, 0 becomes 8 when
            // set to false.
            set { _Flags = (byte)((_Flags & ~8) | (value ? 0 : 8)); }
        }

        /// <summary>
        /// Bits 16 and 32 follow the same clear-then-set pattern as bits 1, 2 and 4.
        /// </summary>
        public bool _ExemptDuty
        {
            get { return ((_Flags & 16) != 0); }
            set { _Flags = (byte)((_Flags & ~16) | (value ? 16 : 0)); }
        }

        public bool _MandatoryItem
        {
            get { return ((_Flags & 32) != 0); }
            set { _Flags = (byte)((_Flags & ~32) | (value ? 32 : 0)); }
        }

        /* row info */
        public override bool Equals(Object obj)
        {
            // The cast yields null for a null or non-DCGroup argument, which falls through to the
            // reference check and returns false.
            var a = obj as DCGroup;
            if (a != null)
            {
                // When either side has a row number, both the number and the type code must match,
                // so a debtor group and a creditor group that both have row 5 are unequal.
                if (a._RowNo != 0 || _RowNo != 0) // this 2nd check means when rowid not SET we always use original, because those will have rowid 0, and new one have 'non 0'. otherwise put debtor/Creditor in the list, the lookup returning old cache
                    return (_RowNo == a._RowNo) && __DCType() == a.__DCType();
            }
            return object.ReferenceEquals(this, a);
        }

        public override int GetHashCode()
        {
            // For example, creditor row 5 gives 5 * 2048 = 10240 and debtor row 5 gives 5120.
            // Records that Equals matches share a row and a type code, so they also share a hash.
            return _RowNo * (__DCType() * 1024);  // 1024 space to continous rowid
        }

        public int Version(int ClientAPIVersion)
        {
            // Thresholds map the client API level to a save version: below 64 gives 2, 64 to 69
            // gives 3, 70 to 72 gives 4, 73 to 77 gives 5, 78 to 79 gives 6, 80 to 84 gives 7, 85
            // to 86 gives 8, and 87 or above gives 9.
            if (ClientAPIVersion < 87)
            {
                if (ClientAPIVersion < 85)
                {
                    if (ClientAPIVersion < 80)
                    {
                        if (ClientAPIVersion < 78)
                        {
                            if (ClientAPIVersion < 73)
                            {
                                if (ClientAPIVersion < 70)
                                {
                                    if (ClientAPIVersion < 64)
                                    {
                                        return 2;
                                    }
                                    else
                                    {
                                        return 3;
                                    }
                                }
                                else
                                {
                                    return 4;
                                }
                            }
                            // Reached for 73 to 77, after the under-73 branch has already
                            // returned.
                            return 5;
                        }
                        else
                        {
                            return 6;
                        }
                    }
                    else
                    {
                        return 7;
                    }
                }
                else
                    return 8;
            }
            else
            {
                return 9;
            }
        }



        public int ClassId()
        {
            // Type code 2 gives 55 and every other code gives 54. The same id keys the user-field
            // definitions through UserFieldTableId, UserFieldDef and GetUserFieldIndex.
            return __DCType() == 2 ? 55 : 54;
        }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // The field order here must match loadFields exactly, including where each
            // version-gated block sits, because loadFields reads the same fields back in this
            // order with the same version gates.
            StreamingManager.writeShortId(_RowNo, w);
            Streaming.writeString(_Group, w);
            Streaming.writeString(_Name, w);
            w.writeByte(_Flags);
            // The price group enters at version 7, right after the flags byte, so a version 7
            // reader expects it before the summary account.
            if (SaveVersion >= 7)
                Streaming.writeNum(this._PriceGroup, w);
            Streaming.writeString(this._SummeryAccount, w);
            Streaming.writeString(_RevenueAccount, w);
            Streaming.writeString(_RevenueAccount1, w);
            Streaming.writeString(_RevenueAccount2, w);
            Streaming.writeString(_RevenueAccount3, w);
            Streaming.writeString(_RevenueAccount4, w);
            Streaming.writeString(_EndDiscountAccount, w);
            Streaming.writeString(_SettlementDiscountAccount, w);
            Streaming.writeString(_Vat, w);
            Streaming.writeString(_Vat1, w);
            Streaming.writeString(_Vat2, w);
            Streaming.writeString(_Vat3, w);
            Streaming.writeString(_Vat4, w);
            Streaming.writeString(_VatOpr, w);
            Streaming.writeString(_VatOpr1, w);
            Streaming.writeString(_VatOpr2, w);
            Streaming.writeString(_VatOpr3, w);
            Streaming.writeString(_VatOpr4, w);
            // For example, save version 5 writes the auto number, the layout and item name groups
            // and the currency adjustment after the price list. It writes no discount accounts,
            // invoice series, payment fee or custom fields.
            Streaming.writeString(this._PriceList, w);
            if (SaveVersion >= 3)
                Streaming.writeString(_AutoNumber, w);
            if (SaveVersion >= 4)
            {
                Streaming.writeString(_LayoutGroup, w);
                Streaming.writeString(_ItemNameGroup, w);
            }
            if (SaveVersion >= 5)
                Streaming.writeString(_CurrencyAdjustment, w);
            if (SaveVersion >= 8)
            {
                Streaming.writeString(_DiscountAccount, w);
                Streaming.writeString(_DiscountAccountOffset, w);
            }
            if (SaveVersion >= 9)
                Streaming.writeString(_InvoiceSerie, w);
            // The payment fee is gated at version 6 but is written after the version 8 and 9
            // blocks; loadFields reads it from the same position.
            if (SaveVersion >= 6)
                Streaming.writeMoney(_PaymentFee, w);
            // The writer's company replaces this record's company even if one was already set.
            _CompanyId = w.CompanyId; // save it for new record created below

            // Unpacked user fields are re-packed and written from version 7, or a single zero
            // byte if packing yields nothing. Raw custom-field bytes are written only from version
            // 7.
            if (userFields != null && SaveVersion >= 7)
            {
                // Packing uses the definitions for this company and ClassId.
                var userFieldCollection = userFields.PackFieldsInStreamingManager(UserFieldDef());
                if (userFieldCollection != null)
                {
                    w.writeBytes(userFieldCollection);
                    userFieldCollection.Release();
                }
                else
                    w.writeByte0();
            }
            else if (SaveVersion>=7)
                Streaming.writeBytes(_CustomFields, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only versions 2 through 9 are accepted; any other version goes to
            // VersionException.Exit.
            if (SavedWithVersion < 2 | SavedWithVersion > 9)
                VersionException.Exit(this, SavedWithVersion);

            // The company is set before the cache lookup, which depends on it.
            _CompanyId = r.CompanyId;
            this._RowNo = StreamingManager.readShortId(r);
            // Looks up a cached copy of this row by company, row number and the group type
            // matching the type code, and falls back to this object when none is found. The values
            // of that record are passed to the string and byte readers below.
            var rec = (DCGroup)Company.GetRecordFromCache(_CompanyId, __DCType() == 1 ? typeof(DebtorGroup) : typeof(CreditorGroup), _RowNo) ?? this;
            _Group = Streaming.readString(r, rec._Group, 10);
            _Name = Streaming.readString(r, rec._Name, 30);
            _Flags = r.readByte();
            // The price group is read only from version 7 onward; older data leaves the field as
            // it was.
            if (SavedWithVersion >= 7)
                _PriceGroup = Streaming.readByteNull(r);
            // Account, VAT and VAT-type codes are read as key strings tagged with the table they
            // refer to.
            _SummeryAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _RevenueAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _RevenueAccount1 = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _RevenueAccount2 = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _RevenueAccount3 = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _RevenueAccount4 = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _EndDiscountAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _SettlementDiscountAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _Vat = Streaming.ReadKeyStr(r, typeof(GLVat));
            _Vat1 = Streaming.ReadKeyStr(r, typeof(GLVat));
            _Vat2 = Streaming.ReadKeyStr(r, typeof(GLVat));
            _Vat3 = Streaming.ReadKeyStr(r, typeof(GLVat));
            _Vat4 = Streaming.ReadKeyStr(r, typeof(GLVat));
            _VatOpr = Streaming.ReadKeyStr(r, typeof(GLVatType));
            _VatOpr1 = Streaming.ReadKeyStr(r, typeof(GLVatType));
            _VatOpr2 = Streaming.ReadKeyStr(r, typeof(GLVatType));
            _VatOpr3 = Streaming.ReadKeyStr(r, typeof(GLVatType));
            _VatOpr4 = Streaming.ReadKeyStr(r, typeof(GLVatType));
            // The price list and layout group tables are chosen by type code: 2 reads the creditor
            // tables, and any other code reads the debtor tables.
            _PriceList = Streaming.ReadKeyStr(r, __DCType() == 2 ? typeof(CreditorPriceList) : typeof(DebtorPriceList));
            if (SavedWithVersion >= 3)
            {
                _AutoNumber = Streaming.ReadKeyStr(r, typeof(NumberSerie));
            }
            if (SavedWithVersion >= 4)
            {
                _LayoutGroup = Streaming.ReadKeyStr(r, __DCType() == 2 ? typeof(CreditorLayoutGroup) : typeof(DebtorLayoutGroup));
                _ItemNameGroup = Streaming.ReadKeyStr(r, typeof(InvItemNameGroup));
            }
            if (SavedWithVersion >= 5)
            {
                _CurrencyAdjustment = Streaming.ReadKeyStr(r, typeof(GLAccount));
            }
            if (SavedWithVersion >= 8)
            {
                _DiscountAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
                _DiscountAccountOffset = Streaming.ReadKeyStr(r, typeof(GLAccount));
            }
            if (SavedWithVersion >= 9)
            {
                _InvoiceSerie = Streaming.ReadKeyStr(r, typeof(NumberSerie));
            }
            if (SavedWithVersion >= 6)
            {
                // Read from the same position where saveFields writes it, after the invoice
                // series.
                this._PaymentFee = Streaming.readMoney32Null(r);
            }
            if (SavedWithVersion >= 7)
            {
                // When readBytes reports the bytes as the same and the reader is not for internal
                // use, the cached record's unpacked row is reused. Otherwise the row is cleared,
                // so UserField rebuilds it from the new bytes.
                _CustomFields = Streaming.readBytes(rec._CustomFields, r, out bool same);
                if (same && !r.InternalUse)
                    this.userFields = rec.userFields;
                else
                    this.userFields = null;
            }
        }

        /* UserFields */
        public object GetUserFieldIdx(Int32 index)
        {
            // With no unpacked row, the row is built from the packed bytes when they exist; when
            // neither exists, null is returned.
            if (userFields == null)
                return _CustomFields != null ? UserField[index] : null;
            return userFields[index];
        }
        /// <summary>
        /// Each typed getter passes the unpacked row, a row built lazily from the packed bytes, or
        /// null when neither exists.
        /// </summary>
        public Int64 GetUserFieldInt64(Int32 index) { return TableFieldDataRowBase._getInt64(userFields ?? (_CustomFields != null ? UserField : null), index); }
        public DateTime GetUserFieldDateTime(Int32 index) { return TableFieldDataRowBase._getDateTime(userFields ?? (_CustomFields != null ? UserField : null), index); }
        public DateTime? GetUserFieldDateTimeNull(Int32 index) { return TableFieldDataRowBase._getDateTimeNull(userFields ?? (_CustomFields != null ? UserField : null), index); }
        public Double GetUserFieldDouble(Int32 index) { return TableFieldDataRowBase._getDouble(userFields ?? (_CustomFields != null ? UserField : null), index); }
        public Single GetUserFieldSingle(Int32 index) { return TableFieldDataRowBase._getSingle(userFields ?? (_CustomFields != null ? UserField : null), index); }
        public Boolean GetUserFieldBoolean(Int32 index) { return TableFieldDataRowBase._getBoolean(userFields ?? (_CustomFields != null ? UserField : null), index); }
        public String GetUserFieldString(Int32 index) { return TableFieldDataRowBase._getString(userFields ?? (_CustomFields != null ? UserField : null), index); }
        /// <summary>
        /// Name-based overloads resolve the index through GetUserFieldIndex and then call the
        /// index-based overloads.
        /// </summary>
        public Int64 GetUserFieldInt64(String Name) { return GetUserFieldInt64(GetUserFieldIndex(Name)); }
        public DateTime GetUserFieldDateTime(String Name) { return GetUserFieldDateTime(GetUserFieldIndex(Name)); }
        public DateTime? GetUserFieldDateTimeNull(String Name) { return GetUserFieldDateTimeNull(GetUserFieldIndex(Name)); }
        public Double GetUserFieldDouble(String Name) { return GetUserFieldDouble(GetUserFieldIndex(Name)); }
        public Single GetUserFieldSingle(String Name) { return GetUserFieldSingle(GetUserFieldIndex(Name)); }
        public Boolean GetUserFieldBoolean(String Name) { return GetUserFieldBoolean(GetUserFieldIndex(Name)); }
        public String GetUserFieldString(String Name) { return GetUserFieldString(GetUserFieldIndex(Name)); }

        /// <summary>
        /// Name-based setters resolve the index the same way and forward to the index-based
        /// setters.
        /// </summary>
        public void SetUserFieldInt64(String Name, Int64 value) { SetUserFieldInt64(GetUserFieldIndex(Name), value); }
        public void SetUserFieldDateTime(String Name, DateTime value) { SetUserFieldDateTime(GetUserFieldIndex(Name), value); }
        public void SetUserFieldDateTimeNull(String Name, DateTime? value) { SetUserFieldDateTimeNull(GetUserFieldIndex(Name), value); }
        public void SetUserFieldDouble(String Name, Double value) { SetUserFieldDouble(GetUserFieldIndex(Name), value); }
        public void SetUserFieldSingle(String Name, Single value) { SetUserFieldSingle(GetUserFieldIndex(Name), value); }
        public void SetUserFieldBoolean(String Name, Boolean value) { SetUserFieldBoolean(GetUserFieldIndex(Name), value); }
        public void SetUserFieldString(String Name, String value) { SetUserFieldString(GetUserFieldIndex(Name), value); }
        public void SetUserFieldInt64(Int32 index, Int64 value)
        {
            // When there is neither an unpacked row nor packed bytes, a default value (0 here) is
            // dropped instead of creating an empty row. Any other value goes through UserField,
            // which creates the row.
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0 || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldDateTime(Int32 index, DateTime value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != DateTime.MinValue || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldDateTimeNull(Int32 index, DateTime? value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value.HasValue || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldDouble(Int32 index, Double value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0 || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldSingle(Int32 index, Single value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0 || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldBoolean(Int32 index, Boolean value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldString(Int32 index, String value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (!string.IsNullOrEmpty(value) || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public Int32 UserFieldTableId() { return ClassId(); }
        public TableField[] UserFieldDef() { return TableFieldDataRow.GetFieldDef(_CompanyId, ClassId()); }
        public Int32 GetUserFieldIndex(String Name) { return TableField.GetUserFieldIndex(_CompanyId, ClassId(), Name); }
        /// <summary>
        /// Goes through UserField, so reading or setting a field by name creates the unpacked row
        /// if it is missing.
        /// </summary>
        public object GetUserField(String Name) { return TableField.GetUserField(_CompanyId, ClassId(), UserField, Name); }
        public bool SetUserField(String Name, object value) { return TableField.SetUserField(_CompanyId, ClassId(), UserField, Name, value); }
        /// <summary>
        /// Always creates the row through UserField, unlike the typed setters, which can skip
        /// default values.
        /// </summary>
        public void SetUserFieldIdx(Int32 index, object value) { UserField[index] = value; }
        public IEnumerable<UserDefinedField> UserFields { get { return UserFieldDef(); } }
        public void SetUserFields(object[] Values)
        {
            // Replaces any existing row. The packed bytes stay as they were read, but from version
            // 7 onward saveFields writes this new row instead.
            userFields = new TableFieldDataRow(Values);
        }

        public TableFieldDataRow UserField
        {
            // Built on first access from the packed bytes, the company and the class id, and then
            // kept, so later changes go into this row and are repacked on save.
            get { return userFields ?? (userFields = new TableFieldDataRow(_CustomFields, _CompanyId, ClassId())); }
            set { userFields = value; }
        }

        /// <summary>
        /// The setter takes effect only while the company is still 0, so an assigned company cannot
        /// be replaced this way. SetMaster, saveFields and loadFields write the field directly.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
    }
}
