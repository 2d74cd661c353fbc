/*
 * Defines a company-owned installation record that can be tied to a debtor or creditor account,
 * plus a cache filter that selects such records by account. The record serializes itself with a
 * presence bitmask: saveFields writes only the fields whose bit is set, and loadFields must read
 * them back in exactly the same order. User-defined fields live in two forms, packed bytes in
 * _CustomFields and an unpacked TableFieldDataRow in userFields, with the row built from the bytes
 * only on demand. AccountCacheFilter accepts cached rows whose account type matches and whose
 * account is either empty or equal to the one requested.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using static Torlatec.Script.parser;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Identity comes from _RowId once it is nonzero, and the owning company comes from the master
    /// entity or from the reader and writer during streaming.
    /// </summary>
    public class WorkInstallation : ITableFieldData, TorlatecChildEntity, IdKey, IRowId, ObjectWithUserDefinedFields, IdKeyName             
    {
        /// <summary>
        /// Bit 1 backs HasNotes and bit 2 backs HasDocs; the byte is streamed only when nonzero,
        /// under presence bit 0x4000.
        /// </summary>
        private byte AttachmentFlags;
        public const int CLASSID = 180;

        /// <summary>
        /// Unpacked user-field row; null until UserField, SetUserFields or loadFields supplies one,
        /// and it takes precedence over _CustomFields when saving.
        /// </summary>
        TableFieldDataRow userFields;
        int _CompanyId, _RowId;
        public string _Code, _Name, _Address1, _Address2, _Address3, _City;
        public CountryCode _Country;
        public string _ZipCode, _Phone;
        public string _Group;
        byte _Flags;
        public string _LegalIdent, _GLN, _DCAccount, _Contact, _DeliveryTerm, _DeliveryId;
        public byte _DCType;
        public string _ContactPerson, _ContactEmail;
        /// <summary>
        /// Packed user-field bytes as last read; saveFields writes them unchanged whenever no
        /// unpacked row exists.
        /// </summary>
        byte[] _CustomFields;

        public bool MasterIsSet()
        {
            return true;
        }

        public Type GetMaster()
        {
            return typeof(Company);
        }

        /// <summary>
        /// A null master is ignored; when the master is a DCAccount, its account, country and type
        /// are copied and _RowId is reset to 0, so Equals falls back to reference equality until a
        /// row id is assigned again.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            if (MasterEntity == null)
                return;

            _CompanyId = MasterEntity.CompanyId;
            var acc = MasterEntity as DCAccount;
            if (acc != null)
            {
                _DCAccount = acc._Account;
                _Country = acc._Country;
                _DCType = acc.__DCType();
                _RowId = 0;
            }
        }

        public Type BaseEntityType()
        {
            return typeof(WorkInstallation);
        }

        public string KeyStr { get { return _Code; } set { _Code = value; } }
        public string KeyName { get { return _Name; } }
        public string PropertyOfKeyStr { get { return "Code"; } }

        public DateTime UpdatedAt { get; set; }
        public object Attachment { get; set; }
        /// <summary>
        /// Each setter clears its bit and then ORs it back in; for example, flags 3 with HasNotes
        /// set to false gives (3 &amp; ~1) | 0 = 2, which leaves HasDocs set.
        /// </summary>
        public bool HasNotes { get { return (AttachmentFlags & 1) != 0; } set { AttachmentFlags = (byte)((AttachmentFlags & ~1) | (value ? 1 : 0)); } }
        public bool HasDocs { get { return (AttachmentFlags & 2) != 0; } set { AttachmentFlags = (byte)((AttachmentFlags & ~2) | (value ? 2 : 0)); } }


        /// <summary>
        /// If either side has a nonzero _RowId, the records are equal exactly when their row ids
        /// match; two unsaved records (both 0) are equal only when they are the same instance, and
        /// a null or foreign object gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var oe = obj as WorkInstallation;
            if (oe != null && ((oe._RowId != 0) || (this._RowId != 0)))
                return (this._RowId == oe._RowId);

            return (this == oe);
        }

        /// <summary>
        /// Matches Equals for saved rows; every unsaved record hashes to 0, so many new records in
        /// one hash set share a bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return _RowId;
        }

        public int ClassId() { return CLASSID; }
        /// <summary>
        /// Bit 0x1 of _Flags; the flags byte is written only when some bit is set.
        /// </summary>
        public bool _Blocked { get { return (_Flags & 0x1) != 0; } set { _Flags = (byte)((_Flags & ~0x1) | (value ? 0x1 : 0)); } }

        /// <summary>
        /// loadFields accepts only this version number and calls VersionException.Exit for any
        /// other.
        /// </summary>
        public int Version(int ClientAPIVersion) { return 1; }

        /// <summary>
        /// The layout is presence mask, row id, code, name, the optional fields, and then the
        /// user-field bytes. The optional fields are not written in bit order (0x8000 and 0x10000
        /// come right after 0x200), and loadFields depends on this exact sequence.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // For example, a record with only _City and _Country set gets 0x10 | 0x80 = 0x90, and
            // only those two values follow the name.
            int NotNullBits = 0;
            if (_Flags != 0) NotNullBits |= 0x1;
            if (_Address1 != null) NotNullBits |= 0x2;
            if (_Address2 != null) NotNullBits |= 0x4;
            if (_Address3 != null) NotNullBits |= 0x8;
            if (_City != null) NotNullBits |= 0x10;
            if (_Phone != null) NotNullBits |= 0x20;
            if (_ZipCode != null) NotNullBits |= 0x40;
            // A country of 0 counts as absent, and loadFields restores an absent country as
            // CountryCode.Unknown.
            if (_Country != 0) NotNullBits |= 0x80;
            // Presence is decided by the account alone, so a _DCType with a null account is not
            // written and comes back as 0.
            if (_DCAccount != null) NotNullBits |= 0x100;
            if (_Group != null) NotNullBits |= 0x200;
            if (_LegalIdent != null) NotNullBits |= 0x400;
            if (_ContactPerson != null) NotNullBits |= 0x800;
            if (_ContactEmail != null) NotNullBits |= 0x1000;
            if (_GLN != null) NotNullBits |= 0x2000;
            if (AttachmentFlags != 0) NotNullBits |= 0x4000;
            if (_Contact != null) NotNullBits |= 0x8000;
            if (_DeliveryTerm != null) NotNullBits |= 0x10000;
            if (_DeliveryId != null) NotNullBits |= 0x20000;
            
            // Everything after this is written with the same mask, so loadFields can decode it
            // without any other length information.
            w.writeNum(NotNullBits);
            w.writeNum(_RowId);
            Streaming.writeString(this._Code, w);
            Streaming.writeString(this._Name, w);
            if ((NotNullBits & 0x1) != 0) 
                w.write(_Flags);
            if ((NotNullBits & 0x2) != 0) 
                w.writeNotNullStr(_Address1);
            if ((NotNullBits & 0x4) != 0) 
                w.writeNotNullStr(_Address2);
            if ((NotNullBits & 0x8) != 0) 
                w.writeNotNullStr(_Address3);
            if ((NotNullBits & 0x10) != 0) 
                w.writeNotNullStr(_City);
            if ((NotNullBits & 0x20) != 0) 
                w.writeNotNullStr(_Phone);
            if ((NotNullBits & 0x40) != 0) 
                w.writeNotNullStr(_ZipCode);
            if ((NotNullBits & 0x80) != 0) 
                w.write((byte) _Country);
            if ((NotNullBits & 0x100) != 0) 
            {
                // The type byte precedes the account because loadFields needs it to choose the key
                // type used to read the account.
                w.write(_DCType);
                w.writeNotNullStr(_DCAccount);
            }
            if ((NotNullBits & 0x200) != 0) 
                w.writeNotNullStr(_Group);
            // These two fields sit out of bit order; moving them would break reading of data
            // written in this order.
            if ((NotNullBits & 0x8000) != 0) 
                w.writeNotNullStr(_Contact);
            if ((NotNullBits & 0x10000) != 0) 
                w.writeNotNullStr(_DeliveryTerm);
            if ((NotNullBits & 0x400) != 0)
                w.writeNotNullStr(_LegalIdent);
            if ((NotNullBits & 0x800) != 0) 
                w.writeNotNullStr(_ContactPerson);
            if ((NotNullBits & 0x1000) != 0) 
                w.writeNotNullStr(_ContactEmail);
            if ((NotNullBits & 0x2000) != 0) 
                w.writeNotNullStr(_GLN);
            if ((NotNullBits & 0x20000) != 0) 
                w.writeNotNullStr(_DeliveryId);
            if ((NotNullBits & 0x4000) != 0)
                w.write(this.AttachmentFlags);
            // Saving has a side effect: the record takes the writer's company id, which
            // UserFieldDef below depends on.
            this._CompanyId = w.CompanyId;
            if (userFields != null)
            {
                // The unpacked row is packed against the company's current field definitions; a
                // null result is written as a single zero byte.
                var FieldList = userFields.PackFieldsInStreamingManager(UserFieldDef());
                if (FieldList != null)
                {
                   w.writeBytes(FieldList);
                   // The packed buffer is released only after its bytes have been copied into the
                   // writer.
                   FieldList.Release();
                }
                else
                    w.writeByte0();
            }
            else
                Streaming.writeBytes(_CustomFields, w);
        }

        /// <summary>
        /// Mirrors saveFields field for field; each absent bit resets its field to a default, so an
        /// instance that is loaded again keeps no stale values.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            var NotNullBits = (int)r.readNum();
            _RowId = (int)r.readNum();
            // A cached record with the same company, type and row id, or this record itself when
            // none is cached; each string read is given that record's previous value together with
            // a maximum length.
            var oldEntity = (WorkInstallation) Company.GetRecordFromCache(_CompanyId, typeof(WorkInstallation), _RowId) ?? this;
            // The limits passed here (20 for the code, 60 for the name) differ per field and
            // appear again in the reads below.
            this._Code = Streaming.readString(r, oldEntity._Code, 20);
            this._Name = Streaming.readString(r, oldEntity._Name, 60);
            if ((NotNullBits & 0x1) != 0) 
                this._Flags = r.readByte();
            else
                this._Flags = 0;
            if ((NotNullBits & 0x2) != 0) 
                this._Address1 = Streaming.readString(r, oldEntity._Address1, 60);
            else
                this._Address1 = null;
            if ((NotNullBits & 0x4) != 0) 
                this._Address2 = Streaming.readString(r, oldEntity._Address2, 60);
            else
                this._Address2 = null;
            if ((NotNullBits & 0x8) != 0) 
                this._Address3 = Streaming.readString(r, oldEntity._Address3, 60);
            else
                this._Address3 = null;
            if ((NotNullBits & 0x10) != 0) 
                this._City = Streaming.readString(r, oldEntity._City, 30);
            else
                this._City = null;
            if ((NotNullBits & 0x20) != 0) 
                this._Phone = Streaming.readString(r, oldEntity._Phone, 20);
            else
                this._Phone = null;
            if ((NotNullBits & 0x40) != 0) 
                this._ZipCode = Streaming.readString(r, oldEntity._ZipCode, 12);
            else
                this._ZipCode = null;
            if ((NotNullBits & 0x80) != 0) 
                this._Country = (CountryCode) r.readByte();
            else
                this._Country = CountryCode.Unknown;
            if ((NotNullBits & 0x100) != 0) 
            {
                this._DCType = r.readByte();
                // A type of 0 or 1 reads the account as a Debtor key, and any higher value reads
                // it as a Creditor key.
                this._DCAccount = Streaming.ReadKeyStr(r, _DCType <= 1 ? typeof(Debtor) : typeof(Creditor));
            }
            else
            {
                this._DCType = 0;
                this._DCAccount = null;
            }
            if ((NotNullBits & 0x200) != 0) 
                this._Group = Streaming.ReadKeyStr(r, typeof(WorkInstallationGroup));
            else
                this._Group = null;
            // The read order follows saveFields exactly, including the out-of-order 0x8000 and
            // 0x10000 fields.
            if ((NotNullBits & 0x8000) != 0) 
                this._Contact = Streaming.readString(r, oldEntity._Contact, 100);
            else
                this._Contact = null;
            if ((NotNullBits & 0x10000) != 0) 
                this._DeliveryTerm = Streaming.ReadKeyStr(r, typeof(DeliveryTerm));
            else
                this._DeliveryTerm = null;
            if ((NotNullBits & 0x400) != 0)
                this._LegalIdent = Streaming.readString(r, oldEntity._LegalIdent, 20);
            else
                this._LegalIdent = null;
            if ((NotNullBits & 0x800) != 0) 
                this._ContactPerson = Streaming.readString(r, oldEntity._ContactPerson, 30);
            else
                this._ContactPerson = null;
            if ((NotNullBits & 0x1000) != 0) 
                this._ContactEmail = Streaming.readString(r, oldEntity._ContactEmail, 60);
            else
                this._ContactEmail = null;
            if ((NotNullBits & 0x2000) != 0) 
                this._GLN = Streaming.readString(r, oldEntity._GLN, 13);
            else
                this._GLN = null;
            if ((NotNullBits & 0x20000) != 0) 
                this._DeliveryId = Streaming.readString(r, oldEntity._DeliveryId, 20);
            else
                this._DeliveryId = null;
            if ((NotNullBits & 0x4000) != 0)
                this.AttachmentFlags = r.readByte();
            else
                this.AttachmentFlags = 0;
            bool same;
            // same reports whether readBytes kept the cached record's custom bytes; only
            // then, and only for non-internal readers, is the cached unpacked row shared. In every
            // other case it is cleared so UserField rebuilds from the new bytes.
            this._CustomFields = Streaming.readBytes(oldEntity._CustomFields, r, out same);
            if (!r.InternalUse && same)
                userFields = oldEntity.userFields;
            else
                userFields = null;
        }

        /// <summary>
        /// Returns null when neither an unpacked row nor packed bytes exist; otherwise UserField
        /// builds the row from the bytes if needed.
        /// </summary>
        public object GetUserFieldIdx(int index)
        {
            if (userFields == null)
                return (_CustomFields == null) ? null : UserField[index];
            return userFields[index];
        }

        public Int64 GetUserFieldInt64(int index)
        {
            // When both userFields and _CustomFields are null, a null row goes to the helper,
            // which then supplies the result for a missing value.
            TableFieldDataRow t = userFields ?? ((_CustomFields == null)? null : UserField); // do not create UserFields here (_CustomFields might be null)
            return TableFieldDataRow._getInt64(t, index);
        }

        public DateTime GetUserFieldDateTime(int index)
        {
            TableFieldDataRow t = userFields ?? ((_CustomFields == null) ? null : UserField); // do not create UserFields here (_CustomFields might be null)
            return TableFieldDataRow._getDateTime(t, index);
        }

        public DateTime? GetUserFieldDateTimeNull(int index)
        {
            TableFieldDataRow t = userFields ?? ((_CustomFields == null) ? null : UserField); // do not create UserFields here (_CustomFields might be null)
            return TableFieldDataRow._getDateTimeNull(t, index);
        }

        public double GetUserFieldDouble(int index)
        {
            TableFieldDataRow t = userFields ?? ((_CustomFields == null) ? null : UserField); // do not create UserFields here (_CustomFields might be null)
            return TableFieldDataRow._getDouble(t, index);
        }

        public float GetUserFieldSingle(int index)
        {
            TableFieldDataRow t = userFields ?? ((_CustomFields == null) ? null : UserField); // do not create UserFields here (_CustomFields might be null)
            return TableFieldDataRow._getSingle(t, index);
        }

        public bool GetUserFieldBoolean(int index)
        {
            TableFieldDataRow t = userFields ?? ((_CustomFields == null) ? null : UserField); // do not create UserFields here (_CustomFields might be null)
            return TableFieldDataRow._getBoolean(t, index);
        }

        public string GetUserFieldString(int index)
        {
            TableFieldDataRow t = userFields ?? ((_CustomFields == null) ? null : UserField); // do not create UserFields here (_CustomFields might be null)
            return TableFieldDataRow._getString(t, index);
        }

        /// <summary>
        /// These name overloads resolve the index through GetUserFieldIndex on every call, then
        /// delegate to the index overloads.
        /// </summary>
        public Int64 GetUserFieldInt64(string Name)
        {
            return GetUserFieldInt64(GetUserFieldIndex(Name));
        }

        public DateTime GetUserFieldDateTime(string Name)
        {
            return GetUserFieldDateTime(GetUserFieldIndex(Name));
        }

        public DateTime? GetUserFieldDateTimeNull(string Name)
        {
            return GetUserFieldDateTimeNull(GetUserFieldIndex(Name));
        }

        public double GetUserFieldDouble(string Name)
        {
            return GetUserFieldDouble(GetUserFieldIndex(Name));
        }

        public float GetUserFieldSingle(string Name)
        {
            return GetUserFieldSingle(GetUserFieldIndex(Name));
        }

        public bool GetUserFieldBoolean(string Name)
        {
            return GetUserFieldBoolean(GetUserFieldIndex(Name));
        }

        public string GetUserFieldString(string Name)
        {
            return GetUserFieldString(GetUserFieldIndex(Name));
        }

        public void SetUserFieldInt64(string Name, Int64 value)
        {
            SetUserFieldInt64(GetUserFieldIndex(Name), value);
        }

        public void SetUserFieldDateTime(string Name, DateTime value)
        {
            SetUserFieldDateTime(GetUserFieldIndex(Name), value);
        }

        public void SetUserFieldDateTimeNull(string Name, DateTime? value)
        {
            SetUserFieldDateTimeNull(GetUserFieldIndex(Name), value);
        }

        public void SetUserFieldDouble(string Name, double value)
        {
            SetUserFieldDouble(GetUserFieldIndex(Name), value);
        }

        public void SetUserFieldSingle(string Name, float value)
        {
            SetUserFieldSingle(GetUserFieldIndex(Name), value);
        }

        public void SetUserFieldBoolean(string Name, bool value)
        {
            SetUserFieldBoolean(GetUserFieldIndex(Name), value);
        }

        public void SetUserFieldString(string Name, string value)
        {
            SetUserFieldString(GetUserFieldIndex(Name), value);
        }

        /// <summary>
        /// With no unpacked row and no packed bytes, a zero value is dropped rather than building
        /// an empty row; for example, SetUserFieldInt64(3, 0) on such a record changes nothing.
        /// </summary>
        public void SetUserFieldInt64(int index, Int64 value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0 || _CustomFields != null) /// avoid creation of CustomFields if value is Null (to avoid unnessesary creation of CustomerFields)
                UserField.setValue(index, value);
        }

        public void SetUserFieldDateTime(int index, DateTime value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != DateTime.MinValue || _CustomFields != null) /// avoid creation of CustomFields if value is Null (to avoid unnessesary creation of CustomerFields)
                UserField.setValue(index, value);
        }

        public void SetUserFieldDateTimeNull(int index, DateTime? value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != null || _CustomFields != null) /// avoid creation of CustomFields if value is Null (to avoid unnessesary creation of CustomerFields)
                UserField.setValue(index, value);
        }

        public void SetUserFieldDouble(int index, double value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0d || _CustomFields != null) /// avoid creation of CustomFields if value is Null (to avoid unnessesary creation of CustomerFields)
                UserField.setValue(index, value);
        }

        public void SetUserFieldSingle(int index, Single value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0f || _CustomFields != null) /// avoid creation of CustomFields if value is Null (to avoid unnessesary creation of CustomerFields)
                UserField.setValue(index, value);
        }

        public void SetUserFieldBoolean(int index, bool value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value || _CustomFields != null) /// avoid creation of CustomFields if value is Null (to avoid unnessesary creation of CustomerFields)
                UserField.setValue(index, value);
        }

        public void SetUserFieldString(int index, string value)
        {
            // Both null and empty strings count as no value here, so neither one creates a row on
            // its own.
            if (userFields != null)
                userFields.setValue(index, value);
            else if (!string.IsNullOrEmpty(value) || _CustomFields != null) /// avoid creation of CustomFields if value is Null (to avoid unnessesary creation of CustomerFields)
                UserField.setValue(index, value);
        }

        public int UserFieldTableId() {  return CLASSID; }
        /// <summary>
        /// Definitions are looked up by _CompanyId and CLASSID, so the company id must be set
        /// before user fields are packed, unpacked or indexed by name.
        /// </summary>
        public TableField[] UserFieldDef() { return TableFieldDataRow.GetFieldDef(_CompanyId, CLASSID); }

        public int GetUserFieldIndex(string Name)
        {
            return TableField.GetUserFieldIndex(_CompanyId, CLASSID, Name);
        }

        /// <summary>
        /// Unlike the typed getters, this goes through UserField and therefore always creates the
        /// unpacked row.
        /// </summary>
        public object GetUserField(string Name)
        {
            return TableField.GetUserField(_CompanyId, CLASSID, UserField, Name);
        }

        public bool SetUserField(string Name, object value)
        {
            return TableField.SetUserField(_CompanyId, CLASSID, UserField, Name, value);
        }

        /// <summary>
        /// Also goes through UserField, so it builds the row even for a null value, unlike the
        /// typed setters.
        /// </summary>
        public void SetUserFieldIdx(int index,object value)
        {
            UserField[index] = value;
        }

        public IEnumerable<UserDefinedField> UserFields { get { return UserFieldDef(); } }

        /// <summary>
        ///  Only used internally, do not modify the length of the array
        /// </summary>
        /// <param name="Values"></param>
        public void SetUserFields(object[] Values)
        {
            // Replaces the unpacked row and leaves _CustomFields untouched; the next saveFields
            // packs from this row.
            userFields = new TableFieldDataRow(Values);
        }

        public TableFieldDataRow UserField
        {
            // Built lazily from _CustomFields on first access and then cached, so later calls
            // share one instance until the setter or loadFields replaces it.
            get { return userFields ?? (userFields = new TableFieldDataRow(_CustomFields, _CompanyId, CLASSID)); }
            set { userFields = value; }
        }

        
        [Key]
        public int CompanyId
        {
            get { return _CompanyId;  }
            // Only the first nonzero assignment takes effect; once a company id is set, later
            // values are ignored.
            set { if (_CompanyId == 0) _CompanyId  = value; }
        }

        /// <summary>
        /// RowId. Primary key, Auto-Inc
        /// </summary>
        public int RowId
        {
            get { return _RowId; }
            set { _RowId = value; }
        }

        public string Address
        {
            // Returns only the first address line; _Address2 and _Address3 are not included.
            get { return _Address1; }
        }
    }


    /// <summary>
    /// Selects cached installation records by account type and account code, with both given at
    /// construction.
    /// </summary>
    public class AccountCacheFilter : SQLCacheFilter
    {
        readonly byte DCType;
        readonly string DCAccount;
       
        public AccountCacheFilter(SQLCache cache, byte DCType, string DCAccount) : base(cache)
        {
            this.DCType = DCType;
            this.DCAccount = DCAccount;
        }

        /// <summary>
        /// The cast throws for any object that is not a WorkInstallation. The types must match, and
        /// a record with no account matches any account of that type; for example, with type 1 and
        /// account "A", a record of type 1 with a null account passes, while one of type 1 with
        /// account "B" fails.
        /// </summary>
        public override bool IsValid(object rec)
        {
            var r = (WorkInstallation)rec;
            if (r._DCType != this.DCType)
                return false;

            return (r._DCAccount == null || r._DCAccount == DCAccount);
        }
    }    
}
