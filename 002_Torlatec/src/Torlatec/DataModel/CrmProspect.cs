/*
 * Holds one CRM prospect record of a company and converts it to and from a compact binary stream.
 * saveFields writes the row id and name, then a 64-bit presence mask, then only the fields whose
 * bit is set, in a fixed order that loadFields reads back step for step. Flags and country are
 * written every time. On load, string fields are read against the cached record with the same row
 * id. If the custom-field bytes match that cached record's, its parsed user-field row is reused.
 * User-defined fields exist either as raw bytes in _CustomFields or as a TableFieldDataRow that
 * UserField builds lazily, and every getter and setter prefers the parsed row when it exists.
 */
using System;
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.Common.Utility;
using System.Runtime.Serialization;
using static Torlatec.Script.parser;

namespace Torlatec.DataModel
{

    /// <summary>
    /// Two instances are equal by RowId, and the master entity type is Company. Everything a
    /// user-field definition lookup needs is keyed by _CompanyId and CLASSID.
    /// </summary>
    public class CrmProspect : TorlatecBaseEntity, TorlatecStreamableEntity, ITableFieldData, IRowId, IdKeyName, IdKey, ObjectWithUserDefinedFields
    {
        public DateTime _UpdatedAt;
        /// <summary>
        /// Bit 1 backs HasNotes and bit 2 backs HasDocs. The byte is streamed only when it is
        /// non-zero, and loadFields resets it to 0 when it is absent.
        /// </summary>
        internal byte AttachmentFlags;

        /// <summary>
        /// Serves both as ClassId() and as the user-field table id, so it also selects the field
        /// definitions in UserFieldDef and GetUserFieldIndex.
        /// </summary>
        public const int CLASSID = 184;
        /// <summary>
        /// This is the parsed user-field row. When it is non-null it wins over _CustomFields in the
        /// getters, the setters and saveFields.
        /// </summary>
        TableFieldDataRow userFields;
        const Byte _DCType = 0;
        /// <summary>
        /// Set by SetMaster, loadFields, saveFields and the CompanyId setter, which only takes
        /// effect while the value is 0. It must be right before UserField first builds the row,
        /// because field definitions are looked up per company.
        /// </summary>
        int _CompanyId;
        public int _RowId;
        public String _Name;
        public String _Address1;
        public String _Address2;
        public String _Address3;
        public String _City;
        public CountryCode _Country;
        public String _ZipCode;
        public Currencies _Currency;
        public String _Phone;
        public String _Group;
        public VatZones _VatZone;
        public byte _PriceGroup;
        public Double _EndDiscountPct;
        /// <summary>
        /// Bit 1 is _Blocked. The whole byte is streamed unconditionally.
        /// </summary>
        byte _Flags;
        public String _LegalIdent;
        public string _EAN;
        public string _Dim1;
        public string _Dim2;
        public string _Dim3;
        public string _Dim4;
        public string _Dim5;
        public string _InvoiceEmail;
        public string _Www;
        public string _PriceList;
        public string _Employee;
        public string _ItemNameGroup;
        public string _LayoutGroup;
        public string _DebGroup;
        public Language _Language;
        public string _ContactPerson;
        public string _ContactEmail;
        public string _MobilPhone;
        public long _Interests;
        public long _Products;
        /// <summary>
        /// Holds the raw custom-field bytes as last read. saveFields writes them back unchanged
        /// only while userFields has never been built or assigned.
        /// </summary>
        byte[] _CustomFields;

        public bool MasterIsSet() { return true; }
        public Type GetMaster() { return typeof(Company); }
        /// <summary>
        /// Takes the company from the master and clears the row id to 0, so the record is treated
        /// as new: Equals falls back to reference identity and the hash becomes 0.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            this._RowId = 0;
        }
        
        /// <summary>
        /// The key is RowId as text. The setter casts the converted value to int, and
        /// PropertyOfKeyStr names "RowId" as the property behind it.
        /// </summary>
        [IgnoreDataMember]
        public string KeyStr
        {
            get
            {
                return NumberConvert.ToStringNull(_RowId);
            }
            set
            {
                 this._RowId = (int) NumberConvert.ToInt(value);
            }
        }

        [IgnoreDataMember]
        public string KeyName => _Name;

        [IgnoreDataMember]
        public string PropertyOfKeyStr { get { return "RowId"; } }

        public DateTime UpdatedAt { get { return _UpdatedAt; } set { _UpdatedAt = value;} }

        [IgnoreDataMember]
        public object Attachment { get; set; }

        [IgnoreDataMember]
        public bool HasNotes { get { return (AttachmentFlags & 1) != 0; } set { AttachmentFlags = (byte)((AttachmentFlags & ~1) | (value ? 1 : 0)); } }
        [IgnoreDataMember]
        public bool HasDocs { get { return (AttachmentFlags & 2) != 0; } set { AttachmentFlags = (byte)((AttachmentFlags & ~2) | (value ? 2 : 0)); } }

        public Type BaseEntityType() { return typeof(CrmProspect); }
        public override bool Equals(object obj)
        {
            CrmProspect other = obj as CrmProspect;
            // Row ids decide equality whenever either side is non-zero: 5 vs 5 is equal and 5 vs 0
            // is not. Two unsaved records, both with RowId 0, are equal only when they are the
            // same reference.
            return (other != null ? ((other._RowId != 0 || this._RowId != 0) ? this._RowId == other._RowId : object.ReferenceEquals(this, other)) : object.ReferenceEquals(this, other)); 
        }
        public override int GetHashCode()
        {
            // Consistent with Equals: saved records hash by id, and all unsaved ones share hash 0.
            return _RowId;
        }

        public int ClassId() { return CLASSID; }

        [IgnoreDataMember]
        public bool _Blocked { get { return (_Flags & 1) != 0; } set { _Flags =  (byte) ((_Flags & ~1) | (value ? 1 : 0)); } }

        public int Version(int ClientAPIVersion)
        {
            // Returns 1 for every client API version, and loadFields rejects any saved version
            // other than 1, so the two must change together.
            return 1;
        }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_RowId);
             w.write(_Name);
            // Each optional field gets one bit, set when it differs from its default: non-null for
            // strings, non-zero for numbers and enums. For example, a prospect with only City and
            // Phone gives mask = 16 | 32 = 48.
            Int64 mask = 0;
            if (_InvoiceEmail != null) mask |= 1;
            if (_Address1 != null) mask |= 2;
            if (_Address2 != null) mask |= 4;
            if (_Address3 != null) mask |= 8;
            if (_City != null) mask |= 16;
            if (_Phone != null) mask |= 32;
            if (_ZipCode != null) mask |= 64;
            if (_PriceGroup != 0) mask |= 256;
            if (_EndDiscountPct != 0) mask |= 1024;
            if (_Currency != 0) mask |= 128;
            if (_VatZone != 0) mask |= 512;
            // The Int64 cast is required. On an int, C# masks the shift count to 5 bits, so 1 <<
            // 32 would equal 1 and collide with the InvoiceEmail bit.
            if (_Language != 0) mask |= (Int64)1 << 32;
            if (_PriceList != null) mask |= 4096;
            if (_Employee != null) mask |= (Int64)1 << 17;
            if (_ItemNameGroup != null) mask |= (Int64)1 << 18;
            if (_Group != null) mask |= (Int64)1 << 19;
            if (_LegalIdent != null) mask |= (Int64)1 << 20;
            if (_ContactPerson != null) mask |= (Int64)1 << 24;
            if (_ContactEmail != null) mask |= (Int64)1 << 25;
            if (_MobilPhone != null) mask |= (Int64)1 << 26;
            if (_EAN != null) mask |= (Int64)1 << 27;
            if (_LayoutGroup != null) mask |= (Int64)1 << 33;
            if (_Dim1 != null) mask |= (Int64)1 << 36;
            if (_Dim2 != null) mask |= (Int64)1 << 37;
            if (_Dim3 != null) mask |= (Int64)1 << 38;
            if (_Dim4 != null) mask |= (Int64)1 << 39;
            if (_Dim5 != null) mask |= (Int64)1 << 40;
            if (Streaming.HasValue(_Interests)) mask |= (Int64)1 << 42;
            if (Streaming.HasValue(_Products)) mask |= (Int64)1 << 43;
            if (AttachmentFlags != 0) mask |= (Int64)1 << 44;
            if (_DebGroup != null) mask |= (Int64)1 << 45;
            if (_UpdatedAt != DateTime.MinValue) mask |= (Int64)1 << 46;
            if (_Www != null) mask |= (Int64)1 << 47;
            // The mask must precede the optional values so the reader knows which of them follow.
            w.writeNum(mask);
            // The stream layout is set by the order of these writes, not by bit position;
            // InvoiceEmail, for example, has bit 1 but is written late. loadFields must read in
            // exactly this sequence.
            if ((mask & 2) != 0) w.writeNotNullStr(_Address1);
            if ((mask & 4) != 0) w.writeNotNullStr(_Address2);
            if ((mask & 8) != 0) w.writeNotNullStr(_Address3);
            if ((mask & 16) != 0) w.writeNotNullStr(_City);
            if ((mask & 32) != 0) w.writeNotNullStr(_Phone);
            if ((mask & 64) != 0) w.writeNotNullStr(_ZipCode);
            if ((mask & 128) != 0) w.writeByte((byte)_Currency);
            if ((mask & 256) != 0) w.writeByte(_PriceGroup);
            if ((mask & 1024) != 0) Streaming.writeMoneyNotNull(_EndDiscountPct, w);
            // Flags and country have no mask bit and are always present, one byte each.
            w.writeByte(_Flags);
            w.writeByte((byte)_Country);
            if ((mask & 512) != 0) w.writeByte((byte)_VatZone);
            if ((mask & 4096) != 0) w.writeNotNullStr(_PriceList);
            if ((mask & ((Int64)1 << 33)) != 0) w.writeNotNullStr(_LayoutGroup);
            if ((mask & ((Int64)1 << 36)) != 0) w.writeNotNullStr(_Dim1);
            if ((mask & ((Int64)1 << 37)) != 0) w.writeNotNullStr(_Dim2);
            if ((mask & ((Int64)1 << 38)) != 0) w.writeNotNullStr(_Dim3);
            if ((mask & ((Int64)1 << 39)) != 0) w.writeNotNullStr(_Dim4);
            if ((mask & ((Int64)1 << 40)) != 0) w.writeNotNullStr(_Dim5);
            if ((mask & ((Int64)1 << 17)) != 0) w.writeNotNullStr(_Employee);
            if ((mask & ((Int64)1 << 18)) != 0) w.writeNotNullStr(_ItemNameGroup);
            if ((mask & ((Int64)1 << 19)) != 0) w.writeNotNullStr(_Group);
            if ((mask & ((Int64)1 << 45)) != 0) w.writeNotNullStr(_DebGroup);
            if ((mask & ((Int64)1 << 20)) != 0) w.writeNotNullStr(_LegalIdent);
            if ((mask & ((Int64)1 << 27)) != 0) w.writeNotNullStr(_EAN);
            if ((mask & 1) != 0) w.writeNotNullStr(_InvoiceEmail);
            if ((mask & ((Int64)1 << 32)) != 0) w.writeByte((byte)_Language);
            if ((mask & ((Int64)1 << 24)) != 0) w.writeNotNullStr(_ContactPerson);
            if ((mask & ((Int64)1 << 25)) != 0) w.writeNotNullStr(_ContactEmail);
            if ((mask & ((Int64)1 << 26)) != 0) w.writeNotNullStr(_MobilPhone);
            if ((mask & ((Int64)1 << 42)) != 0) w.writeNum(_Interests);
            if ((mask & ((Int64)1 << 43)) != 0) w.writeNum(_Products);
            if ((mask & ((Int64)1 << 44)) != 0) w.writeByte(AttachmentFlags);
            if ((mask & ((Int64)1 << 46)) != 0) StreamingManager.writeSmallDateTime(_UpdatedAt, w);
            if ((mask & ((Int64)1 << 47)) != 0) w.writeNotNullStr(_Www);
            // Records the writer's company on the object after the fields are written.
            _CompanyId = w.CompanyId;
            // A parsed row is packed against the current field definitions and its buffer is
            // released once copied. A null result is written as a single zero byte. Otherwise the
            // untouched raw bytes are written back.
            if (userFields != null)
            {
                var ms = userFields.PackFieldsInStreamingManager(UserFieldDef());
                if (ms != null)
                {
                    w.writeBytes(ms);
                    ms.Release();
                }
                else
                    w.writeByte0();
            }
             else
                Streaming.writeBytes(_CustomFields, w); ;
        }
         public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only format version 1 is understood. Anything else goes to VersionException.Exit
            // before any field is touched.
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            
            _CompanyId = r.CompanyId;
            _RowId = (int) r.readNum();
            // The cached record with the same company, type and row id serves as the reference for
            // string and custom-field reads. When nothing is cached, this object itself is used.
            var lastRead = (CrmProspect) (Company.GetRecordFromCache(_CompanyId, BaseEntityType(), _RowId) ?? this);
             _Name = Streaming.readStringClientOrg(r, lastRead._Name, 60);
            Int64 mask = r.readNum();
            // Every else branch resets the field. Without it, a reused instance would keep a value
            // from an earlier load when the new mask lacks that bit.
            if ((mask & 2) != 0) _Address1 = Streaming.readStringClientOrg(r, lastRead._Address1, 60); else _Address1 = null;
            if ((mask & 4) != 0) _Address2 = Streaming.readStringClientOrg(r, lastRead._Address2, 60); else _Address2 = null;
            if ((mask & 8) != 0) _Address3 = Streaming.readStringClientOrg(r, lastRead._Address3, 60); else _Address3 = null;
            if ((mask & 16) != 0) _City = Streaming.readStringClientOrg(r, lastRead._City, 30); else _City = null;
            if ((mask & 32) != 0) _Phone = Streaming.readStringClientOrg(r, lastRead._Phone, 20); else _Phone = null;
            if ((mask & 64) != 0) _ZipCode = Streaming.readStringClientOrg(r, lastRead._ZipCode, 12); else _ZipCode = null;
            // When their bit is absent, the enum fields fall back to fixed defaults: XXX for
            // currency, Domestic for VAT zone and Default for language.
            if ((mask & 128) != 0) _Currency = (Currencies) r.readByte(); else _Currency = Currencies.XXX;
            // Reset first because the following reads have no else branch.
            _PriceGroup = 0;
            _EndDiscountPct = 0;
            if ((mask & 256) != 0) _PriceGroup = r.readByte();
            if ((mask & 1024) != 0) _EndDiscountPct = Streaming.readMoney16(r);
            _Flags = r.readByte();
            _Country = (CountryCode) r.readByte();
            if ((mask & 512) != 0) _VatZone = (VatZones) r.readByte(); else _VatZone = VatZones.Domestic;
            // Key references are read with the entity type they point to, such as price list,
            // layout group, dimensions one to five, employee and groups, rather than against
            // lastRead.
            if ((mask & 4096) != 0) _PriceList = Streaming.ReadKeyStr(r, typeof(DebtorPriceList)); else _PriceList = null;
            if ((mask & ((Int64)1 << 33)) != 0) _LayoutGroup = Streaming.ReadKeyStr(r, typeof(DebtorLayoutGroup)); else _LayoutGroup = null;
            if ((mask & ((Int64)1 << 36)) != 0) _Dim1 = Streaming.ReadKeyStr(r, typeof(GLDimType1)); else _Dim1 = null;
            if ((mask & ((Int64)1 << 37)) != 0) _Dim2 = Streaming.ReadKeyStr(r, typeof(GLDimType2)); else _Dim2 = null;
            if ((mask & ((Int64)1 << 38)) != 0) _Dim3 = Streaming.ReadKeyStr(r, typeof(GLDimType3)); else _Dim3 = null;
            if ((mask & ((Int64)1 << 39)) != 0) _Dim4 = Streaming.ReadKeyStr(r, typeof(GLDimType4)); else _Dim4 = null;
            if ((mask & ((Int64)1 << 40)) != 0) _Dim5 = Streaming.ReadKeyStr(r, typeof(GLDimType5)); else _Dim5 = null;
            if ((mask & ((Int64)1 << 17)) != 0) _Employee = Streaming.ReadKeyStr(r, typeof(Employee)); else _Employee = null;
            if ((mask & ((Int64)1 << 18)) != 0) _ItemNameGroup = Streaming.ReadKeyStr(r, typeof(InvItemNameGroup)); else _ItemNameGroup = null;
            if ((mask & ((Int64)1 << 19)) != 0) _Group = Streaming.ReadKeyStr(r, typeof(CrmGroup)); else _Group = null;
            if ((mask & ((Int64)1 << 45)) != 0) _DebGroup = Streaming.ReadKeyStr(r, typeof(DebtorGroup)); else _DebGroup = null;
            if ((mask & ((Int64)1 << 20)) != 0) _LegalIdent = Streaming.readStringClientOrg(r, lastRead._LegalIdent, 20); else _LegalIdent = null;
            if ((mask & ((Int64)1 << 27)) != 0) _EAN = Streaming.readStringClientOrg(r, lastRead._EAN, 13); else _EAN = null;
            if ((mask & 1) != 0) _InvoiceEmail = Streaming.readStringClientOrg(r, lastRead._InvoiceEmail, 60); else _InvoiceEmail = null;
            if ((mask & ((Int64)1 << 32)) != 0) _Language = (Language) r.readByte(); else _Language = Language.Default;
            // These three have no else branch below, so they are cleared here before their
            // optional reads.
            _UpdatedAt = DateTime.MinValue;
            _Interests = 0;
            _Products = 0;
            if ((mask & ((Int64)1 << 24)) != 0) _ContactPerson = Streaming.readStringClientOrg(r, lastRead._ContactPerson, 30); else _ContactPerson = null;
            if ((mask & ((Int64)1 << 25)) != 0) _ContactEmail = Streaming.readStringClientOrg(r, lastRead._ContactEmail, 60); else _ContactEmail = null;
            if ((mask & ((Int64)1 << 26)) != 0) _MobilPhone = Streaming.readStringClientOrg(r, lastRead._MobilPhone, 20); else _MobilPhone = null;
            if ((mask & ((Int64)1 << 42)) != 0) _Interests = r.readNum();
            if ((mask & ((Int64)1 << 43)) != 0) _Products = r.readNum();
            if ((mask & ((Int64)1 << 44)) != 0) AttachmentFlags = r.readByte(); else AttachmentFlags = 0;
            if ((mask & ((Int64)1 << 46)) != 0) _UpdatedAt = StreamingManager.readSmallDateTime(r);
            if ((mask & ((Int64)1 << 47)) != 0) _Www = Streaming.readStringClientOrg(r, lastRead._Www, 60); else _Www = null;

            // isSameAsLast reports whether the bytes read equal the cached record's bytes.
            _CustomFields = Streaming.readBytes(lastRead._CustomFields, r, out var isSameAsLast);

             // Reusing the cached parsed row avoids parsing again, except for internal-use
             // readers. Otherwise userFields is cleared so UserField parses _CustomFields lazily
             // on first access.
             if (!r.InternalUse && isSameAsLast)
                userFields = lastRead.userFields;
            else
                userFields = null;
        }
        /// <summary>
        /// Returns null when there is neither a parsed row nor raw bytes. Otherwise it reads
        /// through UserField, which builds the row from the bytes if needed.
        /// </summary>
        public object GetUserFieldIdx(int index)
        {
            var uf = this.userFields;
            if (uf == null)
                return _CustomFields == null ? null : UserField[index];
            return uf[index];
        }
        public long GetUserFieldInt64(int index)
        {
            // The same source expression recurs in each typed getter: the parsed row, else a row
            // built lazily from the bytes, else null when no custom fields exist.
            return TableFieldDataRow._getInt64((this.userFields ?? (_CustomFields == null ? null : UserField)), index);
        }
        public DateTime GetUserFieldDateTime(int index)
        {
            return TableFieldDataRow._getDateTime((this.userFields ?? (_CustomFields == null ? null : UserField)), index);
        }
        public DateTime? GetUserFieldDateTimeNull(int index)
        {
            return TableFieldDataRow._getDateTimeNull((this.userFields ?? (_CustomFields == null ? null : UserField)), index);
        }
        public double GetUserFieldDouble(int index)
        {
            return TableFieldDataRow._getDouble((this.userFields ?? (_CustomFields == null ? null : UserField)), index);
        }
        public float GetUserFieldSingle(int index)
        {
            return TableFieldDataRow._getSingle((this.userFields ?? (_CustomFields == null ? null : UserField)), index);
        }
        public bool GetUserFieldBoolean(int index)
        {
            return TableFieldDataRow._getBoolean((this.userFields ?? (_CustomFields == null ? null : UserField)), index);
        }
        public string GetUserFieldString(int index)
        {
            return TableFieldDataRow._getString((this.userFields ?? (_CustomFields == null ? null : UserField)), index);
        }

        /// <summary>
        /// The name-based overloads resolve the index through the company's field definitions on
        /// every call, then use the index overloads.
        /// </summary>
        public long GetUserFieldInt64(string Name) { return GetUserFieldInt64(GetUserFieldIndex(Name)); }
        public DateTime GetUserFieldDateTime(string Name) { return GetUserFieldDateTime(GetUserFieldIndex(Name)); }
        public DateTime? GetUserFieldDateTimeNull(string Name) { return GetUserFieldDateTimeNull(GetUserFieldIndex(Name)); }
        public double GetUserFieldDouble(string Name) { return GetUserFieldDouble(GetUserFieldIndex(Name)); }
        public float GetUserFieldSingle(string Name) { return GetUserFieldSingle(GetUserFieldIndex(Name)); }
        public bool GetUserFieldBoolean(string Name) { return GetUserFieldBoolean(GetUserFieldIndex(Name)); }
        public string GetUserFieldString(string Name) { return GetUserFieldString(GetUserFieldIndex(Name)); }

        public void SetUserFieldInt64(string Name, long value) { SetUserFieldInt64(GetUserFieldIndex(Name), value); }
        public void SetUserFieldDateTime(string Name, DateTime value) { SetUserFieldDateTime(GetUserFieldIndex(Name), value); }
        public void SetUserFieldDateTimeNull(string Name, DateTime? value) { SetUserFieldDateTimeNull(GetUserFieldIndex(Name), value); }
        public void SetUserFieldDouble(string Name, double value) { SetUserFieldDouble(GetUserFieldIndex(Name), value); }
        public void SetUserFieldSingle(string Name, float value) { SetUserFieldSingle(GetUserFieldIndex(Name), value); }
        public void SetUserFieldBoolean(string Name, bool value) { SetUserFieldBoolean(GetUserFieldIndex(Name), value); }
        public void SetUserFieldString(string Name, string value) { SetUserFieldString(GetUserFieldIndex(Name), value); }

        /// <summary>
        /// Without a parsed row or raw bytes, storing the default value is skipped so no row is
        /// created for nothing. For example, SetUserFieldInt64(2, 0) on a fresh prospect does
        /// nothing, while SetUserFieldInt64(2, 7) builds the row through UserField.
        /// </summary>
        public void SetUserFieldInt64(int index, long value)
        {
            if (this.userFields != null)
                this.userFields.setValue(index, value);
            else
            if (value != 0 || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldDateTime(int index, DateTime value)
        {
            if (this.userFields != null)
                this.userFields.setValue(index, value);
            else
                if (value != DateTime.MinValue || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldDateTimeNull(int index, DateTime? value)
        {
            if (this.userFields != null)
                this.userFields.setValue(index, value);
            else
            if (value.HasValue || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldDouble(int index, double value)
        {
            if (this.userFields != null)
                this.userFields.setValue(index, value);
            else
            if (value != 0 || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldSingle(int index, float value)
        {
            if (this.userFields != null)
                this.userFields.setValue(index, value);
            else
            if (value != 0 || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldBoolean(int index, bool value)
        {
            if (this.userFields != null)
                this.userFields.setValue(index, value);
            else
            if (value || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldString (int index, string value)
        {
            if (this.userFields != null)
                this.userFields.setValue(index, value);
            else
            if (value?.Length > 0 || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public int UserFieldTableId() { return CLASSID; }
        public TableField[] UserFieldDef() { return TableFieldDataRow.GetFieldDef(this._CompanyId, CLASSID); }
        public int GetUserFieldIndex(string Name) { return TableField.GetUserFieldIndex(this._CompanyId, CLASSID, Name); }
        /// <summary>
        /// Unlike the typed setters, these always go through UserField, so they build the row even
        /// for default values.
        /// </summary>
        public object GetUserField(string Name)
        {
            return TableField.GetUserField(this._CompanyId, CLASSID, this.UserField, Name);
        }
        public bool SetUserField(string Name, object value)
        {
            return TableField.SetUserField(this._CompanyId, CLASSID, this.UserField, Name, value);
        }
        public void SetUserFieldIdx(int index, object value)
        {
            this.UserField[index] = value;
        }
        public IEnumerable<UserDefinedField> UserFields
        {
            get { return UserFieldDef(); }
        }
        public void SetUserFields(object[] Values)
        {
            // Replaces the parsed row outright. _CustomFields is left as it was, but saveFields
            // will pack this row instead.
            userFields = new TableFieldDataRow(Values);
        }
        public TableFieldDataRow UserField
        {
            // The row is built once from _CustomFields using the current company and CLASSID, then
            // cached in userFields for all later calls.
            get { return this.userFields ?? (this.userFields = new TableFieldDataRow(_CustomFields, _CompanyId, CLASSID)); }
            set { this.userFields = value; }
        }

        public int CompanyId
        {
            get { return _CompanyId; }
            set 
            {
                // Only the first non-zero assignment sticks; later sets are ignored while a
                // company is recorded.
                if (this._CompanyId == 0)
                    this._CompanyId = value;
            }
        }
        public int RowId 
        { 
            get { return _RowId; }
            set
            {
                // Sets the id directly with no check. Changing it alters Equals and GetHashCode,
                // so a record already placed in a hash-based collection would be filed under its
                // old hash.
                this._RowId = value;
            }
        }
    }
}
