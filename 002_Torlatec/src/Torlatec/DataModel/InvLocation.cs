/*
 * Holds a warehouse location record that writes itself to and reads itself from a versioned binary
 * stream and carries optional user-defined fields. SetMaster ties it to an InvWarehouse parent by
 * copying the company and warehouse key. User fields exist in one or both of two forms: raw packed
 * bytes in _CustomFields as read from the stream, and an unpacked TableFieldDataRow in userFields
 * that the UserField property builds on first use. The typed getters and setters go through that
 * lazy path, and saveFields packs the unpacked row when there is one, otherwise passing the raw
 * bytes through.
 */
using Torlatec.ClientTools.DataModel;
using System;
using Torlatec.Common;
using System.Collections.Generic;
using static Torlatec.Script.parser;
namespace Torlatec.DataModel
{
public class InvLocation: ITableFieldData, TorlatecChildEntity, IRowId, IdKey
    {
    /// <summary>
    /// Serves as this record's class id and as the table id for every user field definition and
    /// lookup below.
    /// </summary>
    const int CLASSID = 133;
    /// <summary>
    /// Unpacked user field row; stays null until UserField or SetUserFields builds it, and
    /// loadFields sets it back to null when the stored bytes change.
    /// </summary>
    TableFieldDataRow userFields;
    #region Variables
    int _CompanyId;
    short _RowNo;
    public String _Warehouse;
    public String _Location;
    public String _Name;
    public WarehouseType _UseFor;
    public Int32 _Sorting;
    /// <summary>
    /// Packed user field bytes from the stream; UserField and SetUserFields set this to null once
    /// they build a row.
    /// </summary>
    byte[] _CustomFields;
    #endregion
        #region Methods
        public bool MasterIsSet()
        {
            // Only the warehouse key decides whether the master is set; the row number and company
            // are not checked.
            return Streaming.HasValue(_Warehouse);
        }
        public System.Type GetMaster()
        {
            return typeof(InvWarehouse);
        }
        /// <summary>
        /// Company comes from any master entity, but the warehouse key and row reset apply only
        /// when the master is an InvWarehouse.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var Master = MasterEntity as InvWarehouse;
            if (Master != null)
            {
                _Warehouse = Master._Warehouse;
                // With _RowNo at 0, Equals falls back to reference identity and GetHashCode
                // returns 0.
                _RowNo = 0;
            }
        }
        #endregion
        #region Properties
        public string KeyName { get { return _Name; } }
        public string PropertyOfKeyStr { get { return "Location"; } }
        public DateTime UpdatedAt {get;set;}
        public bool HasNotes { get { return false; } set {} }
        public bool HasDocs { get { return false; } set { } }
        public object Attachment { get { return null; } set { } }
        public System.Type BaseEntityType() { return typeof(InvLocation); }
        /// <summary>
        /// If either row number is nonzero the row numbers decide, e.g. 5 vs 0 gives false and 5 vs
        /// 5 gives true; when both are 0, only the same instance is equal, and a non-InvLocation
        /// argument gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var rec = obj as InvLocation;
            if (rec != null)
            {
                if (rec._RowNo != 0 || this._RowNo != 0)
                    return this._RowNo == rec._RowNo;
            }
            return ReferenceEquals(this, rec);
        }
        public override int GetHashCode()
        {
            // Matches Equals: equal row numbers give equal hashes, and every record with row
            // number 0 hashes to 0.
            return _RowNo;
        }
        /// <summary>
        /// Maps the client API version to a stream format: 77 and up gives 3, below 68 gives 1, 68
        /// to 76 gives 2; format 2 adds _Sorting and format 3 adds user field bytes.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion >= 77)
                return 3;
            if (ClientAPIVersion < 68)
                return 1;
            return 2;
        }
    public int ClassId()
    {
        return CLASSID;
    }
    /// <summary>
    /// The write order here must match the read order in loadFields exactly.
    /// </summary>
    public void saveFields(CustomWriter w, int SaveVersion)
        {
    StreamingManager.writeShortId(_RowNo, w);
    Streaming.writeString(_Warehouse, w);
    Streaming.writeString(_Location, w);
    Streaming.writeString(_Name, w);
    w.write((byte)_UseFor);
    if (SaveVersion >= 2)
        Streaming.writeNum(_Sorting, w);
    // The company comes from the writer before UserFieldDef runs, because the field definitions
    // are looked up by _CompanyId.
    _CompanyId = w.CompanyId;
    // Packs the unpacked row only for format 3 and only if one exists; otherwise packed stays
    // null.
    var packed = SaveVersion >= 3 ? userFields?.PackFieldsInStreamingManager(this.UserFieldDef()) : null;
    // If something was packed it is written and released; if not, format 3 writes the raw
    // _CustomFields bytes, so user fields that were never unpacked are written without being
    // unpacked.
    if (packed != null)
    {
        w.writeBytes((Unistream)packed);
        packed.Release();
    }
    else if (SaveVersion >= 3)
            Streaming.writeBytes(_CustomFields, w);
           }
        /// <summary>
        /// Accepts formats 1 to 3 and hands any other version to VersionException.Exit before
        /// reading.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 1 || SavedWithVersion > 3)
                VersionException.Exit(this, SavedWithVersion);

            _CompanyId = r.CompanyId;
    
    _RowNo = StreamingManager.readShortId(r);
    // The warehouse is read as a key string of InvWarehouse.
    _Warehouse = Streaming.ReadKeyStr(r, typeof(InvWarehouse));
    _Location = Streaming.readStringClientOrg(r, _Location, 10); 
    _Name = Streaming.readStringClientOrg(r, _Name, 40); 
    _UseFor = (WarehouseType)r.readByte();
    // Older streams without a sorting value leave _Sorting at whatever it held before.
    if (SavedWithVersion >= 2)
        this._Sorting = Streaming.readNum16Null(r);
    if (SavedWithVersion >= 3)
    {
        bool same;
        // readBytes reports through same whether the new bytes match the buffer already held.
        _CustomFields = Streaming.readBytes(_CustomFields, r, out same);
        // The unpacked row is dropped when the bytes differ or the reader is marked InternalUse,
        // so the next UserField access unpacks the new bytes; otherwise an existing row is kept.
        if (r.InternalUse || !same)
            userFields = null; // force reload
    }
        }

    #region UserFieldIndex
    /// <summary>
    /// Returns null without creating a row when neither form exists; otherwise UserField builds the
    /// row if needed.
    /// </summary>
    public object GetUserFieldIdx(int index)
    {
      if (userFields == null)
        return _CustomFields == null ? null : this.UserField[index];
      return userFields[index];
    }

    /// <summary>
    /// Like the other typed index getters, passes a null row to the TableFieldDataRowBase helper
    /// when no user fields exist, instead of creating one.
    /// </summary>
    public Int64 GetUserFieldInt64(int index)
    {
      return TableFieldDataRowBase._getInt64(userFields ?? (_CustomFields == null ? null : this.UserField), index);
    }

    public DateTime GetUserFieldDateTime(int index)
    {
      return TableFieldDataRowBase._getDateTime(userFields ?? (_CustomFields == null ? null : this.UserField), index);
    }

    public DateTime? GetUserFieldDateTimeNull(int index)
    {
      return TableFieldDataRowBase._getDateTimeNull(userFields ?? (_CustomFields == null ? null : this.UserField), index);
    }

    public Double GetUserFieldDouble(int index)
    {
      return TableFieldDataRowBase._getDouble(userFields ?? (_CustomFields == null ? null : this.UserField), index);
    }

    public Single GetUserFieldSingle(int index)
    {
      return TableFieldDataRowBase._getSingle(userFields ?? (_CustomFields == null ? null : this.UserField), index);
    }

    public bool GetUserFieldBoolean(int index)
    {
      return TableFieldDataRowBase._getBoolean(userFields ?? (_CustomFields == null ? null : this.UserField), index);
    }

    public string GetUserFieldString(int index)
    {
      return TableFieldDataRowBase._getString(userFields ?? (_CustomFields == null ? null : this.UserField), index);
    }

    /// <summary>
    /// Each name overload resolves the index with GetUserFieldIndex and then calls the matching
    /// index overload.
    /// </summary>
    public Int64 GetUserFieldInt64(string Name)
    {
      return this.GetUserFieldInt64(this.GetUserFieldIndex(Name));
    }

    public DateTime GetUserFieldDateTime(string Name)
    {
      return this.GetUserFieldDateTime(this.GetUserFieldIndex(Name));
    }

    public DateTime? GetUserFieldDateTimeNull(string Name)
    {
      return this.GetUserFieldDateTimeNull(this.GetUserFieldIndex(Name));
    }

    public Double GetUserFieldDouble(string Name)
    {
      return this.GetUserFieldDouble(this.GetUserFieldIndex(Name));
    }

    public Single GetUserFieldSingle(string Name)
    {
      return this.GetUserFieldSingle(this.GetUserFieldIndex(Name));
    }

    public bool GetUserFieldBoolean(string Name)
    {
      return this.GetUserFieldBoolean(this.GetUserFieldIndex(Name));
    }

    public string GetUserFieldString(string Name)
    {
      return this.GetUserFieldString(this.GetUserFieldIndex(Name));
    }

    public void SetUserFieldInt64(string Name, Int64 value)
    {
      this.SetUserFieldInt64(this.GetUserFieldIndex(Name), value);
    }

    public void SetUserFieldDateTime(string Name, DateTime value)
    {
      this.SetUserFieldDateTime(this.GetUserFieldIndex(Name), value);
    }

    public void SetUserFieldDateTimeNull(string Name, DateTime? value)
    {
      this.SetUserFieldDateTimeNull(this.GetUserFieldIndex(Name), value);
    }

    public void SetUserFieldDouble(string Name, Double value)
    {
      this.SetUserFieldDouble(this.GetUserFieldIndex(Name), value);
    }

    public void SetUserFieldSingle(string Name, Single value)
    {
      this.SetUserFieldSingle(this.GetUserFieldIndex(Name), value);
    }

    public void SetUserFieldBoolean(string Name, bool value)
    {
      this.SetUserFieldBoolean(this.GetUserFieldIndex(Name), value);
    }

    public void SetUserFieldString(string Name, string value)
    {
      this.SetUserFieldString(this.GetUserFieldIndex(Name), value);
    }

    /// <summary>
    /// Three paths: an existing row is updated in place; a default value with no stored bytes does
    /// nothing, so no empty row is created; anything else goes through UserField, which builds the
    /// row first. Setting 0 on a fresh location does nothing, while setting 5 creates the row.
    /// </summary>
    public void SetUserFieldInt64(int index, Int64 value)
    {
      if (userFields != null)
      {
        userFields.setValue(index, value);
        return;
      }
      if (value == 0L && _CustomFields == null)
        return;
      this.UserField.setValue(index, value);
    }

    public void SetUserFieldDateTime(int index, DateTime value)
    {
      if (userFields != null)
      {
        userFields.setValue(index, value);
        return;
      }
      // DateTime.MinValue counts as the default for this type.
      if (value == DateTime.MinValue && _CustomFields == null)
        return;
      this.UserField.setValue(index, value);
    }

    public void SetUserFieldDateTimeNull(int index, DateTime? value)
    {
      if (userFields != null)
      {
        userFields.setValue(index, value);
        return;
      }
      // A null value counts as the default here.
      if (!value.HasValue && _CustomFields == null)
        return;
      this.UserField.setValue(index, value);
    }

    public void SetUserFieldDouble(int index, Double value)
    {
      if (userFields != null)
      {
        userFields.setValue(index, value);
        return;
      }
      // Zero compared as a double counts as the default.
      if ((double)value == 0.0 && _CustomFields == null)
        return;
      this.UserField.setValue(index, value);
    }

    public void SetUserFieldSingle(int index, Single value)
    {
      if (userFields != null)
      {
        userFields.setValue(index, value);
        return;
      }
      // The single is widened to double before the zero comparison.
      if ((double)value == 0.0 && _CustomFields == null)
        return;
      this.UserField.setValue(index, value);
    }

    public void SetUserFieldBoolean(int index, bool value)
    {
      if (userFields != null)
      {
        userFields.setValue(index, value);
        return;
      }
      if (!value && _CustomFields == null)
        return;
      this.UserField.setValue(index, value);
    }

    public void SetUserFieldString(int index, string value)
    {
      if (userFields != null)
      {
        userFields.setValue(index, value);
        return;
      }
      // Null and empty strings both count as the default.
      if (string.IsNullOrEmpty(value) && _CustomFields == null)
        return;
      this.UserField.setValue(index, value);
    }
    #endregion

    #region UserFieldName
    public int UserFieldTableId()
    {
      return InvLocation.CLASSID;
    }

    /// <summary>
    /// Definitions are looked up by company, so the result depends on _CompanyId being set.
    /// </summary>
    public TableField[] UserFieldDef()
    {
      return TableFieldDataRow.GetFieldDef(this._CompanyId, InvLocation.CLASSID);
    }

    public int GetUserFieldIndex(string Name)
    {
      return TableField.GetUserFieldIndex(this._CompanyId, InvLocation.CLASSID, Name);
    }

    /// <summary>
    /// Passes UserField, so the packed bytes are unpacked before the lookup by name.
    /// </summary>
    public object GetUserField(string Name)
    {
      return TableField.GetUserField(this._CompanyId, InvLocation.CLASSID, this.UserField, Name);
    }

    public bool SetUserField(string Name, object value)
    {
      return TableField.SetUserField(this._CompanyId, InvLocation.CLASSID, this.UserField, Name, value);
    }

    public void SetUserFieldIdx(int index, object value)
    {
      // Goes through UserField, so the packed bytes are unpacked before the write.
      this.UserField[index] = value;
    }

    public IEnumerable<UserDefinedField> UserFields { get { return this.UserFieldDef(); } }

    /// <summary>
    /// Replaces the user fields with a row built from Values and drops the raw bytes, so the next
    /// save packs this row.
    /// </summary>
    public void SetUserFields(object[] Values)
    {
      userFields = new TableFieldDataRow(Values);
      _CustomFields = null;
    }

    /// <summary>
    /// The getter builds the row from _CustomFields and the company and class, even when those
    /// bytes are null, then drops the bytes; the setter only replaces the row and leaves
    /// _CustomFields untouched.
    /// </summary>
    public TableFieldDataRow UserField
    {
      get
      {
        if (userFields == null)
        {
          userFields = new TableFieldDataRow(_CustomFields, this._CompanyId, InvLocation.CLASSID);
          _CustomFields = null;
        }
        return userFields;
      }
      set
      {
        userFields = value;
      }
    }
    #endregion
    /// <summary>
    /// The setter narrows to short, so in an unchecked context 70000 becomes 4464.
    /// </summary>
    public int RowId { get { return this._RowNo; } set { this._RowNo = (short)value; } }
    /// <summary>
    /// The key string is the location code, while KeyName returns the display name.
    /// </summary>
    public string KeyStr { get { return this._Location; } set {this._Location = value; } }
        #endregion
    public InvLocation() { }

           /// <summary>
           /// The setter assigns only while the company is still 0 and ignores later values;
           /// SetMaster, saveFields and loadFields write the field directly and bypass this.
           /// </summary>
           public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }}
}
