/*
 * Holds one category record for a company: its key, names, linked item and expense account, unit,
 * prices, sort order and a packed 16-bit flag word. It streams that record to and from a versioned
 * binary format. Version(ClientAPIVersion) picks the save version, and saveFields and loadFields
 * must handle fields in the same order and behind the same version gates. The flag word is reached
 * only through bit-mask properties. User-defined fields live either as raw bytes in _CustomFields
 * or as an unpacked TableFieldDataRow in userFields, which the UserField property builds on first
 * use. PrCategoryCacheFilter selects cached records by category type.
 */
using System;
using System.Collections.Generic;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    public class PrCategory : ITableFieldData, TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId, IdKeyName
    {
        /// <summary>
        /// Class identifier returned by ClassId and UserFieldTableId, and passed with _CompanyId
        /// whenever user-field definitions, indexes or rows are looked up.
        /// </summary>
        private const int CLASSID = 94;
        /// <summary>
        /// Unpacked user fields. This stays null until UserField, SetUserFields or loadFields fills
        /// it, and while it is null _CustomFields is the only source of user-field values.
        /// </summary>
        private TableFieldDataRow userFields;
                    
        #region Id
        private int _CompanyId;
        private short _RowNo;

        /// <summary>
        /// Takes the master's company and clears the row number, so Equals falls back to reference
        /// comparison until a row number is assigned. A null master leaves both fields unchanged.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            if (MasterEntity != null)
            {
                _CompanyId = MasterEntity.CompanyId;
                _RowNo = 0;
            }
        }

        /// <summary>
        /// Exposes the short row number as an int. The setter casts to short, so values outside
        /// -32768..32767 wrap; for example, 40000 becomes -25536.
        /// </summary>
        public int RowId
        {
            get { return _RowNo; }
            set { _RowNo = (short)value; }
        }

        #endregion

        #region "Field Defintions"
        public string _Number;
        public string _Name;
        public string _Sum;
        public string _Item;
        public string _ExpenseAccount;
        public CategoryType _CatType;
        public ItemUnit _Unit;
        /// <summary>
        /// Backing word for the bit properties below. Bit 0 holds cost recognition, bits 2-3
        /// revenue recognition, bits 4 and 10 inverted aggregation switches, bits 5-9 plain
        /// switches, bit 12 inverted Invoiceable, bit 13 Forward and bit 14 inverted ProjectOrder.
        /// </summary>
        short _Flags;
        public double _CostPrice;
        public double _SalesPrice;
        public short _Sorting;
        /// <summary>
        /// Raw packed user-field bytes as last read. saveFields writes them back unchanged when no
        /// unpacked userFields row exists.
        /// </summary>
        byte[] _CustomFields;
        #endregion

        /// <summary>
        /// The Number field is the key string; PropertyOfKeyStr names it, while KeyName returns the
        /// Name field instead.
        /// </summary>
        public string KeyStr { get { return _Number; } set { _Number = value; } }
        public string KeyName { get { return _Name; } }
        public string PropertyOfKeyStr { get { return "Number"; } }

        public DateTime UpdatedAt { get; set; }
        public bool HasNotes { get { return false; } set { } }
        public bool HasDocs { get { return false; } set { } }
        public object Attachment { get; set; }

        /// <summary>
        /// True when the category type's byte value is above 1 and the type is not Header; types
        /// with byte value 0 or 1 are never cost.
        /// </summary>
        public bool _IsCost
        {
            get
            {
                var _CatType = this._CatType;
                return ((byte)_CatType) > 1 && _CatType != CategoryType.Header;
            }
        }

        /// <summary>
        /// Stored in bit 0 only. The setter masks the value to one bit, so an enum value of 2 is
        /// stored as 0 and 3 as 1.
        /// </summary>
        public CostRecognitionType _CostRecognition
        {
            get
            {
                return (CostRecognitionType)(_Flags & 1);
            }
            set
            {
                _Flags = (short)((_Flags & (~1)) | (int)value & 1);
            }
        }
        /// <summary>
        /// Uses bits 2 and 3. The setter keeps the low two bits of the value and shifts them, so a
        /// value of 2 sets flag 8 and leaves all other bits untouched.
        /// </summary>
        public RevenueRecognitionType _RevenueRecognition
        {
            get
            {
                return (RevenueRecognitionType)((_Flags >> 2) & 3);
            }
            set
            {
                _Flags = (short)((_Flags & (~(3 << 2))) | ((int)value & 3) << 2);
            }
        }
        /// <summary>
        /// Stored inverted: a clear bit 4 means true, so a new record with zero flags reads as able
        /// to aggregate.
        /// </summary>
        public bool _CanAggregate
        {
            get
            {
                return (_Flags & 16) == 0;
            }
            set
            {
                _Flags = (short)((_Flags & (~16)) | (value ? 0 : 16));
            }
        }
        public bool _Default
        {
            get
            {
                return (_Flags & 32) != 0;
            }
            set
            {
                _Flags = (short)((_Flags & (~32)) | (value ? 32 : 0));
            }
        }
        public bool _Summation
        {
            get
            {
                return (_Flags & 64) != 0;
            }
            set
            {
                _Flags = (short)((_Flags & (~64)) | (value ? 64 : 0));
            }
        }
        public bool _AggregatePayroll
        {
            get
            {
                return (_Flags & 128) != 0;
            }
            set
            {
                _Flags = (short)((_Flags & (~128)) | (value ? 128 : 0));
            }
        }
        public bool _AggregateItem
        {
            get
            {
                return (_Flags & 256) != 0;
            }
            set
            {
                _Flags = (short)((_Flags & (~256)) | (value ? 256 : 0));
            }
        }
        public bool _AggregateEmployee
        {
            get
            {
                return (_Flags & 512) != 0;
            }
            set
            {
                _Flags = (short)((_Flags & (~512)) | (value ? 512 : 0));
            }
        }
        /// <summary>
        /// Inverted like _CanAggregate, but on bit 10: zero flags mean true.
        /// </summary>
        public bool _AggregateCategory
        {
            get
            {
                return (_Flags & 1024) == 0;
            }
            set
            {
                _Flags = (short)((_Flags & (~1024)) | (value ? 0 : 1024));
            }
        }
        /// <summary>
        /// Mask 896 is 128 + 256 + 512, so this is true when any of the payroll, item or employee
        /// aggregation bits is set.
        /// </summary>
        public bool _AutoAggregateAny { get { return (_Flags & 896) != 0; } }
        /// <summary>
        /// Inverted on bit 12: a clear bit, as on a new record, means invoiceable.
        /// </summary>
        public bool _Invoiceable
        {
            get
            {
                return (_Flags & 4096) == 0;
            }
            set
            {
                _Flags = (short)((_Flags & (~4096)) | (value ? 0 : 4096));
            }
        }
        public bool _Forward
        {
            get
            {
                return (_Flags & 8192) != 0;
            }
            set
            {
                _Flags = (short)((_Flags & (~8192)) | (value ? 8192 : 0));
            }
        }
        /// <summary>
        /// Inverted on bit 14, the highest bit used in the flag word; zero flags mean true.
        /// </summary>
        public bool _ProjectOrder
        {
            get
            {
                return (_Flags & 16384) == 0;
            }
            set
            {
                _Flags = (short)((_Flags & (~16384)) | (value ? 0 : 16384));
            }
        }
        public Type BaseEntityType()
        {
            return typeof(PrCategory);
        }
        /// <summary>
        /// Records with a row number compare by it alone, and when both row numbers are 0 only the
        /// same instance is equal. GetHashCode returns the row number, so equal records always
        /// share a hash, and all unsaved records hash to 0.
        /// </summary>
        public override bool Equals(object obj)
        {
            var m = obj as PrCategory;
            if (m != null && (m._RowNo != 0 || _RowNo != 0))
                return _RowNo == m._RowNo;
            return this == m;
        }
        public override int GetHashCode()
        {
            return _RowNo;
        }
        /// <summary>
        /// Maps the client API version to the highest save version that client reads. For example,
        /// client 79 gets 6: flags go out as a short id and prices are included, but sorting and
        /// user fields are not.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion >= 80)
                return 7;
            if (ClientAPIVersion >= 78)
                return 6;
            if (ClientAPIVersion >= 68)
                return 5;
            if (ClientAPIVersion >= 67)
                return 4;
            if (ClientAPIVersion >= 65)
                return 3;
            return 2;
        }
        public int ClassId()
        {
            return CLASSID;
        }

        /// <summary>
        /// Writes fields in the order loadFields reads them, and each version gate here must match
        /// one there. Below version 6 only the low byte of _Flags is written, so bits 8 and up
        /// (AggregateItem, AggregateEmployee, AggregateCategory, Invoiceable, Forward,
        /// ProjectOrder) are not carried.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeShortId(_RowNo, w);
            w.write(_Number);
            w.write(_Name);
            w.write(_Sum);
            if (SaveVersion >= 6)
                StreamingManager.writeShortId(_Flags, w);
            else
                w.writeByte((byte)_Flags);
            w.writeByte((byte)_CatType);
            Streaming.writeString(_Item, w);
            Streaming.writeString(_ExpenseAccount, w);
            w.writeByte((byte)_Unit);
            if (SaveVersion >= 5)
            {
                Streaming.writeMoney(_CostPrice, w);
                Streaming.writeMoney(_SalesPrice, w);
            }
            if (SaveVersion >= 7)
            {
                Streaming.writeNum(_Sorting, w);
                // Takes the writer's company before packing, because UserFieldDef looks up
                // definitions by _CompanyId.
                _CompanyId = w.CompanyId;
                if (userFields != null)
                {
                    // An unpacked row is packed afresh against the current definitions. A null
                    // result is written as a single zero byte, and the packed buffer is released
                    // once it has been written.
                    var buf = userFields.PackFieldsInStreamingManager(UserFieldDef());
                    if (buf != null)
                    {
                        w.writeBytes(buf);
                        buf.Release();
                    }
                    else
                        w.writeByte0();
                }
                else
                    Streaming.writeBytes(_CustomFields, w); 
            }
        }

        /// <summary>
        /// Reads a record written by saveFields with versions 2 through 7; any other version goes
        /// to VersionException.Exit. The company comes from the reader. The cached record with the
        /// same company and row number, or this instance when none is cached, is passed to the
        /// string and byte readers as the prior value.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 2 || SavedWithVersion > 7)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _RowNo = StreamingManager.readShortId(r);
            var obj = (PrCategory)Company.GetRecordFromCache(_CompanyId, typeof(PrCategory), _RowNo) ?? this;
            _Number = Streaming.readString(r, obj._Number, 10);
            _Name = Streaming.readString(r, obj._Name, 40);
            _Sum = Streaming.readString(r, obj._Sum, 50);
            if (SavedWithVersion >= 6)
                _Flags = StreamingManager.readShortId(r);
            else
            {
                // Old formats hold only the low eight flag bits, so bits 10, 12 and 14 read as
                // clear. That makes the inverted AggregateCategory, Invoiceable and ProjectOrder
                // read true.
                _Flags = r.readByte();
            }
            _CatType = (CategoryType)r.readByte();
            _Item = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvItem));
            _ExpenseAccount = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLAccount));
            _Unit = (ItemUnit)r.readByte();
            // Below version 5 the prices are not read and keep whatever this instance already
            // held; the same holds for sorting and user fields below version 7.
            if (SavedWithVersion >= 5)
            {
                _CostPrice = Streaming.readMoney32Null(r);
                _SalesPrice = Streaming.readMoney32Null(r);
            }
            if (SavedWithVersion >= 7)
            {
                _Sorting = Streaming.readNum16Null(r);
                bool same;
                // If the bytes equal those of the cached record, its already unpacked user
                // fields are shared too. Any other case forces a re-unpack from _CustomFields.
                _CustomFields = Streaming.readBytes(obj._CustomFields, r, out same);
                if (same && !r.InternalUse)
                    this.userFields = obj.userFields;
                else
                    this.userFields = null;
            }
        }

        #region IdKey

        /// <summary>
        /// Returns the unpacked value at the index, unpacking _CustomFields on first use. With
        /// neither an unpacked row nor raw bytes it returns null without creating a row.
        /// </summary>
        public object GetUserFieldIdx(int index)
        {
			if (userFields == null)
				return _CustomFields != null ? UserField[index] : null;
            return userFields[index];
        }

        /// <summary>
        /// Each typed getter hands the helper the unpacked row if there is one. Otherwise it
        /// unpacks through UserField when raw bytes exist, or passes null when they do not, leaving
        /// the empty case to the helper.
        /// </summary>
        public Int64 GetUserFieldInt64(int index)
        {
            return TableFieldDataRowBase._getInt64(userFields ?? (_CustomFields == null ? null : UserField), index);
        }
        public DateTime GetUserFieldDateTime(int index)
        {
            return TableFieldDataRowBase._getDateTime(userFields ?? (_CustomFields == null ? null : UserField), index);
        }
        public DateTime? GetUserFieldDateTimeNull(int index)
        {
            return TableFieldDataRowBase._getDateTimeNull(userFields ?? (_CustomFields == null ? null : UserField), index);
        }
        public Double GetUserFieldDouble(int index)
        {
            return TableFieldDataRowBase._getDouble(userFields ?? (_CustomFields == null ? null : UserField), index);
        }
        public Single GetUserFieldSingle(int index)
        {
            return TableFieldDataRowBase._getSingle(userFields ?? (_CustomFields == null ? null : UserField), index);
        }
        public Boolean GetUserFieldBoolean(int index)
        {
            return TableFieldDataRowBase._getBoolean(userFields ?? (_CustomFields == null ? null : UserField), index);
        }
        public String GetUserFieldString(int index)
        {
            return TableFieldDataRowBase._getString(userFields ?? (_CustomFields == null ? null : UserField), index);
        }

        /// <summary>
        /// Name-based accessors resolve the index through GetUserFieldIndex for this company and
        /// class, then use the index overloads.
        /// </summary>
        public Int64 GetUserFieldInt64(String Name)
        {
            return GetUserFieldInt64(GetUserFieldIndex(Name));
        }
        public DateTime GetUserFieldDateTime(String Name)
        {
            return GetUserFieldDateTime(GetUserFieldIndex(Name));
        }
        public DateTime? GetUserFieldDateTimeNull(String Name)
        {
            return GetUserFieldDateTimeNull(GetUserFieldIndex(Name));
        }
        public Double GetUserFieldDouble(String Name)
        {
            return GetUserFieldDouble(GetUserFieldIndex(Name));
        }
        public Single GetUserFieldSingle(String Name)
        {
            return GetUserFieldSingle(GetUserFieldIndex(Name));
        }
        public Boolean GetUserFieldBoolean(String Name)
        {
            return GetUserFieldBoolean(GetUserFieldIndex(Name));
        }
        public String GetUserFieldString(String Name)
        {
            return GetUserFieldString(GetUserFieldIndex(Name));
        }



        public void SetUserFieldInt64(String Name, Int64 value)
        {
            SetUserFieldInt64(GetUserFieldIndex(Name), value);
        }
        public void SetUserFieldDateTime(String Name, DateTime value)
        {
            SetUserFieldDateTime(GetUserFieldIndex(Name), value);
        }
        public void SetUserFieldDateTimeNull(String Name, DateTime? value)
        {
            SetUserFieldDateTimeNull(GetUserFieldIndex(Name), value);
        }
        public void SetUserFieldDouble(String Name, Double value)
        {
            SetUserFieldDouble(GetUserFieldIndex(Name), value);
        }
        public void SetUserFieldSingle(String Name, Single value)
        {
            SetUserFieldSingle(GetUserFieldIndex(Name), value);
        }
        public void SetUserFieldBoolean(String Name, Boolean value)
        {
            SetUserFieldBoolean(GetUserFieldIndex(Name), value);
        }
        public void SetUserFieldString(String Name, String value)
        {
            SetUserFieldString(GetUserFieldIndex(Name), value);
        }


        /// <summary>
        /// The index setters avoid building a row for a default value. With no unpacked row and no
        /// raw bytes, setting 0 (or MinValue, null, false or an empty string in the sibling
        /// setters) does nothing. Any other value unpacks through UserField and is stored there.
        /// </summary>
        public void SetUserFieldInt64(int index, Int64 value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0 || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldDateTime(int index, DateTime value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != DateTime.MinValue || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldDateTimeNull(int index, DateTime? value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value.HasValue || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldDouble(int index, Double value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0d || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldSingle(int index, Single value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0f || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldBoolean(int index, Boolean value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldString(int index, String value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (!String.IsNullOrEmpty(value) || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public int UserFieldTableId()
        {
            return CLASSID;
        }

        /// <summary>
        /// Definitions are keyed by _CompanyId and CLASSID, so the company must be set before
        /// packing fields or resolving names.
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
        /// Unlike the typed getters, this goes through UserField and so builds an unpacked row even
        /// when no raw bytes exist; SetUserField and SetUserFieldIdx do the same.
        /// </summary>
        public Object GetUserField(string Name)
        {
            return TableField.GetUserField(_CompanyId, CLASSID, UserField, Name);
        }

        public bool SetUserField(string Name, Object value)
        {
            return TableField.SetUserField(_CompanyId, CLASSID, UserField, Name, value);
        }

        public void SetUserFieldIdx(int index, object value)
        {
            UserField[index] = value;
        }

        public IEnumerable<Torlatec.Script.parser.UserDefinedField> UserFields {
            get {
                return UserFieldDef();
            }
        }
         
        #endregion
        
        /// <summary>
        /// Replaces the unpacked row with one built from the given values. _CustomFields is left as
        /// it is, and a version 7 save writes the new row instead of those bytes.
        /// </summary>
        public void SetUserFields(Object[] Values)
        {
            userFields = new TableFieldDataRow(Values);
        }
        /// <summary>
        /// Unpacks _CustomFields for this company and class on the first read and keeps the result.
        /// Assigning null makes the next read unpack the raw bytes again.
        /// </summary>
        public TableFieldDataRow UserField
        {
            get
            {
                return userFields ?? (userFields = new TableFieldDataRow(_CustomFields, _CompanyId, CLASSID));
            }
            set
            {
                userFields = value;
            }
        }
        
        
        /// <summary>
        /// The setter only takes effect while the id is still 0, whereas SetMaster, loadFields and
        /// saveFields assign the field directly.
        /// </summary>
        public int CompanyId
        {
            get 
            {
                return _CompanyId;
            }
            set
            {
                if (_CompanyId == 0)
                    _CompanyId = value;
            }
        }
    
    }

    /// <summary>
    /// Keeps only cached records whose category type equals the value given at construction; each
    /// record is cast to PrCategory.
    /// </summary>
    public class PrCategoryCacheFilter : SQLCacheFilter
    {
        readonly CategoryType FilterValue;
        public PrCategoryCacheFilter(SQLCache cache, CategoryType FilterValue) : base (cache)
        {
            this.FilterValue = FilterValue;
        }

        public override bool IsValid(object rec)
        {
            return ((PrCategory)rec)._CatType == FilterValue;
        }
    }
}
