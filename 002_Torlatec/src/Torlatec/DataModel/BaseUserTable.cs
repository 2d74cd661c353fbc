using System;
using System.Collections.Generic;
using static Torlatec.Script.parser;
using Torlatec.Common;
using System.Linq;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Base entity of all user tables. Rows can be linked to a master record or a master user table
    /// and carry user defined fields.
    /// </summary>
    public abstract class BaseUserTable : ITableFieldData, IRowId, System.ComponentModel.INotifyPropertyChanged
    {
        public int _CompanyId;
        protected int _MasterRow;
        protected Type _MasterType;
        protected int _MasterTableId;
        protected int _RowId;
        protected int _TableNo;
        protected byte[] _CustomFields;
        protected TableFieldDataRow userFields;

        /// <summary>
        /// Check if Master is already defined
        /// </summary>
        public bool MasterIsSet() { return (_TableNo != 0 || UserTableId != 0 || UserDefinedId != 0); }

        /// <summary>
        /// Base type of which this entity originates from, useful if a class extends a base entity
        /// Should never produce a null exception as type is always set
        /// </summary>
        public Type GetMaster()
        {
            // Always returns the same type, whatever this instance's master is.
            return typeof(TableHeader);
        }

        /// <summary>
        /// Set master of current object
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            // The company is taken from the master first, because the table lookups below depend
            // on it. Each branch resets _RowId to 0, so the row is no longer tied to its previous
            // row id.
            if (MasterEntity == null)
                return;
            _CompanyId = MasterEntity.CompanyId; // we set master when we loaded or has a line to save
            var table = MasterEntity as TableHeader;
            if (table != null)
            {
                _TableNo = table.RowId;
                _RowId = 0;
                // The master is resolved only when the header names a master table and no master
                // type is known yet. The header's own type is tried first, and the list is
                // searched by name only if that yields none.
                if (table._MasterTable != null && MasterType == null)
                {
                    SetMasterType(table);
                    if (_MasterType == null)
                    {
                        var UserTables = Company.Get(_CompanyId)?.UserTables;
                        if (UserTables != null)
                            SetMasterTableId(UserTables, table);
                    }
                }
            }
            else
            {
                // A user-table row as master supplies only the master row, not the master type.
                var UserTableMaster = MasterEntity as TableData;
                if (UserTableMaster != null)
                {
                    _MasterRow = UserTableMaster._RowId;
                    _RowId = 0;
                }
                else
                {
                    var coy = MasterEntity as Company;
                    if (coy != null)
                        _RowId = 0;
                    else
                    {
                        var master = MasterEntity as IRowId;
                        if (master != null)
                        {
                            _MasterType = MasterEntity.BaseEntityType();
                            _MasterRow = master.RowId;
                            _RowId = 0;
                        }
                        else
                        {
                            var keyMaster = MasterEntity as IdKey;
                            if (keyMaster != null)
                            {
                                _MasterType = MasterEntity.BaseEntityType();
                                _MasterRow = keyMaster.RowId;
                                _RowId = 0;
                            }
                        }
                    }
                }
            }
            // When no table number came from the master, this falls back to the UserTableId and
            // UserDefinedId of this class.
            if (_TableNo == 0)
                _setTableNo();
        }

        /// <summary>
        /// Returns the UserDefinedId, not the table number, and returns 0 when none is set.
        /// saveFields uses a nonzero result to set flag 4. If no header matches, _TableNo keeps the
        /// value of UserTableId.
        /// </summary>
        protected int _setTableNo()
        {
            _TableNo = UserTableId;
            var _UserDefId = UserDefinedId;
            if (_UserDefId != 0)
            {
                var UserTables = Company.Get(_CompanyId)?.UserTables;
                if (UserTables != null)
                {
                    foreach (var rec in UserTables)
                    {
                        if (rec._UserDefinedId == _UserDefId)
                        {
                            _TableNo = rec.RowId;
                            break;
                        }
                    }
                }
            }
            return _UserDefId;
        }

        protected void SetMasterTableId(List<TableHeader> UserTables, TableHeader hdr)
        {
            // The first header whose name matches wins. If none matches, _MasterTableId is left
            // unchanged.
            foreach (var rec in UserTables)
            {
                if (rec._Name == hdr._MasterTable)
                {
                    _MasterTableId = rec.RowId;
                    return;
                }
            }
        }


        protected void FindTableNo()
        {
            // This runs only when the table is known and neither the master type nor the master
            // table id has been resolved, including through overrides of those properties.
            if (_TableNo != 0 && MasterType == null && MasterTableId == 0)
            {
                var UserTables = Company.Get(_CompanyId)?.UserTables;
                if (UserTables != null)
                {
                    var hdr = UserTables.Where(rec => rec.RowId == _TableNo).FirstOrDefault();
                    if (hdr != null && hdr._MasterTable != null)
                    {
                        SetMasterType(hdr);
                        if (_MasterType == null)
                            SetMasterTableId(UserTables, hdr);
                    }
                }
            }
        }

        /// <summary>
        /// Check if current object equals another object
        /// </summary>
        public override bool Equals(object obj)
        {
            // Rows with a row id compare by row id and table number. Two rows that both have row
            // id 0 are equal only when they are the same instance. A null or foreign object never
            // matches.
            var oth = obj as BaseUserTable;
            if (oth != null)
            {
                if (oth._RowId != 0 || _RowId != 0)
                    return _RowId == oth._RowId && _TableNo == oth._TableNo;
            }
            return object.ReferenceEquals(this,oth);
        }

        /// <summary>
        /// Get hashcode of current object
        /// </summary>
        public override int GetHashCode()
        {
            // Adding 1 keeps table 0 from zeroing every hash. For example, row 5 in table 3 gives
            // 5 * 4 = 20. Changing RowId or the table number while the row sits in a hashed
            // collection leaves it under the old hash.
            var tbl = _TableNo + 1;
            return _RowId * tbl;
        }

        /// <summary>
        /// Get Class Id for current table
        /// </summary>
        public static int GetClassIdSpecial(int _TableNo)
        {
            // For example, table 12 gives 65548. UserFieldTableId yields the same number.
            return (65536 + _TableNo);
        }

        public int GetClassIdSpecial()
        {
            return GetClassIdSpecial(_TableNo);
        }

        /// <summary>
        /// Set master type from table header
        /// </summary>
        protected void SetMasterType(TableHeader hdr)
        {
            _MasterType = hdr.GetMasterType();
        }

        /// <summary>
        /// Get User Defined Table Id
        /// </summary>
        public virtual int UserTableId { get { return _TableNo; } }

        /// <summary>
        /// Get User Defined Id
        /// </summary>
        public virtual int UserDefinedId { get { return 0; } }

        /// <summary>
        /// Base Entity of all User tables.
        /// </summary>
        public BaseUserTable() { _CompanyId = CompanyId; _TableNo = UserTableId; }

        public BaseUserTable(int TableId) { _CompanyId = CompanyId; _TableNo = TableId; }

        /// <summary>
        /// Get or Set company Id, always unique for all companies
        /// </summary>
        public virtual int CompanyId{ get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        /// <summary>
        /// Get Master row
        /// </summary>
        public int MasterRow { get { return _MasterRow; } }

        /// <summary>
        /// Get Master Type
        /// </summary>
        public virtual Type MasterType { get { return _MasterType;  } }

        /// <summary>
        /// Get Master Table Id
        /// </summary>
        public virtual int MasterTableId { get { return _MasterTableId; } }

        /// <summary>
        /// Get or Set Row Id of Current Object. This should always be unique. RowId is used as primary key for row in table.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Key]
        public int RowId { get { return _RowId; } set { _RowId = value; } }

        /// <summary>
        /// Get Table Number
        /// </summary>
        public int TableNo { get { return _TableNo; } }

        /// <summary>
        /// Get UserField value based on index given
        /// </summary>
        public object GetUserFieldIdx(int index)
        {
            if (userFields == null)
            {
                if (_CustomFields != null)
                    return UserField[index];
                return null;
            }
            else
                return userFields[index];
        }

        /// <summary>
        /// Get UserField Int64 based on index given
        /// </summary>
        public Int64 GetUserFieldInt64(int index)
        {
            // Reading forces a parse only when stored bytes exist. Otherwise null is passed to the
            // helper.
            return TableFieldDataRowBase._getInt64(userFields ?? ((_CustomFields != null) ? UserField : null), index);
        }

        /// <summary>
        /// Get UserField DateTime based on index given
        /// </summary>
        public DateTime GetUserFieldDateTime(int index)
        {
            return TableFieldDataRowBase._getDateTime(userFields ?? ((_CustomFields != null) ? UserField : null), index);
        }

        /// <summary>
        /// Get UserField Nullable DateTime based on index given
        /// </summary>
        public DateTime? GetUserFieldDateTimeNull(int index)
        {
            return TableFieldDataRowBase._getDateTimeNull(userFields ?? ((_CustomFields != null) ? UserField : null), index);
        }

        /// <summary>
        /// Get UserField Double based on index given
        /// </summary>
        public double GetUserFieldDouble(int index)
        {
            return TableFieldDataRowBase._getDouble(userFields ?? ((_CustomFields != null) ? UserField : null), index);
        }

        /// <summary>
        /// Get UserField Single based on index given
        /// </summary>
        public Single GetUserFieldSingle(int index)
        {
            return TableFieldDataRowBase._getSingle(userFields ?? ((_CustomFields != null) ? UserField : null), index);
        }

        /// <summary>
        /// Get UserField Boolean based on index given
        /// </summary>
        public bool GetUserFieldBoolean(int index)
        {
            return TableFieldDataRowBase._getBoolean(userFields ?? ((_CustomFields != null) ? UserField : null), index);
        }

        /// <summary>
        /// Get UserField String based on index given
        /// </summary>
        public string GetUserFieldString(int index)
        {
            return TableFieldDataRowBase._getString(userFields ?? ((_CustomFields != null) ? UserField : null), index);
        }

        /// <summary>
        /// Get UserField Int64 based on name
        /// </summary>
        public Int64 GetUserFieldInt64(string Name)
        {
            return this.GetUserFieldInt64(GetUserFieldIndex(Name));
        }

        /// <summary>
        /// Get UserField DateTime based on name
        /// </summary>
        public DateTime GetUserFieldDateTime(string Name)
        {
            return this.GetUserFieldDateTime(GetUserFieldIndex(Name));
        }

        /// <summary>
        /// Get UserField Nullable DateTime based on name
        /// </summary>
        public DateTime? GetUserFieldDateTimeNull(string Name)
        {
            return this.GetUserFieldDateTimeNull(GetUserFieldIndex(Name));
        }

        /// <summary>
        /// Get UserField Double based on name
        /// </summary>
        public double GetUserFieldDouble(string Name)
        {
            return this.GetUserFieldDouble(GetUserFieldIndex(Name));
        }

        /// <summary>
        /// Get UserField Single based on name
        /// </summary>
        public Single GetUserFieldSingle(string Name)
        {
            return this.GetUserFieldSingle(GetUserFieldIndex(Name));
        }

        /// <summary>
        /// Get UserField Boolean based on name
        /// </summary>
        public bool GetUserFieldBoolean(string Name)
        {
            return this.GetUserFieldBoolean(GetUserFieldIndex(Name));
        }

        /// <summary>
        /// Get UserField String based on name
        /// </summary>
        public string GetUserFieldString(string Name)
        {
            return this.GetUserFieldString(GetUserFieldIndex(Name));
        }

        /// <summary>
        /// Set UserField Int64 based on name
        /// </summary>
        public void SetUserFieldInt64(string Name, Int64 value)
        {
            this.SetUserFieldInt64(GetUserFieldIndex(Name), value);
        }

        /// <summary>
        /// Set UserField DateTime based on name
        /// </summary>
        public void SetUserFieldDateTime(string Name, DateTime value)
        {
            this.SetUserFieldDateTime(GetUserFieldIndex(Name), value);
        }

        /// <summary>
        /// Set UserField Nullable DateTime based on name
        /// </summary>
        public void SetUserFieldDateTimeNull(string Name, DateTime? value)
        {
            this.SetUserFieldDateTimeNull(GetUserFieldIndex(Name), value);
        }

        /// <summary>
        /// Set UserField Double based on name
        /// </summary>
        public void SetUserFieldDouble(string Name, double value)
        {
            this.SetUserFieldDouble(GetUserFieldIndex(Name), value);
        }

        /// <summary>
        /// Set UserField Single based on name
        /// </summary>
        public void SetUserFieldSingle(string Name, Single value)
        {
            this.SetUserFieldSingle(GetUserFieldIndex(Name), value);
        }

        /// <summary>
        /// Set UserField Boolean based on name
        /// </summary>
        public void SetUserFieldBoolean(string Name, bool value)
        {
            this.SetUserFieldBoolean(GetUserFieldIndex(Name), value);
        }

        /// <summary>
        /// Set UserField String based on name
        /// </summary>
        public void SetUserFieldString(string Name, String value)
        {
            this.SetUserFieldString(GetUserFieldIndex(Name), value);
        }

        /// <summary>
        /// Set UserField Int64 based on index give
        /// </summary>
        public void SetUserFieldInt64(int index, Int64 value)
        {
            // With no parsed row and no stored bytes, a default value is not stored, so rows
            // without custom values never allocate a field row. The same rule applies to the other
            // typed setters.
            if (userFields != null) userFields.setValue(index, value);
            else if (value != 0 || _CustomFields != null) UserField.setValue(index, value);
        }

        /// <summary>
        /// Set UserField DateTime based on index give
        /// </summary>
        public void SetUserFieldDateTime(int index, DateTime value)
        {
            if (userFields != null) userFields.setValue(index, value);
            else if (value != DateTime.MinValue || _CustomFields != null) UserField.setValue(index, value);
        }

        /// <summary>
        /// Set UserField Nullable DateTime based on index give
        /// </summary>
        public void SetUserFieldDateTimeNull(int index, DateTime? value)
        {
            if (userFields != null) userFields.setValue(index, value);
            else if (value != null || _CustomFields != null) UserField.setValue(index, value);
        }

        /// <summary>
        /// Set UserField Double based on index give
        /// </summary>
        public void SetUserFieldDouble(int index, double value)
        {
            if (userFields != null) userFields.setValue(index, value);
            else if (value != 0 || _CustomFields != null) UserField.setValue(index, value);
        }

        /// <summary>
        /// Set UserField Single based on index give
        /// </summary>
        public void SetUserFieldSingle(int index, Single value)
        {
            if (userFields != null) userFields.setValue(index, value);
            else if (value != 0f || _CustomFields != null) UserField.setValue(index, value);
        }

        /// <summary>
        /// Set UserField Boolean based on index give
        /// </summary>
        public void SetUserFieldBoolean(int index, bool value)
        {
            if (userFields != null) userFields.setValue(index, value);
            else if (value || _CustomFields != null) UserField.setValue(index, value);
        }

        /// <summary>
        /// Set UserField String based on index give
        /// </summary>
        public void SetUserFieldString(int index, string value)
        {
            if (userFields != null) userFields.setValue(index, value);
            else if (!string.IsNullOrEmpty(value) || _CustomFields != null) UserField.setValue(index, value);
        }

        /// <summary>
        /// Get UserFiedTableId based on TableNo of current object. Will be 65536+TableNo
        /// </summary>
        public int UserFieldTableId() { return 65536 + _TableNo; }

        /// <summary>
        /// Get list of type TableField of user defined , depending on current object.
        /// </summary>
        public TableField[] UserFieldDef() { return TableFieldDataRow.GetFieldDef(_CompanyId, this.UserFieldTableId()); }

        /// <summary>
        /// Get UserFieldIndex based on Name.
        /// </summary>
        public int GetUserFieldIndex(string Name) { return TableField.GetUserFieldIndex(_CompanyId, this.UserFieldTableId(), Name); }

        /// <summary>
        /// Get UserField based on object depending on Name given
        /// </summary>
        public object GetUserField(string Name) { return TableField.GetUserField(_CompanyId, this.UserFieldTableId(), UserField, Name); }

        /// <summary>
        /// Set UserField based on Name given and Object type value given
        /// </summary>
        public bool SetUserField(string Name, object value) { return TableField.SetUserField(_CompanyId, this.UserFieldTableId(), UserField, Name, value); }

        /// <summary>
        /// Set UserField value based on index given
        /// </summary>
        public void SetUserFieldIdx(int index, object value)
        {
            // Unlike the typed setters, this always materializes UserField, even for a default
            // value.
            UserField[index] = value;
        }

        /// <summary>
        /// Get all UserFields of type UserDefinedField interface
        /// </summary>
        public IEnumerable<UserDefinedField> UserFields { get { return UserFieldDef(); } }

        /// <summary>
        /// Get Masterref key. Given if fields is of key type
        /// </summary>
        public IdKey FieldUserMasterRef(int index, int TableId) { return Torlatec.ClientTools.DataModel.ClientHelper.GetRefForceLoad(this._CompanyId, TableId, GetUserFieldString(index)); }

        /// <summary>
        /// Get Masterref key. Given if fields is of key type
        /// </summary>
        public IdKey FieldMasterRef(int index, Type RefType) { return Torlatec.ClientTools.DataModel.ClientHelper.GetRefForceLoad(this._CompanyId, RefType, GetUserFieldString(index)); }

        /// <summary>
        /// Set UserFields, if only user fields are fetched
        /// </summary>
        public void SetUserFields(object[] Values)
        {
            // The given values replace the fields, and the stored bytes are discarded so they
            // cannot be parsed later over these values.
            userFields = new TableFieldDataRow(Values);
            _CustomFields = null;
        }

        /// <summary>
        /// The first access parses _CustomFields into userFields and then nulls the bytes. From
        /// then on userFields alone holds the values and is what saveFields repacks.
        /// </summary>
        public TableFieldDataRow UserField { get {
                if (userFields == null)
                {
                    userFields = new TableFieldDataRow(this._CustomFields, _CompanyId, UserFieldTableId());
                    this._CustomFields = null;
                }
                return userFields;
            }
            set { userFields = value; }
        }

        /// <summary>
        /// Get MasterKey
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "MasterKey", ResourceType = typeof(Torlatec.ClientTools.DataModel.TableHeaderClientText))]
        public string MasterKey
        {
            get
            {
                if (_MasterRow == 0)
                    return null;
                var mr = GetMasterRef();
                return mr?.KeyStr;
            }
            set
            {
                // A blank value clears the master. A key that cannot be resolved leaves the
                // current master row unchanged.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    IdKey mr;
                    var mType = MasterType;
                    // When a master type is known, the key is looked up as a record of that type.
                    // Otherwise it is looked up in the company's cache for the master user table.
                    if (mType != null)
                        mr = Torlatec.ClientTools.DataModel.ClientHelper.GetRecord(this._CompanyId, mType, value) as IdKey;
                    else
                    {
                        var Coy = Company.Get(this._CompanyId);
                        mr = Coy?.GetUserTableCache(MasterTableId)?.Get(value);
                    }
                    if (mr != null)
                        _MasterRow = mr.RowId;
                }
                else
                    _MasterRow = 0;
            }
        }

        /// <summary>
        /// Get Master Name
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "MasterName", ResourceType = typeof(Torlatec.ClientTools.DataModel.TableHeaderClientText))]
        [NoSQL]
        public string MasterName
        {
            get
            {
                if (_MasterRow == 0)
                    return null;
                var mr = GetMasterRef();
                return mr?.KeyName;
            }
        }

        [Torlatec.ClientTools.DataModel.Reporting]
        public TorlatecBaseEntity MasterRef
        {
            get
            {
                if (_MasterRow == 0)
                    return null;
                return (TorlatecBaseEntity)GetMasterRef();
            }
        }

        private IdKey GetMasterRef()
        {
            // The master type takes precedence over the master table id, matching the MasterKey
            // setter.
            var mType = MasterType;
            if (mType != null)
                return Torlatec.ClientTools.DataModel.ClientHelper.GetRefForceLoad(this._CompanyId, mType, _MasterRow);
            else
                return Torlatec.ClientTools.DataModel.ClientHelper.GetRefForceLoad(this._CompanyId, MasterTableId, _MasterRow);
        }

        /// <summary>
        /// Event that is triggered when property of this class changes.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notify that a property has changed
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Calculated fields, useful for reporting.
        /// </summary>
        public object CalculatedFields { get { return this; } }

        /// <summary>
        /// Get Company Reference based on Company Id
        /// </summary>
        [Torlatec.ClientTools.DataModel.Reporting]
        public Torlatec.ClientTools.DataModel.CompanyClient CompanyRef { get { return Torlatec.ClientTools.DataModel.Global.CompanyRef(this._CompanyId); } }
    }

    public class TableData : BaseUserTable, TorlatecChildEntity, TorlatecBaseEntity, TorlatecStreamableEntity, ITableFieldData
    {
        public const int CLASS_ID = 61;
        protected byte AttachmentFlags;

        public string _KeyStr;
        public string _KeyName;

        public System.Type BaseEntityType() { return typeof(TableData); }

        /// <summary>
        /// API 78 and above gives version 3, API 70 to 77 gives 2, and anything below 70 gives 1.
        /// For example, API 75 saves with version 2 and so without attachment flags.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion >= 78)
                return 3;
            return (ClientAPIVersion < 70) ? 1 : 2;
        }

        public int ClassId() { return CLASS_ID; }

        /// <summary>
        /// Writes one row. The order of fields written here must match the order loadFields reads
        /// them. The key flags byte is built as follows: 8 means the table number follows, 4 means
        /// a user-defined id follows, 1 means a master row, 16 means a key string, 32 means a key
        /// name, and 64 means attachment flags.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            int keyFlags;
            // The previous row written to this stream is kept in clientParm. When it belongs to
            // the same table, bit 8 stays clear and the table number is not repeated. When there
            // is no previous row, the number is always written.
            var tableData = w.clientParm as TableData;     // client parm used in data transfers over UI, where only changes are downloaded.
            int UserDefinedId = 0;
            if (tableData == null)
            {
                keyFlags = 8;  // we are saving as part of the master child message
                // The company must be set before _setTableNo, because that lookup goes through
                // this company's user tables.
                _CompanyId = w.CompanyId;
                if (_TableNo == 0)
                {
                    UserDefinedId = _setTableNo();
                    if (UserDefinedId != 0)
                        keyFlags |= 4;
                }
            }
            else if (tableData._TableNo != this._TableNo)
                keyFlags = 8;
            else
                keyFlags = 0;
            if (Streaming.HasValue(_MasterRow))
                keyFlags |= 1;
            if (_KeyStr != null)
                keyFlags |= 16;
            if (_KeyName != null)
                keyFlags |= 32;
            // Attachment flags exist only from stream version 3, so older readers never see bit
            // 64.
            if (SaveVersion >= 3 && AttachmentFlags != 0)
                keyFlags |= 64;
            w.writeNum(_RowId);
            w.write((byte)keyFlags);
            if ((keyFlags & 8) != 0)
                w.writeNum(_TableNo);
            if ((keyFlags & 1) != 0)
                Streaming.writeNum(_MasterRow, w);

            if ((keyFlags & 16) != 0)
                w.writeNotNullStr(_KeyStr);
            if ((keyFlags & 32) != 0)
                w.writeNotNullStr(_KeyName);

            if ((keyFlags & 64) != 0)
                w.write(AttachmentFlags);
            // This row becomes the reference for the next row, so it must be set after this row's
            // own flags were decided from the previous one.
            w.clientParm = this;

            // This is written after the attachment flags to match loadFields, which reads and
            // discards this value at the same point when bit 4 is set.
            if (UserDefinedId != 0)
                w.writeNum(UserDefinedId);
            this._CompanyId = w.CompanyId;
            // Once the fields have been parsed into userFields, they are repacked from the current
            // field definitions. If packing returns nothing, a single zero byte stands in for the
            // field block.
            if (userFields != null)
            {
                var smgr = userFields.PackFieldsInStreamingManager(UserFieldDef());
                if (smgr != null)
                {
                    w.writeBytes(smgr);
                    smgr.Release();
                    return;
                }
                w.writeByte0();
                return;
            }
            // The fields were never parsed, so the raw bytes that were read go back out unchanged.
            Streaming.writeBytes(_CustomFields, w);
        }

        /// <summary>
        /// Reads what saveFields wrote. Versions outside 1 to 3 are rejected.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 1 || SavedWithVersion > 3)
                Torlatec.Common.VersionException.Exit(this, SavedWithVersion);
            // Version 1 streams carry the table number before the row id.
            if (SavedWithVersion == 1)
                _TableNo = (int)r.readNum();
            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            var keyFlags = r.readByte();

            if ((keyFlags & 8) != 0)
                _TableNo = (int)r.readNum();
            TableData tableData = r.clientParm as TableData;
            // When a previous row exists in this stream, the master type and master table id are
            // copied from it instead of being looked up again for every row, unless a different
            // table number was read under bit 8.
            if (tableData != null && ((keyFlags & 8) == 0 || tableData._TableNo == _TableNo))
            {
                _TableNo = tableData._TableNo;
                _MasterType = tableData._MasterType;
                _MasterTableId = tableData._MasterTableId;
            }
            else
                FindTableNo();
            if ((keyFlags & 1) != 0)
                _MasterRow = Streaming.readNum32Null(r);

            if ((keyFlags & 16) != 0)
                _KeyStr = Streaming.readString(r, 20);
            if ((keyFlags & 32) != 0)
                _KeyName = Streaming.readString(r, 100);

            if ((keyFlags & 64) != 0)
                AttachmentFlags = r.readByte();

            bool same = false;
            if ((keyFlags & 4) != 0)
                r.readNum();
            r.clientParm = this;
            // Any cached userFields would shadow these freshly read bytes, because UserField only
            // parses when userFields is null. That is why it is dropped unless the bytes are
            // unchanged and this is not internal use.
            _CustomFields = Streaming.readBytes(_CustomFields, r, out same);
            if (r.InternalUse == true || same == false)
            {
                this.userFields = null;
            }
        }

        public void SetPrimaryKey(int index, string value) { _KeyStr = value; }
        public string GetPrimaryKey(int index) { return _KeyStr; }
        public void SetPrimaryName(int index, string value) { _KeyName = value; }
        public string GetPrimaryName(int index) { return _KeyName; }

        public TableData() { }
        public TableData(int TableId) : base(TableId) { }
    }

    public class TableDataWithKey : TableData, IdKeyName
    {
        public TableDataWithKey() { }
        public TableDataWithKey(int TableId) : base(TableId) { }

        /// <summary>
        /// Bit 0 of AttachmentFlags stands for notes and bit 1 for documents. For example, having
        /// both gives 3. These bits are streamed only from version 3.
        /// </summary>
        public bool HasNotes { get { return (AttachmentFlags & 1) != 0; } set { AttachmentFlags = (byte)((AttachmentFlags & ~1) | (value ? 1 : 0)); } }
        public bool HasDocs { get { return (AttachmentFlags & 2) != 0; } set { AttachmentFlags = (byte)((AttachmentFlags & ~2) | (value ? 2 : 0)); } }

        public string KeyStr { get { return _KeyStr; } set { _KeyStr = value; } }
        public string KeyName { get { return _KeyName; } set { _KeyName = value; } }
        /// <summary>
        /// Returns the name of the property that carries the key, not its value.
        /// </summary>
        public string PropertyOfKeyStr { get { return "KeyStr"; } }

        /// <summary>
        /// Last modified timestamp
        /// </summary>
        public DateTime UpdatedAt { get; set; }

        /// <summary>
        /// Attachment
        /// </summary>
        public object Attachment { get; set; }
    }
}
