/*
 * Contact is a contact row that hangs under a master record and is identified by _RowId, where
 * zero means it has no id yet. SetMaster copies the master's company, account and account type
 * into it. Eight yes/no options are packed into the single byte _Flags. saveFields and loadFields
 * stream the fields in a fixed order, and Version picks the layout (4 to 7) from the client API
 * version, so both methods must add new fields at the same points. User-defined fields live either
 * as the raw packed bytes _CustomFields or as the unpacked row userFields, which is built on first
 * use and takes precedence when present.
 */
namespace Torlatec.DataModel
{
using System;
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.Common.Utility;
using static Torlatec.Script.parser;

public class Contact : TorlatecChildEntity, ITableFieldData, IdKeyName, ObjectWithUserDefinedFields
{
    /// <summary>
    /// Each constant is a different bit of the one-byte _Flags, read and written by the bool
    /// properties below, so there is room for no more than these eight values (0x01 to 0x80).
    /// </summary>
    public const int InvoiceFlag = 0x01;
    public const int AccountStatementFlag = 0x02;
    public const int InterestNoteFlag = 0x04;
    public const int CollectionLetterFlag = 0x08;
    public const int PacknoteFlag = 0x10;
    public const int ConfirmationFlag = 0x20;
    public const int OfferFlag = 0x40;
    public const int GetEmailIfContactFlag = 0x80;

    /// <summary>
    /// Set by SetMaster, loadFields and saveFields; the CompanyId setter changes it only while it
    /// is still zero. The user-field definitions are looked up by this value.
    /// </summary>
    int _CompanyId;
    /// <summary>
    /// Zero marks a contact without an id; Equals, GetHashCode and KeyStr are all based on this
    /// value.
    /// </summary>
    protected internal int _RowId;
    /// <summary>
    /// 1 is a debtor account, 2 a creditor and 3 a prospect, as set by SetMaster. When loading,
    /// this value decides how _DCAccount is read back.
    /// </summary>
    public byte _DCType;
    public string _DCAccount;
    public string _Name;
    public string _Email;
    public string _Mobil;
    public string _EAN;
    public string _ReferenceId;
    public ContactTitle _Title;
    byte _Flags;
    /// <summary>
    /// Packed user-field bytes as they were loaded. They are only written back unchanged when
    /// userFields has not been built.
    /// </summary>
    byte[] _CustomFields;
    public long _Interests;
    public long _Products;

    public bool MasterIsSet()
    {
        // Returning true lets SetMaster also set the account type when master-detail is used.
        return true; // Can always be set now, this way we allow setting the account type as well when master-detail is used.
    }
    public Type GetMaster() { return typeof(DCAccount); }
    /// <summary>
    /// For a DCAccount or DCOrder it copies the master's account and type; for a CrmProspect the
    /// prospect's RowId becomes the account text with type 3. Every branch resets _RowId to 0, so
    /// the contact counts as a new row. For any other master only the company changes, and the old
    /// account and type are kept.
    /// </summary>
    public void SetMaster(TorlatecBaseEntity MasterEntity)
    {
        _CompanyId = MasterEntity.CompanyId;
        var dcAccount = MasterEntity as DCAccount;
        if (dcAccount != null)
        {
            _DCAccount = dcAccount._Account;
            _DCType = dcAccount.__DCType();
            _RowId = 0;
        }
        else
        {
            var dcOrder = MasterEntity as DCOrder;
            if (dcOrder != null)
            {
                _DCAccount = dcOrder._DCAccount;
                _DCType = dcOrder.__DCType();
                _RowId = 0;
            }
            else
            {
                var prospect = MasterEntity as CrmProspect;
                if (prospect != null)
                {
                    _DCAccount = Torlatec.Common.Utility.NumberConvert.ToString(prospect.RowId);
                    _DCType = (byte)3;
                    _RowId = 0;
                }
                else _RowId = 0;
            }
        }
    }
        /// <summary>
        /// The setter clears the bit and then ORs it back in if value is true (&amp; binds tighter
        /// than |); e.g. _Flags 0x05 with _Invoice set to false becomes 0x04.
        /// </summary>
        public bool _Invoice { get { return (_Flags & InvoiceFlag) != 0; } set { _Flags = (byte)(_Flags & ~InvoiceFlag | (value ? InvoiceFlag : 0)); } }
        public bool _AccountStatement { get { return (_Flags & AccountStatementFlag) != 0; } set { _Flags = (byte)(_Flags & ~AccountStatementFlag | (value ? AccountStatementFlag : 0)); } }
        public bool _InterestNote { get { return (_Flags & InterestNoteFlag) != 0; } set { _Flags = (byte)(_Flags & ~InterestNoteFlag | (value ? InterestNoteFlag : 0)); } }
        public bool _CollectionLetter { get { return (_Flags & CollectionLetterFlag) != 0; } set { _Flags = (byte)(_Flags & ~CollectionLetterFlag | (value ? CollectionLetterFlag : 0)); } }

        public bool _Packnote { get { return (_Flags & PacknoteFlag) != 0; } set { _Flags = (byte)(_Flags & ~PacknoteFlag | (value ? PacknoteFlag : 0)); } }
        public bool _Confirmation { get { return (_Flags & ConfirmationFlag) != 0; } set { _Flags = (byte)(_Flags & ~ConfirmationFlag | (value ? ConfirmationFlag : 0)); } }
        public bool _Offer { get { return (_Flags & OfferFlag) != 0; } set { _Flags = (byte)(_Flags & ~OfferFlag | (value ? OfferFlag : 0)); } }
        /// <summary>
        /// Inverted bit: a clear 0x80 means true, so a fresh contact with _Flags 0 reports true.
        /// Setting it to false sets 0x80.
        /// </summary>
        public bool _GetEmailIfContact { get { return (_Flags & GetEmailIfContactFlag) == 0; } set { _Flags = (byte)(_Flags & ~GetEmailIfContactFlag | (value ? 0 : GetEmailIfContactFlag)); } }


        /// <summary>
        /// The text form of _RowId; the setter parses the text with NumberConvert.ToInt and casts
        /// the result to int.
        /// </summary>
        public string KeyStr { get { return NumberConvert.ToStringNull(_RowId); } set { _RowId = (int)NumberConvert.ToInt(value); } }
        public string KeyName { get { return _Name; } }
        public string PropertyOfKeyStr { get { return "Name"; } }

        public DateTime UpdatedAt { get; set; }

        /// <summary>
        /// Bit 0x01 backs HasNotes and 0x02 backs HasDocs. This byte is streamed only in layout 6
        /// and later.
        /// </summary>
        private byte AttachmentFlags;
        public bool HasNotes { get { return ((AttachmentFlags & 0x01) != 0); } set { AttachmentFlags = (byte)(AttachmentFlags & ~0x01 | (value ? 0x01 : 0x00)); } }
        public bool HasDocs { get { return ((AttachmentFlags & 0x02) != 0); } set { AttachmentFlags = (byte)(AttachmentFlags & ~0x02 | (value ? 0x02 : 0x00)); } }
        public object Attachment { get; set; }

    /// <summary>
    /// If either contact has a non-zero row id, the ids decide: two instances both with id 5 are
    /// equal. Two contacts with id 0 are equal only when they are the same instance. A non-Contact
    /// argument gives a null c and so returns false.
    /// </summary>
    public override bool Equals(object obj)
    {
        var c = obj as Contact;
        if (c != null)
        {
            if ((c._RowId!=0) || (_RowId != 0))
                return (_RowId == c._RowId);
        }
        return (object)this == c;
    }
    public override int GetHashCode()
    {
        // Every contact without an id hashes to 0. This agrees with Equals, because equal contacts
        // either share an id or are the same instance.
        return _RowId;
    }
    public Type BaseEntityType() { return typeof(Contact); }
    /// <summary>
    /// E.g. client API 60 is not at least 77 but is at least 54, so it gets layout 6; 52 gets 5,
    /// and anything below 50 gets 4. loadFields accepts exactly this range, 4 to 7.
    /// </summary>
    public int Version(int ClientAPIVersion)
    {
        if (ClientAPIVersion >= 77) return 7;
        if (ClientAPIVersion >= 54) return 6;
        if (ClientAPIVersion >= 50) return 5;
        return 4;
    }
    public const int CLASS_ID = 60;
    public int ClassId()
    {
        return CLASS_ID;
    }
    public void saveFields(CustomWriter w, int SaveVersion)
    {
        w.writeNum(_RowId);
        Streaming.writeString(_Name, w);
        Streaming.writeString(_Email, w);
        Streaming.writeString(_Mobil, w);
        w.write((byte)_Title);
        w.write(_Flags);
        Streaming.writeNum(_Interests, w);
        Streaming.writeNum(_Products, w);
        // Fields added in later layouts are written only from their layout on, in the same
        // positions loadFields reads them.
        if (SaveVersion >= 5)
            Streaming.writeString(_EAN, w);
        if (SaveVersion >= 6)
            w.write(AttachmentFlags);
        if (SaveVersion >= 7)
            Streaming.writeString(_ReferenceId, w);

        Streaming.writeNum(_DCType, w);
        // The account string follows only when the type number has a value. loadFields checks the
        // same condition before reading it.
        if (Streaming.HasValue(_DCType))
            Streaming.writeString(_DCAccount, w);

        // Takes the writer's company so that UserFieldDef below looks up this company's field
        // definitions.
        _CompanyId = w.CompanyId;
        // An unpacked row is packed again using the current field definitions. If packing gives
        // null, a single zero byte is written; otherwise the packed bytes are written and then
        // released. Without a row, the raw bytes go out as they were loaded.
        if (this.userFields != null)
        {
            var sm = userFields.PackFieldsInStreamingManager(this.UserFieldDef());
            if (sm == null)
                w.writeByte0();
            else
            {
                w.writeBytes(sm);
                sm.Release();
            }
        }
        else
            Streaming.writeBytes(_CustomFields, w);
    }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
        // Any layout outside 4 to 7 is passed to VersionException.Exit.
        if (SavedWithVersion < 4 || SavedWithVersion > 7)
                VersionException.Exit(this, SavedWithVersion);
        _CompanyId = r.CompanyId;
        _RowId = (int)r.readNum();

        // The cached record with this company and row id, or this object if there is none,
        // supplies the previous values handed to the string and byte readers below.
        var or = Company.GetRecordFromCache(_CompanyId, typeof(Contact), _RowId) as Contact ?? this;

        _Name = Streaming.readString(r, or._Name, CLASS_ID);
        _Email = Streaming.readString(r, or._Email, CLASS_ID);
        _Mobil = Streaming.readString(r, or._Mobil, 20);
        _Title = (ContactTitle)r.readByte();
        _Flags = r.readByte();
        _Interests = Streaming.readNum64Null(r);
        _Products = Streaming.readNum64Null(r);
        if (SavedWithVersion >= 5)
            _EAN = Streaming.readString(r, or._EAN, 13);
        if (SavedWithVersion >= 6)
            AttachmentFlags = r.readByte();
        if (SavedWithVersion >= 7)
            _ReferenceId = Streaming.readString(r, or._ReferenceId, 20);

        // Type 1 is read as a Debtor key and type 2 as a Creditor key; any other value, such as 3
        // for a prospect, is read as a plain string.
        _DCType = Streaming.readByteNull(r);
        if (Streaming.HasValue(_DCType))
        {
            if (_DCType == 1)
                _DCAccount = Streaming.ReadKeyStr(r, typeof(Debtor));
            else if (_DCType == 2)
                _DCAccount = Streaming.ReadKeyStr(r, typeof(Creditor));
            else
                _DCAccount = Streaming.readString(r, or._DCAccount, 20);
        }

        bool sameRef;
        // If the bytes read are the same reference as the cached record's bytes and the reader is
        // not internal, the cached unpacked row is shared. Otherwise userFields is dropped so
        // UserField rebuilds it from the new bytes.
        _CustomFields = Streaming.readBytes(or._CustomFields, r, out sameRef);
        if (!r.InternalUse & sameRef)
            userFields = or.userFields;
        else
             userFields = null;
         }

        /// <summary>
        /// Built only on demand by UserField or replaced by SetUserFields; when present, every
        /// getter and setter works on it instead of _CustomFields.
        /// </summary>
        TableFieldDataRow userFields;
        public object GetUserFieldIdx(int index)
        {
            // With no row and no raw bytes this returns null without building anything. Otherwise
            // it reads from the existing row, or from one that UserField builds from the bytes.
            return userFields == null ? (_CustomFields == null ? null : UserField[index]) : userFields[index];
        }
        public long GetUserFieldInt64(int index)
        {
            // The typed getters pass the helper the existing row, or one built from the raw bytes,
            // or null when there are neither.
            return TableFieldDataRowBase._getInt64(this.userFields ?? (_CustomFields == null ? null : UserField), index);
        }
        public DateTime GetUserFieldDateTime(int index)
        {
            return TableFieldDataRowBase._getDateTime(this.userFields ?? (_CustomFields == null ? null : UserField), index);
        }
        public DateTime? GetUserFieldDateTimeNull(int index)
        {
            return TableFieldDataRowBase._getDateTimeNull(this.userFields ?? (_CustomFields == null ? null : UserField), index);
        }
        public double GetUserFieldDouble(int index)
        {
            return TableFieldDataRowBase._getDouble(this.userFields ?? (_CustomFields == null ? null : UserField), index);
        }
        public float GetUserFieldSingle(int index)
        {
            return TableFieldDataRowBase._getSingle(this.userFields ?? (_CustomFields == null ? null : UserField), index);
        }
        public bool GetUserFieldBoolean(int index)
        {
            return TableFieldDataRowBase._getBoolean(this.userFields ?? (_CustomFields == null ? null : UserField), index);
        }
        public string GetUserFieldString(int index)
        {
            return TableFieldDataRowBase._getString(this.userFields ?? (_CustomFields == null ? null : UserField), index);
        }
        public long GetUserFieldInt64(string Name)
        {
            // The name overloads turn the name into an index with GetUserFieldIndex, which depends
            // on _CompanyId, so the company must already be set.
            return GetUserFieldInt64(this.GetUserFieldIndex(Name));
        }
        public DateTime GetUserFieldDateTime(string Name)
        {
            return GetUserFieldDateTime(this.GetUserFieldIndex(Name));
        }
        public DateTime? GetUserFieldDateTimeNull(string Name)
        {
            return GetUserFieldDateTimeNull(this.GetUserFieldIndex(Name));
        }
        public double GetUserFieldDouble(string Name)
        {
            return GetUserFieldDouble(this.GetUserFieldIndex(Name));
        }
        public float GetUserFieldSingle(string Name)
        {
            return GetUserFieldSingle(this.GetUserFieldIndex(Name));
        }
        public bool GetUserFieldBoolean(string Name)
        {
            return GetUserFieldBoolean(this.GetUserFieldIndex(Name));
        }
        public string GetUserFieldString(string Name)
        {
            return GetUserFieldString(this.GetUserFieldIndex(Name));
        }
        public void SetUserFieldInt64(string Name, long value)
        {
            SetUserFieldInt64(this.GetUserFieldIndex(Name), value);
        }
        public void SetUserFieldDateTime(string Name, DateTime value)
        {
            SetUserFieldDateTime(this.GetUserFieldIndex(Name), value);
        }
        public void SetUserFieldDateTimeNull(string Name, DateTime? value)
        {
            SetUserFieldDateTimeNull(this.GetUserFieldIndex(Name), value);
        }
        public void SetUserFieldDouble(string Name, double value)
        {
            SetUserFieldDouble(this.GetUserFieldIndex(Name), value);
        }
        public void SetUserFieldSingle(string Name, float value)
        {
            SetUserFieldSingle(this.GetUserFieldIndex(Name), value);
        }
        public void SetUserFieldBoolean(string Name, bool value)
        {
            SetUserFieldBoolean(this.GetUserFieldIndex(Name), value);
        }
        public void SetUserFieldString(string Name, string value)
        {
            SetUserFieldString(this.GetUserFieldIndex(Name), value);
        }

        /// <summary>
        /// With no row and no raw bytes, storing a default value (0, MinValue, null, false or an
        /// empty string) is skipped, so no row is built just to hold it. E.g. SetUserFieldInt64(i,
        /// 0) on a contact with no custom data does nothing.
        /// </summary>
        public void SetUserFieldInt64(int index, long value) { if (this.userFields != null) this.userFields.setValue(index, value); else if ((value != 0) || (_CustomFields != null)) UserField.setValue(index, value); }
        public void SetUserFieldDateTime(int index, DateTime value) { if (this.userFields != null) this.userFields.setValue(index, value); else if ((value != DateTime.MinValue) || (_CustomFields != null)) UserField.setValue(index, value); }
        public void SetUserFieldDateTimeNull(int index, DateTime? value) { if (this.userFields != null) this.userFields.setValue(index, value); else if ((value != null) || (_CustomFields != null)) UserField.setValue(index, value); }
        public void SetUserFieldDouble(int index, double value) { if (this.userFields != null) this.userFields.setValue(index, value); else if ((value != 0) || (_CustomFields != null)) UserField.setValue(index, value); }
        public void SetUserFieldSingle(int index, float value) { if (this.userFields != null) this.userFields.setValue(index, value); else if ((value != 0) || (_CustomFields != null)) UserField.setValue(index, value); }
        public void SetUserFieldBoolean(int index, bool value) { if (this.userFields != null) this.userFields.setValue(index, value); else if ((value != false) || (_CustomFields != null)) UserField.setValue(index, value); }
        public void SetUserFieldString(int index, string value) { if (this.userFields != null) this.userFields.setValue(index, value); else if ((!string.IsNullOrEmpty(value)) || (_CustomFields != null)) UserField.setValue(index, value); }
        public int UserFieldTableId() { return CLASS_ID; }

        /// <summary>
        /// Definitions are keyed by company and CLASS_ID 60; saveFields packs the row against them.
        /// </summary>
        public TableField[] UserFieldDef() { return TableFieldDataRow.GetFieldDef(_CompanyId, CLASS_ID); }
        public int GetUserFieldIndex(string Name) { return TableField.GetUserFieldIndex(_CompanyId, CLASS_ID, Name); }
        public object GetUserField(string Name) { return TableField.GetUserField(_CompanyId, CLASS_ID, UserField, Name); }
        public bool SetUserField(string Name, object value) { return TableField.SetUserField(_CompanyId, CLASS_ID, UserField, Name, value); }
        /// <summary>
        /// Unlike the typed setters, this always goes through UserField, so a row is built even for
        /// a default value.
        /// </summary>
        public void SetUserFieldIdx(int index, object value) { UserField[index] = value; }
        public IEnumerable<UserDefinedField> UserFields { get { return UserFieldDef(); } }
        /// <summary>
        /// The new row takes precedence over _CustomFields in every getter and in saveFields.
        /// </summary>
        public void SetUserFields(object[] Values) { userFields = new TableFieldDataRow(Values); }
    /// <summary>
    /// Built lazily from _CustomFields, _CompanyId and CLASS_ID on first access, then cached in
    /// userFields.
    /// </summary>
    public TableFieldDataRow UserField { get { return userFields ?? (userFields = new TableFieldDataRow(_CustomFields, _CompanyId, CLASS_ID)); } set { userFields = value; } }

    public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
    public int RowId { get { return _RowId; } set { _RowId = value; } }
    public byte Flags { get { return _Flags; } }
    }
}
