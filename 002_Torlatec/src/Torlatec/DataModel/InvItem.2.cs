using System;
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.Common.Utility;
using Torlatec.DataModel;
namespace Torlatec.DataModel
{
    public class InvItemNameGroup : TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId, IdKeyName
    {
        int _CompanyId;
        short _RowNo;
        public string _Name;
        public Language _Language;
        byte _Flags;
        byte AttachmentFlags;
            
        public int RowId
        {
            get { return _RowNo; }
            // Row numbers are kept as a short, so a value outside -32768..32767 is truncated on
            // assignment.
            set { _RowNo = (short)value; }
        }
                
        public string KeyStr { 
            get { return _Name; }
            set { _Name = value;}
        }
        public string PropertyOfKeyStr { get { return "Name"; } }
        public DateTime UpdatedAt { get; set; } 
        public bool HasNotes
        {
            get { return (AttachmentFlags & 1) != 0; }
            set { AttachmentFlags = (byte)((AttachmentFlags & ~1) | (value ? 1 : 0)); }
        }

        public bool HasDocs
        {
            get { return (AttachmentFlags & 2) != 0; }
            set { AttachmentFlags = (byte)((AttachmentFlags & ~2) | (value ? 2 : 0)); }
        }

        public object Attachment { get; set; }
        
        public Type BaseEntityType()
        {
            return typeof(InvItemNameGroup);
        }

        public override bool Equals(object obj)
        {
             InvItemNameGroup obj2 = obj as InvItemNameGroup;
             if(obj2 != null) {
                 // Two rows count as equal by row number only when at least one of them has a row
                 // number. If both are 0 (rows not yet saved), equality falls back to reference
                 // identity.
                 if( (obj2._RowNo != 0 || this._RowNo != 0)) {
                     return this._RowNo == obj2._RowNo;
                 }
             }
            return (this == obj2);
        }

        public override int GetHashCode()
        {
            // Consistent with Equals: rows with the same row number hash the same. All unsaved
            // rows share hash 0.
            return this._RowNo;
        }

        public int Version(int ClientAPIVersion)
        {
            return 1;
        }

        public int ClassId()
        {
            return 161;
        }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeShortId(_RowNo, w);
            Streaming.writeString(_Name, w);
            // Flags and attachment bits share one byte: _Flags keeps the low 6 bits,
            // AttachmentFlags the top 2 (HasNotes at 0x40, HasDocs at 0x80). A flag value of 0x40
            // or more would overlap the attachment bits.
            w.writeByte((byte)(_Flags | (AttachmentFlags << 6)));
            w.writeByte((byte)_Language);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1) 
                VersionException.Exit(this, SavedWithVersion);
            this._CompanyId = r.CompanyId;
            _RowNo = StreamingManager.readShortId(r);
            // The cached record with the same row number is passed to readString, so a name from
            // an earlier load of this row can be reused. When the row is not cached, this record's
            // own current name is used instead.
            var x = (InvItemNameGroup)Company.GetRecordFromCache(_CompanyId, typeof(InvItemNameGroup), _RowNo) ?? this;
            // The name is read with a limit of 30 characters.
            this._Name = Streaming.readString(r, x._Name, 30);
            var flags = r.readByte();
            // Splits the shared byte the same way saveFields packed it: the low 6 bits are flags,
            // the top 2 are HasNotes and HasDocs.
            this._Flags = (byte)(flags & 0x3F);
            this.AttachmentFlags = (byte)(flags >> 6);
            this._Language = (Language)r.readByte();
        }
        public string KeyName {
            get { return _Language.ToString(); }
        }
            
        public InvItemNameGroup()
        {

        }
        public int CompanyId
        {
            get { return this._CompanyId; }
            // The company can be set only once. After a nonzero value is stored, later assignments
            // are ignored.
            set { if (this._CompanyId == 0) this._CompanyId = value; }
        }
    }

    /// <summary>
    /// Stock quantities for one item, warehouse, location and up to five variants. Its identity is
    /// the combination of those eight keys.
    /// </summary>
    public class InvItemStorage : TorlatecChildEntity
    {
        public const int CLASSID = 134;
         
        
        int _CompanyId;
        public string _Variant1;
        public string _Variant2;
        public string _Variant3;
        public string _Variant4;
        public string _Variant5;
        public string _Item;
        public string _Warehouse;
        public string _Location;
        public double _Qty;
        public double _QtyReserved;
        public double _QtyOrdered;
        
        public double _MinStockLevel;
        public double _MaxStockLevel;
        
        public bool MasterIsSet()
        {
            return Streaming.HasValue(_Item);
        }
        
        public Type GetMaster()
        {
            return typeof(InvItem);
        }

        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            if (MasterEntity is InvItem x) this._Item = x._Item;
        }
        
        public Type BaseEntityType()
        {
            return typeof(InvItemStorage);
        }
        
        public override bool Equals(object obj)
        {
            var other = obj as InvItemStorage;
            // Key comparison applies only when the other record has an item. Otherwise the base
            // Equals decides.
            if (other != null && Streaming.HasValue(other._Item)) {
                return _Item == other._Item && _Warehouse==other._Warehouse && _Location==other._Location && 
                        _Variant1 == other._Variant1 && _Variant2 == other._Variant2 && _Variant3 == other._Variant3 && _Variant4 == other._Variant4 && _Variant5 == other._Variant5;
            }
            return base.Equals(obj);
        }
        
        public override int GetHashCode()
        {
            // The hash multiplies the hashes of all eight key parts, matching the fields Equals
            // compares.
            return Util.GetHashCode(_Item) * Util.GetHashCode(_Warehouse) * Util.GetHashCode(_Location) *
                   Util.GetHashCode(_Variant1) * Util.GetHashCode(_Variant2) * Util.GetHashCode(_Variant3) * Util.GetHashCode(_Variant4) * Util.GetHashCode(_Variant5);
        }
        
        public int Version(int ClientAPIVersion)
        {
            // Version 5 writes flags as a variable-length number, version 4 adds an explicit
            // variant count, and version 3 always carries two variants.
            return ClientAPIVersion >= 88 ? 5 : ClientAPIVersion >= 77 ? 4 : 3;
        }
        
        public int ClassId()
        {
            return CLASSID;
        }
        
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            int flags;
            // clientParm holds the last storage record written on this writer. The item is written
            // only when it differs from that record's item (flag 0x100), so consecutive rows for
            // the same item share it. Rows must be read back in the same order on a reader that
            // keeps clientParm the same way.
            var prevStorage = w.clientParm as InvItemStorage;
            w.clientParm = this;
            if (prevStorage != null) {
                // This is an ordinal string compare, so a null item after a non-null one still
                // sets 0x100 and writes the null.
                flags = prevStorage._Item != _Item ? 0x100 : 0;
            }
            else
                flags = 0x100;
            if (_Warehouse!=null) {
                flags |= 0x1;
                // A location is written only together with a warehouse. A location with no
                // warehouse is dropped.
                if (_Location != null)
                    flags |= 0x2;
            }
            // Variants are written only when an item is set.
            if (_Item != null) {
                if (_Variant1 != null || _Variant2 != null || _Variant3 != null || _Variant4 != null || _Variant5 != null)
                    flags |= 0x20;
            }
            if (_Qty != 0d)
                flags |= 0x4;
            if (_QtyReserved != 0d)
                flags |= 0x8;
            if (_QtyOrdered != 0d)
                flags |= 0x10;
            if (Streaming.HasValue(_MinStockLevel))
                flags |= 0x40;
            if (Streaming.HasValue(_MaxStockLevel))
                flags |= 0x80;
            // Before version 5 the flags go out as a single byte, so bit 0x100 is lost. The reader
            // then ORs 0x100 back in, which means versions below 5 always carry the item.
            if (SaveVersion >= 5) w.writeNum(flags); else w.writeByte((byte)flags);
            if ((flags & 0x100) != 0 || SaveVersion < 5)
                w.write(_Item);
            if ((flags & 0x1) != 0)
                w.writeNotNullStr(_Warehouse);
            if ((flags & 0x2) != 0)
                w.writeNotNullStr(_Location);
            if ((flags & 0x20) != 0) {
                // Only variants up to the last non-null one are written. For example, with only
                // _Variant2 set the count is 2, and _Variant1 is written as an empty value.
                int variants;
                if (_Variant5 != null)
                    variants = 5;
                else if (_Variant4 != null)
                    variants = 4;
                else if (_Variant3 != null)
                    variants = 3;
                else if (_Variant2 != null)
                    variants = 2;
                else if (_Variant1 != null)
                    variants = 1;                
                else
                    variants = 0;   
                if (SaveVersion >= 4)
                    w.writeByte((byte)variants);
                else
                    variants = 2;
                if (variants >= 1) {
                    Streaming.writeString(_Variant1, w);
                    if (variants >= 2) {
                        Streaming.writeString(_Variant2, w);
                        if (variants >= 3) {
                            Streaming.writeString(_Variant3, w);
                            if (variants >= 4) {
                                Streaming.writeString(_Variant4, w);
                                if (variants >= 5) {
                                    Streaming.writeString(_Variant5, w);
                                }
                            }
                        }
                    }
                }
            }
            if ((flags & 0x4) != 0)
                Streaming.writeMoney(_Qty*100, w);
            if ((flags & 0x8) != 0)
                Streaming.writeMoney(_QtyReserved*100, w);
            if ((flags & 0x10) != 0)
                Streaming.writeMoney(_QtyOrdered*100, w);
            if ((flags & 0x40) != 0)
                Streaming.writeMoneyNotNull(_MinStockLevel, w);
            if ((flags & 0x80) != 0)
                Streaming.writeMoneyNotNull(_MaxStockLevel, w);
        }
        
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 3 || SavedWithVersion > 5) 
                VersionException.Exit(this, SavedWithVersion);
            // The previous record read on this reader supplies the item when flag 0x100 is clear.
            // The first row of a stream must therefore carry its item.
            var prevStorage = r.clientParm as InvItemStorage;
            r.clientParm = this;
            this._CompanyId = r.CompanyId;
            int flags;
            if (SavedWithVersion >= 5)
                flags = (int)r.readNum();
            else
                flags = (int)r.readByte() | 0x100;
            if ((flags & 0x100) != 0)
                this._Item = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvItem));
            else
            {
                // Assumes a preceding storage row was read on this reader. If there was none,
                // prevStorage is null here.
                this._Item = prevStorage._Item;
            }
            if ((flags & 0x1) != 0)
            {
                this._Warehouse = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvWarehouse));
                if ((flags & 0x2) != 0)
                {
                    this._Location = r.readString(_Location);
                }
                else
                {
                    this._Location = null;
                }
            }
            else
            {
                this._Warehouse = this._Location = null;
            }
            // All optional fields are reset before reading, so a reused instance keeps nothing
            // from an earlier load.
            this._Variant1 = this._Variant2 = this._Variant3 = this._Variant4 = this._Variant5 = null;
            if ((flags & 0x20) != 0)
            {
                int variants;
                if (SavedWithVersion >= 4)
                    variants = r.readByte();
                else
                    variants = 2;
                if( variants >= 1) {
                    this._Variant1 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvVariant1));
                    if (variants >= 2) {
                        this._Variant2 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvVariant2));
                        if (variants >= 3) {
                            this._Variant3 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvVariant3));
                            if (variants >= 4) {
                                this._Variant4 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvVariant4));
                                if (variants >= 5) {
                                    this._Variant5 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvVariant5));
                                }
                            }
                        }
                    }
                }
            }
            this._Qty = this._QtyReserved = this._QtyOrdered = 0d;
            if ((flags & 0x4) != 0)
                this._Qty = Streaming.readMoney(r)/100;
            if ((flags & 0x8) != 0)
                this._QtyReserved = Streaming.readMoney(r)/100;
            if ((flags & 0x10) != 0)
                this._QtyOrdered = Streaming.readMoney(r)/100;
            if ((flags & 0x40) != 0)
                this._MinStockLevel = Streaming.readMoney32(r);
            else
                this._MinStockLevel = 0d;
            if ((flags & 0x80) != 0)
                this._MaxStockLevel = Streaming.readMoney32(r);
            else
                this._MaxStockLevel = 0d;
        }
        
        public InvItemStorage()
        {

        }
        
        public int CompanyId {
            get { return this._CompanyId; }
            set { if (this._CompanyId == 0) this._CompanyId = value; }
        }
    }

    /// <summary>
    /// Item text for one item name group (a language), item and variant combination, plus
    /// user-defined fields. The user fields are held either as raw bytes (_CustomFields) or
    /// unpacked (userFields), never both once unpacked.
    /// </summary>
    public class InvItemText : ITableFieldData,TorlatecChildEntity
    {
        private const int CLASSID = 135;
         
        
        private TableFieldDataRow userFields;
        int _CompanyId;
        public string _Item;
        public string _Variant1;
        public string _Variant2;
        public string _Variant3;
        public string _Variant4;
        public string _Variant5;
        public string _Text;
        public string _Note;
        public string _ItemNameGroup;
        public string _Number;
        public string _EAN;
        private byte[] _CustomFields;
        
        public bool MasterIsSet()
        {
            // A text needs both a name group and an item to count as attached to a master.
            return Streaming.HasValue(_ItemNameGroup) && Streaming.HasValue(_Item);
        }
        
        public Type GetMaster()
        {
            return typeof(InvItemNameGroup);
        }

        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            if (MasterEntity is InvItem x) {
                this._Item = x._Item;
            }
            else if (MasterEntity is InvItemNameGroup ing) {
                this._ItemNameGroup = ing._Name;
            }
            else if (MasterEntity is DCAccount dcAccount) {
                this._ItemNameGroup = dcAccount._ItemNameGroup;
            }
        }
        
        public Type BaseEntityType()
        {
            return typeof(InvItemText);
        }
        
        public override bool Equals(object obj)
        {
            var other = obj as InvItemText;
            if (other != null) {
                // Key comparison applies when the other record has a name group or this record has
                // an item. Otherwise the base Equals decides.
                if (Streaming.HasValue(other._ItemNameGroup) || Streaming.HasValue(_Item)) {
                    return _Item == other._Item &&
                            _Variant1 == other._Variant1 && _Variant2 == other._Variant2 && _Variant3 == other._Variant3 &&
                            _Variant4 == other._Variant4 && _Variant5 == other._Variant5 &&
                            _ItemNameGroup == other._ItemNameGroup;
                }
            }
            return base.Equals(obj);
        }
        
        public override int GetHashCode()
        {
            return Util.GetHashCode(_ItemNameGroup) * Util.GetHashCode(_Item) *
                   Util.GetHashCode(_Variant1) * Util.GetHashCode(_Variant2) * Util.GetHashCode(_Variant3) * Util.GetHashCode(_Variant4) * Util.GetHashCode(_Variant5);
        }
        
        public int Version(int ClientAPIVersion)
        {
            // Version 3 adds EAN, version 5 an explicit variant count, and version 6 the note and
            // raw custom-field bytes.
            return ClientAPIVersion >= 81 ? 6 : ClientAPIVersion >= 77 ? 5 : ClientAPIVersion >= 55 ? 4 : ClientAPIVersion >= 50 ? 3 : 2;
        }
        
        public int ClassId()
        {
            return CLASSID;
        }
        
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            Streaming.writeString(_ItemNameGroup, w);
            Streaming.writeString(_Item, w);
            int variants;
            if (_Variant5 != null)
                variants = 5;
            else if (_Variant4 != null)
                variants = 4;
            else if (_Variant3 != null)
                variants = 3;
            else if (_Variant2 != null)
                variants = 2;
            else if (_Variant1 != null)
                variants = 1;                
            else
                variants = 0;  
            if (SaveVersion >= 5)
                w.write((byte)variants);
            else
                variants = 2;
            if (variants >= 1) {
                Streaming.writeString(_Variant1, w);
                if (variants >= 2) {
                    Streaming.writeString(_Variant2, w);
                    if (variants >= 3) {
                        Streaming.writeString(_Variant3, w);
                        if (variants >= 4) {
                            Streaming.writeString(_Variant4, w);
                            if (variants >= 5) {
                                Streaming.writeString(_Variant5, w);
                            }
                        }
                    }
                }
            }
            Streaming.writeString(_Text, w);
            Streaming.writeString(_Number, w);
            // EAN is written only from version 3 on, matching the check in loadFields.
            if (SaveVersion >= 3)
                Streaming.writeString(_EAN, w);
            // The writer's company is taken before the user-field definitions are looked up,
            // because UserFieldDef depends on _CompanyId.
            _CompanyId = w.CompanyId;
            var sm = SaveVersion >= 6 ? userFields?.PackFieldsInStreamingManager(UserFieldDef()) : null;
            // Unpacked user fields are packed with the current field definitions and written after
            // the note, then the packed buffer is released. Otherwise version 6 writes the note
            // and the raw bytes as they stand. Below version 6 nothing is packed, and neither
            // the note nor the fields are written.
            if (sm != null) {
                Streaming.writeString(_Note, w);
                w.writeBytes(sm);
                sm.Release();
            }
            else if (SaveVersion >= 6) {
                Streaming.writeString(_Note, w);
                Streaming.writeBytes(_CustomFields, w);
            }
        }
        
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 2 || SavedWithVersion > 6) 
                VersionException.Exit(this, SavedWithVersion);
            this._CompanyId = r.CompanyId;
            this._ItemNameGroup = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvItemNameGroup));
            this._Item = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvItem));
            int variants;
            if (SavedWithVersion >= 5)
                variants = r.readByte();
            else
                variants = 2;
            if( variants >= 1) {
                this._Variant1 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvVariant1));
                if (variants >= 2) {
                    this._Variant2 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvVariant2));
                    if (variants >= 3) {
                        this._Variant3 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvVariant3));
                        if (variants >= 4) {
                            this._Variant4 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvVariant4));
                            if (variants >= 5) {
                                this._Variant5 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvVariant5));
                            }
                            else
                                this._Variant5 = null;
                        }
                        else
                            this._Variant4 = this._Variant5 = null;
                    }
                    else
                        this._Variant3 = this._Variant4 = this._Variant5 = null;
                }
                else
                    this._Variant2 = this._Variant3 = this._Variant4 = this._Variant5 = null;
            }
            else
                this._Variant1 = this._Variant2 = this._Variant3 = this._Variant4 = this._Variant5 = null;
            // The limits are Text 1000, Number 40, EAN 20 and Note 4000 characters.
            this._Text = Streaming.readStringClientOrg(r, _Text, 1000);
            this._Number = Streaming.readStringClientOrg(r, _Number, 40);
            if (SavedWithVersion >= 3)
                this._EAN = Streaming.readStringClientOrg(r, _EAN, 20);
            if (SavedWithVersion >= 6) {
                this._Note = Streaming.readStringClientOrg(r, _Note, 4000);
                // To optimize, read _CustomFields from reader and only create userFields if some user fields are used
                _CustomFields = Streaming.readBytes(_CustomFields, r, out bool hasUserFields);
                // Unpacked fields are discarded when the stream holds none or the reader is for
                // internal use. Either way the raw bytes stay in _CustomFields for later
                // unpacking.
                if (r.InternalUse || !hasUserFields)
                    userFields = null;
            }
        }
        /// <summary>
        /// Generated method, to retrieve the value of a user-field by its index.
        /// note that only user-fields which already exist in the loaded row is available.
        /// the total amount of available user-fields can be retrieved by the function UserFields.Count()
        /// </summary>
        public object GetUserFieldIdx(int index)
        {
            // With no unpacked fields, raw bytes are unpacked on demand through UserField. If
            // there are no bytes, null is returned without allocating anything.
            if (userFields == null) {
                // The code here is to ease the use in clients, meaning that
                // reading user-fields always completes whether the tabel has any fields or not
                if (_CustomFields != null) {
                    return UserField[index];
                }
                return null;
            }
            return userFields[index];
        }

        public Int64 GetUserFieldInt64(int index)
        {
            // Uses the unpacked row, else unpacks the raw bytes, else passes null when the record
            // has no user fields at all.
            return TableFieldDataRowBase._getInt64(userFields ?? (_CustomFields != null ? UserField : null), index);
        }
        public DateTime GetUserFieldDateTime(int index)
        {
            return TableFieldDataRowBase._getDateTime(userFields ?? (_CustomFields != null ? UserField : null), index);
        }

        public DateTime? GetUserFieldDateTimeNull(int index)
        {
            return TableFieldDataRowBase._getDateTimeNull(userFields ?? (_CustomFields != null ? UserField : null), index);
        }

        public Double GetUserFieldDouble(int index)
        {
            return TableFieldDataRowBase._getDouble(userFields ?? (_CustomFields != null ? UserField : null), index);
        }

        public Single GetUserFieldSingle(int index)
        {
            return TableFieldDataRowBase._getSingle(userFields ?? (_CustomFields != null ? UserField : null), index);
        }
        
        public Boolean GetUserFieldBoolean(int index)
        {
            return TableFieldDataRowBase._getBoolean(userFields ?? (_CustomFields != null ? UserField : null), index);
        }

        public String GetUserFieldString(int index)
        {
            return TableFieldDataRowBase._getString(userFields ?? (_CustomFields != null ? UserField : null), index);
        }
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
        public Double GetUserFieldDouble(string Name)
        {
            return GetUserFieldDouble(GetUserFieldIndex(Name));
        }
        public Single GetUserFieldSingle(string Name)
        {
            return GetUserFieldSingle(GetUserFieldIndex(Name));
        }
        public Boolean GetUserFieldBoolean(string Name)
        {
            return GetUserFieldBoolean(GetUserFieldIndex(Name));
        }
        public String GetUserFieldString(string Name)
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
        public void SetUserFieldDouble(string Name, Double value)
        {
            SetUserFieldDouble(GetUserFieldIndex(Name), value);
        }
        public void SetUserFieldSingle(string Name, float value)
        {
            SetUserFieldSingle(GetUserFieldIndex(Name), value);
        }
        public void SetUserFieldBoolean(string Name, Boolean value)
        {
            SetUserFieldBoolean(GetUserFieldIndex(Name), value);
        }
        public void SetUserFieldString(string Name, String value)
        {
            SetUserFieldString(GetUserFieldIndex(Name), value);
        }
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
            else if (value != null || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldDouble(int index, Double value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0 || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldSingle(int index, Single value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0 || _CustomFields != null)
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
            else if (!string.IsNullOrEmpty(value) || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public int UserFieldTableId() { return CLASSID; }
        public TableField[] UserFieldDef()
        {
            return TableFieldDataRow.GetFieldDef(_CompanyId, CLASSID);
        }
        public int GetUserFieldIndex(string Name)
        {
            return TableField.GetUserFieldIndex(_CompanyId, CLASSID, Name);
        }
        
        public object GetUserField(string Name)
        {
            return TableField.GetUserField(_CompanyId, CLASSID, UserField, Name);
        }

        public bool SetUserField(string Name, object value)
        {
            return TableField.SetUserField(_CompanyId, CLASSID, UserField, Name, value);
        }
        /// <summary>
        /// Generated method, to set the value of a user-field by its index.
        /// note that only user-fields which already exist in the loaded row is available.
        /// the total amount of available user-fields can be retrieved by the function UserFields.Count()
        /// </summary>
        public void SetUserFieldIdx(int index, object value)
        {
            UserField[index] = value;
        }
        /// <summary>
        /// Generated method, to retrieve data about user-fields.
        /// note that only user-fields which already exist in the loaded row is available.
        /// the total amount of available user-fields can be retrieved by the function UserFields.Count()
        /// </summary>
        public IEnumerable<Torlatec.Script.parser.UserDefinedField> UserFields
        {
            get
            {
                return UserFieldDef();
            }
        }
        
        public void SetUserFields(object[] Values)
        {
            // The new values replace the raw bytes completely, so saveFields will pack from these
            // values.
            userFields = new TableFieldDataRow(Values);
            _CustomFields = null;
        }

        public TableFieldDataRow UserField
        {
            // The first access unpacks the raw bytes into a row for this company and table, and
            // then drops the bytes so the two forms never both hold data.
            get { if (userFields == null) { userFields = new TableFieldDataRow(_CustomFields, _CompanyId, CLASSID); _CustomFields = null; } return userFields; }
            set { userFields = value; }
        }

        public InvItemText()
        {

        }
        public int CompanyId
        {
            get { return this._CompanyId; }
            set { if (this._CompanyId == 0) this._CompanyId = value; }
        }
    }

    /// <summary>
    /// Inventory journal settings. Boolean options are packed into _Flags.
    /// </summary>
    public class InvJournal : TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId
    {
        int _CompanyId;
        int _RowId;
        public string _Journal;
        short _Flags;
        public string _TransType;
        public string _NumberSerie;
        public string _Account;
        public string _OffsetAccount;
        public InvMovementType _FixedMovement;
        public string _Dim1;
        public string _Dim2;
        public string _Dim3;
        public string _Dim4;
        public string _Dim5;

        public string KeyStr
        {
            get { return _Journal; }
            set { _Journal = value; }
        }
        public string KeyName
        {
            get { return this._Journal; }
        }
        public string PropertyOfKeyStr { get { return "Journal"; } }

        

        public DateTime UpdatedAt { get; set; }

        
        public bool HasNotes
        {
            get { return false;}
            set {  }
        }

        public bool HasDocs
        {
            get { return false; }
            set { }
        }

        public object Attachment { get; set; }
         public bool _Blocked {
            get { return (_Flags & 0x10) != 0; }
            set { _Flags = (short)((_Flags & ~0x10) | (value ? 0x10 : 0)); }
        }
        public bool _DeleteLines {
            get { return (_Flags & 0x20) != 0; }
            set { _Flags = (short)((_Flags & ~0x20) | (value ? 0x20 : 0)); }
        }
        public bool _GenerateVoucher {
            // Bit 0x40 alone means a voucher is generated.
            get { return (_Flags & 0x40) == 0x40; }
            set { _Flags = (short)((_Flags & ~0x40) | (value ? 0x40 : 0)); }
        }
        public bool _OneVoucherForAll {
            // This reads true only when both 0x40 and 0x80 are set, but the setter changes only
            // 0x80. So setting it true while _GenerateVoucher is false still reads false.
            get { return (_Flags & 0xC0) == 0xC0; }
            set { _Flags = (short)((_Flags & ~0x80) | (value ? 0x80 : 0)); }
        }
        public bool _AutoSave {
            get { return (_Flags & 0x1000) != 0; }
            set { _Flags = (short)((_Flags & ~0x1000) | (value ? 0x1000 : 0)); }
        }
        public bool _CompressPosting {
            // This bit is stored inverted: a clear 0x2000 means compressed posting, so the default
            // of 0 reads true.
            get { return (_Flags & 0x2000) == 0; }
            set { _Flags = (short)((_Flags & ~0x2000) | (value ? 0 : 0x2000)); }
        }
        
        public Type BaseEntityType()
        {
            return typeof(InvJournal);
        }

        public override bool Equals(object obj)
        {
             InvJournal obj2 = obj as InvJournal;
             if(obj2 != null) {
                 // Equality goes by row id when either side has one, otherwise by reference, the
                 // same as in InvItemNameGroup.
                 if( (obj2._RowId != 0 || this._RowId != 0)) {
                     return this._RowId == obj2._RowId;
                 }
             }
            return (this == obj2);
        }

        public override int GetHashCode()
        {
            return this._RowId;
        }

        public int Version(int ClientAPIVersion)
        {
            return ClientAPIVersion >= 68 ? 2 : 1;
        }

        public int ClassId()
        {
            return 21;
        }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_RowId);
            Streaming.writeString(_Journal, w);
            // _Flags is written as a variable-length number. The read-back casts to short, so only
            // the low 16 bits survive.
            w.writeNum(_Flags);
            Streaming.writeString(_TransType,w);
            Streaming.writeString(_NumberSerie,w);
            Streaming.writeString(_Dim1, w);
            Streaming.writeString(_Dim2, w);
            Streaming.writeString(_Dim3, w);
            Streaming.writeString(_Dim4, w);
            Streaming.writeString(_Dim5, w);
            Streaming.writeString(_Account,w);
            Streaming.writeString(_OffsetAccount,w);
            w.write((byte)_FixedMovement);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 1 || SavedWithVersion > 2)
                VersionException.Exit(this, SavedWithVersion);
            this._CompanyId = r.CompanyId;
            _RowId = (Int32)r.readNum();
            // The cached record with the same row id is passed to readString, so a journal name
            // from an earlier load of this row can be reused.
            var x = (InvJournal)Company.GetRecordFromCache(_CompanyId, typeof(InvJournal), _RowId) ?? this;
            this._Journal = Streaming.readString(r, x._Journal, 30);
            _Flags = (short)r.readNum();
            this._TransType = Streaming.ReadKeyStr(r, typeof(GLTransType));
            this._NumberSerie = Streaming.ReadKeyStr(r, typeof(NumberSerie));
            this._Dim1 = Streaming.ReadKeyStr(r, typeof(GLDimType1));
            this._Dim2 = Streaming.ReadKeyStr(r, typeof(GLDimType2));
            this._Dim3 = Streaming.ReadKeyStr(r, typeof(GLDimType3));
            this._Dim4 = Streaming.ReadKeyStr(r, typeof(GLDimType4));
            this._Dim5 = Streaming.ReadKeyStr(r, typeof(GLDimType5));
            this._Account = Streaming.ReadKeyStr(r, typeof(GLAccount));
            this._OffsetAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
            this._FixedMovement = (InvMovementType)r.readByte();
        }

        public InvJournal()
        {
            // A new journal starts with _DeleteLines set, which means _Flags is 0x20.
            _DeleteLines = true;
        }
        public int CompanyId
        {
            get { return this._CompanyId; }
            set { if (this._CompanyId == 0) this._CompanyId = value; }
        }
        public int RowId
        {
            get { return _RowId; }
            set { _RowId = value; }
        }
    }
}
