/*
 * Two data-model entities, an inventory variant row and a warehouse, that write themselves to and
 * read themselves from a versioned binary stream, and give typed access to company-defined user
 * fields. The variant row writes some values only when they differ from the record streamed just
 * before it, using the writer's and reader's clientParm as the shared "previous record". The
 * warehouse writes all of its values each time, and when loading it uses the company cache's
 * record with the same row number as the earlier value. Both hold user fields as raw bytes, parsed
 * lazily into a TableFieldDataRow on first use. The warehouse also caches its sorted locations,
 * loaded either synchronously or through a shared asynchronous task.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZenmeTor.Service;
using ZenmeTor.System;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.Common.Utility;
using static Torlatec.Script.parser;

namespace Torlatec.DataModel
{
    public partial class InvVariantDetail : TorlatecBaseEntity, TorlatecStreamableEntity, ITableFieldData, IRowId, IdKey
    {
        /// <summary>
        /// Used both as the streaming class id returned by ClassId and as the table id for looking
        /// up user-field definitions.
        /// </summary>
        public const int CLASSID = 156;

        /// <summary>
        /// Parsed user-field row. When non-null it takes precedence over _CustomFields for reads,
        /// writes and saving.
        /// </summary>
        TableFieldDataRow userFields;
        int _CompanyId;
        byte _Flags;
        public string _Variant1;
        public string _Variant2;
        public string _Variant3;
        public string _Variant4;
        public string _Variant5;
        public string _Item;
        public string _EAN;
        public double _CostPrice;
        public int _Photo;
        /// <summary>
        /// Row id. It is streamed only from format 4 on, and RowId exposes it.
        /// </summary>
        internal int _Variant;
        byte[] _CustomFields;

        public InvVariantDetail() { }

        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
        }

        public Type BaseEntityType() { return typeof(InvVariantDetail); }

        /// <summary>
        /// Two rows with an item code are equal when the item and all five variant codes match,
        /// e.g. "A1"/"red"/null against "A1"/"red"/null. Only the other object's item is checked
        /// here; without one, equality falls back to reference identity.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as InvVariantDetail;
            if (other != null && Streaming.HasValue(other._Item))
                return _Item == other._Item && _Variant1 == other._Variant1 && _Variant2 == other._Variant2 &&
                       _Variant3 == other._Variant3 && _Variant4 == other._Variant4 && _Variant5 == other._Variant5;
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            // Built from the same six fields Equals compares, so rows with equal keys get equal
            // hash codes.
            return Util.GetHashCode(_Item) * Util.GetHashCode(_Variant1) * Util.GetHashCode(_Variant2) *
                   Util.GetHashCode(_Variant3) * Util.GetHashCode(_Variant4) * Util.GetHashCode(_Variant5);
        }

        public int RowId { get { return _Variant; } }

        /// <summary>
        /// Maps the client API version to a stream format, e.g. 80 gives 3 and 50 gives 1. Format 3
        /// adds the variant count byte, and format 4 adds the row id and photo.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion >= 86)
                return 4;
            if (ClientAPIVersion >= 77)
                return 3;
            if (ClientAPIVersion >= 54)
                return 2;
            return 1;
        }

        public int ClassId() { return CLASSID; }

        /// <summary>
        /// Flag bits: 1 means the item differs from the previous streamed record, 2 means _Flags
        /// differs, 4 means a cost price is present, 8 means user fields are present and 16 means a
        /// photo is present. With no previous record, bits 1 and 2 are both set, so the reader
        /// never needs a previous record for the first row.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            int flags;
            var prev = w.clientParm as InvVariantDetail;
            if (prev != null)
            {
                flags = 0;
                if (_Item != prev._Item)
                    flags |= 1;
                if (_Flags != prev._Flags)
                    flags |= 2;
            }
            else
                flags = 3;
            // Must happen before the next record is written; loadFields sets r.clientParm in the
            // same order, so both sides compare against the same previous record.
            w.clientParm = this;

            if (Streaming.HasValue(_CostPrice))
                flags |= 4;
            // The photo is written only from format 4 on, so older readers never meet bit 16.
            if (Streaming.HasValue(_Photo) && SaveVersion >= 4)
                flags |= 16;
            if (_CustomFields != null || userFields != null)
                flags |= 8;

            w.writeByte((byte)flags);
            // The row id comes right after the flag byte, which is where loadFields reads it.
            if (SaveVersion >= 4)
                w.writeNum(_Variant);
            if ((flags & 1) != 0)
                Streaming.writeString(_Item, w);

            // From format 3 on, only the variant codes up to the last non-null one are written.
            // For example, Variant1 "red", Variant2 null and Variant3 "L" give a count of 3, and
            // Variant2 goes out as a null string.
            int variantCount;
            if (_Variant5 != null)
                variantCount = 5;
            else if (_Variant4 != null)
                variantCount = 4;
            else if (_Variant3 != null)
                variantCount = 3;
            else if (_Variant2 != null)
                variantCount = 2;
            else if (_Variant1 != null)
                variantCount = 1;
            else
                variantCount = 0;
            // Before format 3 no count is written and exactly two codes follow. A row with
            // Variant3 "L" saved as format 2 loses Variant3.
            if (SaveVersion >= 3)
                w.write((byte)variantCount);
            else
                variantCount = 2;
            if (variantCount >= 1)
                Streaming.writeString(_Variant1, w);
            if (variantCount >= 2)
                Streaming.writeString(_Variant2, w);
            if (variantCount >= 3)
                Streaming.writeString(_Variant3, w);
            if (variantCount >= 4)
                Streaming.writeString(_Variant4, w);
            if (variantCount >= 5)
                Streaming.writeString(_Variant5, w);

            // The EAN is written for every record, whatever the flags say.
            Streaming.writeString(_EAN, w);
            if ((flags & 2) != 0)
                Streaming.writeNum(_Flags, w);
            if ((flags & 4) != 0)
                Streaming.writeMoneyNotNull(_CostPrice, w);
            if ((flags & 16) != 0)
                w.writeNum(_Photo);
            if ((flags & 8) != 0)
            {
                // Set from the writer first because UserFieldDef looks up definitions by company
                // id.
                _CompanyId = w.CompanyId;
                // Packs the parsed row when there is one, then releases the packed buffer after
                // writing it. With no parsed row, or when packing yields nothing, the raw bytes
                // are written instead.
                var packed = userFields?.PackFieldsInStreamingManager(UserFieldDef());
                if (packed != null)
                {
                    w.writeBytes(packed);
                    packed.Release();
                }
                else
                    Streaming.writeBytes(_CustomFields, w);
            }
        }

        /// <summary>
        /// Accepts formats 1 to 4; any other value goes to VersionException.Exit.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 1 || SavedWithVersion > 4)
                VersionException.Exit(this, SavedWithVersion);

            _CompanyId = r.CompanyId;
            // The previous record is read before clientParm is replaced. Its item and _Flags are
            // copied whenever bits 1 and 2 are clear, so a record with either bit clear needs a
            // preceding record in the same stream.
            var prev = r.clientParm as InvVariantDetail;
            r.clientParm = this;

            int flags = r.readByte();
            if (SavedWithVersion >= 4)
                _Variant = (int)r.readNum();

            if ((flags & 1) != 0)
                _Item = Streaming.ReadKeyStr(r, typeof(InvItem));
            else
                _Item = prev._Item;

            // All five codes are cleared first, so codes beyond the streamed count are null rather
            // than values left over from before.
            _Variant1 = _Variant2 = _Variant3 = _Variant4 = _Variant5 = null;
            int variantCount = SavedWithVersion >= 3 ? r.readByte() : 2;
            if (variantCount >= 1)
                _Variant1 = Streaming.ReadKeyStr(r, typeof(InvVariant1));
            if (variantCount >= 2)
                _Variant2 = Streaming.ReadKeyStr(r, typeof(InvVariant2));
            if (variantCount >= 3)
                _Variant3 = Streaming.ReadKeyStr(r, typeof(InvVariant3));
            if (variantCount >= 4)
                _Variant4 = Streaming.ReadKeyStr(r, typeof(InvVariant4));
            if (variantCount >= 5)
                _Variant5 = Streaming.ReadKeyStr(r, typeof(InvVariant5));

            _EAN = Streaming.readStringClientOrg(r, _EAN, 20);

            if ((flags & 2) != 0)
                _Flags = Streaming.readByteNull(r);
            else
                _Flags = prev._Flags;

            // The writer sets bit 4 only when a cost price has a value, so a missing bit means
            // zero.
            if ((flags & 4) != 0)
                _CostPrice = Streaming.readMoney32(r);
            else
                _CostPrice = 0d;

            // Likewise, a missing bit 16 means no photo, stored as 0.
            if ((flags & 16) != 0)
                _Photo = (int)r.readNum();
            else
                _Photo = 0;

            if ((flags & 8) != 0)
            {
                bool same;
                _CustomFields = Streaming.readBytes(_CustomFields, r, out same);
                // A parsed row is kept only when the bytes are unchanged outside internal use. Otherwise
                // it is dropped, so the next access reparses the new bytes.
                if (r.InternalUse || !same)
                    userFields = null;
            }
            else
            {
                // Without bit 8 both the bytes and any parsed row are dropped, so the row has no
                // user fields.
                _CustomFields = null;
                userFields = null;
            }
        }

        /// <summary>
        /// Prefers the parsed row, then parses the raw bytes through UserField, which caches the
        /// result. With neither, it returns null without creating a row.
        /// </summary>
        public object GetUserFieldIdx(int index)
        {
            if (userFields != null)
                return userFields[index];
            if (_CustomFields != null)
                return UserField[index];
            return null;
        }

        /// <summary>
        /// Null when there is neither a parsed row nor raw bytes; the typed getters below pass that
        /// null to the TableFieldDataRowBase helpers.
        /// </summary>
        TableFieldDataRow CurrentUserFields { get { return userFields ?? (_CustomFields == null ? null : UserField); } }

        public long GetUserFieldInt64(int index) { return TableFieldDataRowBase._getInt64(CurrentUserFields, index); }
        public DateTime GetUserFieldDateTime(int index) { return TableFieldDataRowBase._getDateTime(CurrentUserFields, index); }
        public DateTime? GetUserFieldDateTimeNull(int index) { return TableFieldDataRowBase._getDateTimeNull(CurrentUserFields, index); }
        public double GetUserFieldDouble(int index) { return TableFieldDataRowBase._getDouble(CurrentUserFields, index); }
        public float GetUserFieldSingle(int index) { return TableFieldDataRowBase._getSingle(CurrentUserFields, index); }
        public bool GetUserFieldBoolean(int index) { return TableFieldDataRowBase._getBoolean(CurrentUserFields, index); }
        public string GetUserFieldString(int index) { return TableFieldDataRowBase._getString(CurrentUserFields, index); }

        /// <summary>
        /// The name overloads resolve the index from the company's field definitions and then
        /// delegate to the index overloads.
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
        /// With no row and no bytes, writing the type's default (0 here) is skipped, so no empty
        /// row is created. For example, SetUserFieldInt64(2, 0) on a fresh row does nothing, while
        /// SetUserFieldInt64(2, 5) parses or creates a row through UserField.
        /// </summary>
        public void SetUserFieldInt64(int index, long value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0L || _CustomFields != null)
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

        public void SetUserFieldDouble(int index, double value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0d || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public void SetUserFieldSingle(int index, float value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0f || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public void SetUserFieldBoolean(int index, bool value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public void SetUserFieldString(int index, string value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (!string.IsNullOrEmpty(value) || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public int UserFieldTableId() { return CLASSID; }
        /// <summary>
        /// Definitions depend on _CompanyId, so the company id must be set before the definitions
        /// are used.
        /// </summary>
        public TableField[] UserFieldDef() { return TableFieldDataRow.GetFieldDef(_CompanyId, CLASSID); }
        public int GetUserFieldIndex(string Name) { return TableField.GetUserFieldIndex(_CompanyId, CLASSID, Name); }
        public object GetUserField(string Name) { return TableField.GetUserField(_CompanyId, CLASSID, UserField, Name); }
        public bool SetUserField(string Name, object value) { return TableField.SetUserField(_CompanyId, CLASSID, UserField, Name, value); }
        public void SetUserFieldIdx(int index, object value) { UserField[index] = value; }

        public IEnumerable<UserDefinedField> UserFields { get { return UserFieldDef(); } }

        /// <summary>
        /// Replaces the user fields with a row built from the values and drops the raw bytes, so
        /// the next save packs this row.
        /// </summary>
        public void SetUserFields(object[] Values)
        {
            userFields = new TableFieldDataRow(Values);
            _CustomFields = null;
        }

        /// <summary>
        /// The getter parses _CustomFields into a row on first use and then drops the bytes, so
        /// later reads and saves use the row. The setter replaces the row and leaves _CustomFields
        /// unchanged.
        /// </summary>
        public TableFieldDataRow UserField
        {
            get
            {
                if (userFields == null)
                {
                    userFields = new TableFieldDataRow(_CustomFields, _CompanyId, CLASSID);
                    _CustomFields = null;
                }
                return userFields;
            }
            set { userFields = value; }
        }

        /// <summary>
        /// Joins the item and variant codes with semicolons; string.Format renders null as empty,
        /// so "A1", "red", null, "L", null, null gives "A1;red;;L;;".
        /// </summary>
        static public string CreateKey(string Item, string Variant1, string Variant2, string Variant3, string Variant4, string Variant5)
        {
            return string.Format("{0};{1};{2};{3};{4};{5}", Item, Variant1, Variant2, Variant3, Variant4, Variant5);
        }

        static public string CreateKey(IVariant rec)
        {
            return string.Format("{0};{1};{2};{3};{4};{5}", rec.Item, rec.Variant1, rec.Variant2, rec.Variant3, rec.Variant4, rec.Variant5);
        }

        /// <summary>
        /// The key is always derived from the fields, which is why the KeyStr setter ignores its
        /// value.
        /// </summary>
        public string KeyName { get { return KeyStr; } }
        public string PropertyOfKeyStr { get { return "Item"; } }
        /// <summary>
        /// These members return fixed values, and their setters discard what they are given.
        /// </summary>
        public DateTime UpdatedAt { get { return DateTime.MinValue; } set { } }
        public bool HasNotes { get { return false; } set { } }
        public bool HasDocs { get { return false; } set { } }
        public object Attachment { get { return null; } set { } }

        public string KeyStr
        {
            get { return CreateKey(_Item, _Variant1, _Variant2, _Variant3, _Variant4, _Variant5); }
            set { }
        }

        /// <summary>
        /// The company id can be set through this property only while it is still 0; later values
        /// are ignored. SetMaster, saveFields and loadFields write the field directly.
        /// </summary>
        public int CompanyId
        {
            get { return _CompanyId; }
            set
            {
                if (_CompanyId == 0)
                    _CompanyId = value;
            }
        }
    }


    public partial class InvWarehouse : ITableFieldData, TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId, IdKeyName
    {
        const int CLASSID = 132; // don't change this

        TableFieldDataRow userFields;
        int _CompanyId;
        /// <summary>
        /// Row number held as a short; the RowId setter truncates, so 70000 becomes 4464.
        /// </summary>
        short _RowNo;
        public string _Warehouse;
        public string _Name;
        public WarehouseType _UseFor;
        public int _Sorting;
        byte[] _CustomFields;

        public InvWarehouse() { }

        /// <summary>
        /// A null master is ignored. Otherwise the row takes the master's company id, and its row
        /// number is reset to 0.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            if (MasterEntity != null)
            {
                _CompanyId = MasterEntity.CompanyId;
                _RowNo = 0;
            }
        }

        public int RowId { get { return _RowNo; } set { _RowNo = (short)value; } }
        public string KeyStr { get { return _Warehouse; } set { _Warehouse = value; } }
        public string KeyName { get { return _Name; } }
        public string PropertyOfKeyStr { get { return "Warehouse"; } }
        public DateTime UpdatedAt { get; set; }
        public bool HasNotes { get { return false; } set { } }
        public bool HasDocs { get { return false; } set { } }
        public object Attachment { get; set; }

        public Type BaseEntityType() { return typeof(InvWarehouse); }

        /// <summary>
        /// When either row number is non-zero, the rows are compared by row number, so rows 5 and 5
        /// are equal. Two rows that are both 0 are equal only when they are the same object.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as InvWarehouse;
            if (other != null && (other._RowNo != 0 || _RowNo != 0))
                return _RowNo == other._RowNo;
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode() { return _RowNo; }

        /// <summary>
        /// Format 2 adds the sorting value and format 3 adds user fields; e.g. client version 70
        /// gives 2.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion >= 77)
                return 3;
            if (ClientAPIVersion >= 68)
                return 2;
            return 1;
        }

        public int ClassId() { return CLASSID; }

        /// <summary>
        /// Unlike the variant row, nothing depends on a previous record: every field is written
        /// each time, in the order loadFields reads them.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeShortId(_RowNo, w);
            Streaming.writeString(_Warehouse, w);
            Streaming.writeString(_Name, w);
            w.write((byte)_UseFor);
            if (SaveVersion >= 2)
                Streaming.writeNum(_Sorting, w);

            // Set from the writer before UserFieldDef, which looks up definitions by company id.
            _CompanyId = w.CompanyId;
            // A parsed row takes precedence over the raw bytes. When packing yields nothing,
            // writeByte0 is written in place of the bytes.
            if (SaveVersion >= 3 && userFields != null)
            {
                var packed = userFields.PackFieldsInStreamingManager(UserFieldDef());
                if (packed != null)
                {
                    w.writeBytes(packed);
                    packed.Release();
                }
                else
                    w.writeByte0();
            }
            else if (SaveVersion >= 3)
                Streaming.writeBytes(_CustomFields, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 1 || SavedWithVersion > 3)
                VersionException.Exit(this, SavedWithVersion);

            _CompanyId = r.CompanyId;
            _RowNo = StreamingManager.readShortId(r);
            // The record with the same row number in the company cache, or this object when none
            // is cached, supplies the earlier values passed to the readString and readBytes calls
            // below.
            var cached = (InvWarehouse)Company.GetRecordFromCache(_CompanyId, typeof(InvWarehouse), _RowNo) ?? this;

            _Warehouse = Streaming.readString(r, cached._Warehouse, 10);
            _Name = Streaming.readString(r, cached._Name, 40);
            _UseFor = (WarehouseType)r.readByte();
            if (SavedWithVersion >= 2)
                _Sorting = Streaming.readNum16Null(r);
            if (SavedWithVersion >= 3)
            {
                bool unchanged;
                _CustomFields = Streaming.readBytes(cached._CustomFields, r, out unchanged);
                // The cached record's parsed row is shared only when the bytes are unchanged and
                // the read is not for internal use. Otherwise the row is cleared, and the new
                // bytes are parsed on the next access.
                if (unchanged && !r.InternalUse)
                    userFields = cached.userFields;
                else
                    userFields = null;
            }
        }

        public object GetUserFieldIdx(int index)
        {
            if (userFields != null)
                return userFields[index];
            if (_CustomFields != null)
                return UserField[index];
            return null;
        }

        TableFieldDataRow CurrentUserFields { get { return userFields ?? (_CustomFields == null ? null : UserField); } }

        public long GetUserFieldInt64(int index) { return TableFieldDataRowBase._getInt64(CurrentUserFields, index); }
        public DateTime GetUserFieldDateTime(int index) { return TableFieldDataRowBase._getDateTime(CurrentUserFields, index); }
        public DateTime? GetUserFieldDateTimeNull(int index) { return TableFieldDataRowBase._getDateTimeNull(CurrentUserFields, index); }
        public double GetUserFieldDouble(int index) { return TableFieldDataRowBase._getDouble(CurrentUserFields, index); }
        public float GetUserFieldSingle(int index) { return TableFieldDataRowBase._getSingle(CurrentUserFields, index); }
        public bool GetUserFieldBoolean(int index) { return TableFieldDataRowBase._getBoolean(CurrentUserFields, index); }
        public string GetUserFieldString(int index) { return TableFieldDataRowBase._getString(CurrentUserFields, index); }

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

        public void SetUserFieldInt64(int index, long value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0L || _CustomFields != null)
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

        public void SetUserFieldDouble(int index, double value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0d || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public void SetUserFieldSingle(int index, float value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0f || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public void SetUserFieldBoolean(int index, bool value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public void SetUserFieldString(int index, string value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (!string.IsNullOrEmpty(value) || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public int UserFieldTableId() { return CLASSID; }
        public TableField[] UserFieldDef() { return TableFieldDataRow.GetFieldDef(_CompanyId, CLASSID); }
        public int GetUserFieldIndex(string Name) { return TableField.GetUserFieldIndex(_CompanyId, CLASSID, Name); }
        public object GetUserField(string Name) { return TableField.GetUserField(_CompanyId, CLASSID, UserField, Name); }
        public bool SetUserField(string Name, object value) { return TableField.SetUserField(_CompanyId, CLASSID, UserField, Name, value); }
        public void SetUserFieldIdx(int index, object value) { UserField[index] = value; }

        public IEnumerable<UserDefinedField> UserFields { get { return UserFieldDef(); } }

        /// <summary>
        /// Keeps _CustomFields; the parsed row still takes precedence for reads and for saving.
        /// </summary>
        public void SetUserFields(object[] Values)
        {
            userFields = new TableFieldDataRow(Values);
        }

        public TableFieldDataRow UserField
        {
            // Parses the raw bytes into a row on first use and caches it. Unlike the variant row,
            // the bytes are kept.
            get { return userFields ?? (userFields = new TableFieldDataRow(_CustomFields, _CompanyId, CLASSID)); }
            set { userFields = value; }
        }

        public int CompanyId
        {
            get { return _CompanyId; }
            set
            {
                if (_CompanyId == 0)
                    _CompanyId = value;
            }
        }

        #region Locations
        // caching systems
        IEnumerable<InvLocationClient> _Locations;
        /// <summary>
        /// Non-null only while an asynchronous load started by LoadLocations is running; IsLoading
        /// reports this.
        /// </summary>
        TaskCompletionSource<IEnumerable<InvLocationClient>> tcs;

        public IEnumerable<InvLocationClient> Locations { get { return _Locations; } set { _Locations = value; } }

        // Caching methods
        public bool IsLoading() { return tcs != null; }

        /// <summary>
        /// If no locations are cached, they are queried synchronously for this warehouse, sorted by
        /// key and stored. The lookup then runs Find over the sorted array. It returns null when
        /// the company or the global session is missing, when _Locations is not an array (for
        /// example a list set through Locations), or when the id is not found.
        /// </summary>
        public InvLocationClient FindLocation(string Id)
        {
            if (_Locations is null)
            {
                var comp = Company.Get(this._CompanyId);
                if (comp == null || Session.GlobalSession == null)
                    return null;
                var locationRowType = comp.CreateUserType<InvLocationClient>();
                var api = new QueryAPI(Session.GlobalSession, comp);
                // Blocks the calling thread until the query completes.
                var objs = api.Query(locationRowType, new InvWarehouse[] { this }, null).GetAwaiter().GetResult();
                _Locations = objs;
                if (objs != null)
                    Array.Sort(objs as InvLocationClient[], SQLCache.KeyStrSorter);
            }
            var sortedList = _Locations as IdKey[];
            if (sortedList != null)
            {
                var rowNo = SQLCacheTemplate<IdKey>.Find(Id, sortedList, sortedList.Length);
                if (rowNo >= 0)
                    return (InvLocationClient)sortedList[rowNo];
            }
            return null;
        }

        /// <summary>
        /// A caller that arrives while a load is running gets the same task. When locations are
        /// already cached, a completed task is returned and tcs is left unset. Otherwise the query
        /// starts, and on success its results are sorted, stored and returned.
        /// </summary>
        public Task<IEnumerable<InvLocationClient>> LoadLocations(QueryAPI qapi)
        {
            var t = tcs;
            if (t != null)
                return t.Task;

            t = new TaskCompletionSource<IEnumerable<InvLocationClient>>();
            if (_Locations != null)
                t.TrySetResult(_Locations);
            else
            {
                // Stored before the query starts, so a second call made during the query shares
                // this task instead of starting another.
                this.tcs = t;
                var locationRowType = qapi.CompanyEntity.CreateUserType<InvLocationClient>();
                qapi.Query(locationRowType, new InvWarehouse[] { this }, null).ContinueWith(x =>
                {
                    if (x.IsFaulted || x.IsCanceled)
                    {
                        // Clearing tcs on failure or cancellation leaves _Locations null, so the
                        // next call starts a new query.
                        tcs = null;
                        if (x.IsFaulted)
                            t.TrySetException(x.Exception.InnerExceptions);
                        else
                            t.TrySetCanceled();
                        return;
                    }
                    var items = x.Result;
                    if (items != null)
                        Array.Sort(items, SQLCache.KeyStrSorter);
                    _Locations = items;
                    // Cleared before the result is set, so any continuation that runs when the
                    // task completes sees IsLoading return false.
                    tcs = null;
                    t.TrySetResult(items);
                });
            }
            return t.Task;
        }
        #endregion
    }
}
