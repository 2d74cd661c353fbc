/*
 * Holds one component line of a bill of materials and streams it in a versioned binary format. A
 * line can hang under an item, a variant detail, a variant combination, a production order or
 * another BOM line. saveFields writes a header of presence bits and then only the fields those
 * bits select. Some keys are left out when they equal the record previously handled on the same
 * writer, and loadFields takes them back from the previous record on the reader, so records must
 * be read in the order they were written. User-defined fields exist either as packed bytes or as
 * an unpacked row, and UserField converts between the two on demand. GetBOMQty turns a parent
 * quantity into this component's quantity.
 */
using System;
using System.Collections.Generic;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.Common.Utility;
using static Torlatec.Script.parser;

namespace Torlatec.DataModel
{
    public class InvBOM : TorlatecChildEntity, ITableFieldData, IRowId
    {
        /// <summary>
        /// Bit 0 is HasNotes and bit 1 is HasDocs; the byte is streamed only from version 8, and
        /// only when it is nonzero.
        /// </summary>
        byte AttachmentFlags;
        public const int CLASSID = 26;
        private TableFieldDataRow userFields;
        private int _RowId;
        private int _CompanyId;
        public string _ItemMaster;
        public string _ItemPart;
        /// <summary>
        /// Packed flag word: bits 0–1 hold the quantity type, bits 2–3 the move type, and bits 4–8
        /// the five booleans below. Versions before 9 store only the low byte, so bit 8
        /// (_ShowOnPicklist) is carried only from version 9.
        /// </summary>
        public short _Flags;
        /// <summary>
        /// Example: with _Flags = 0x1D (binary 11101), the quantity type is 1, the move type is 3
        /// and _ShowOnInvoice is true; each setter clears its own bits before OR-ing in the new
        /// value.
        /// </summary>
        public BOMQtyType _QtyType { get { return (BOMQtyType)((_Flags) & 3); } set { _Flags = (short)((_Flags & (~3)) | ((int)value & 3)); } }
        /// <summary>
        /// The mask ~12 clears bits 2–3; the value is masked to two bits before the shift, so it
        /// cannot spill into the quantity-type bits or the boolean bits.
        /// </summary>
        public BOMMoveType _MoveType { get { return (BOMMoveType)((_Flags >> 2) & 3); } set { _Flags = (short)((_Flags & (~12)) | (((int)value & 3) << 2)); } }
        public bool _ShowOnInvoice { get { return (_Flags & (1 << 4)) != 0; } set { _Flags = (short)((_Flags & ~(1 << 4)) | (value ? 1 << 4 : 0)); } }
        public bool _ShowOnPacknote { get { return (_Flags & (1 << 5)) != 0; } set { _Flags = (short)((_Flags & ~(1 << 5)) | (value ? 1 << 5 : 0)); } }
        public bool _InclValueOnInvoice { get { return (_Flags & (1 << 6)) != 0; } set { _Flags = (short)((_Flags & ~(1 << 6)) | (value ? 1 << 6 : 0)); } }
        public bool _UnfoldBOM { get { return (_Flags & (1 << 7)) != 0; } set { _Flags = (short)((_Flags & ~(1 << 7)) | (value ? 1 << 7 : 0)); } }
        public bool _ShowOnPicklist { get { return (_Flags & (1 << 8)) != 0; } set { _Flags = (short)((_Flags & ~(1 << 8)) | (value ? 1 << 8 : 0)); } }
        public string _Variant1;
        public string _Variant2;
        public string _Variant3;
        public string _Variant4;
        public string _Variant5;
        public string _Warehouse;
        public string _Location;
        public float _LineNumber;
        public float _UnitSize;
        public float _CostPriceFactor;
        public double _Qty;
        private byte[] _CustomFields;
        /// <summary>
        /// Row of the master's variant; it is inherited from a parent BOM line or taken from a
        /// variant detail or combination, and it is streamed only from version 10.
        /// </summary>
        private int _MasterVariant;
        /// <summary>
        /// A line counts as attached once its master item key has a value.
        /// </summary>
        public bool MasterIsSet()
        {
            return Streaming.HasValue(_ItemMaster);
        }
        public Type GetMaster()
        {
            return typeof(InvItem);
        }
        /// <summary>
        /// Copies the company and the master item key according to the master's runtime type. For
        /// an item, variant detail or variant combination, _RowId is reset to 0 so the line is
        /// treated as new under that master. For a parent BOM line, the parent's part becomes the
        /// master and its master variant is inherited, while _RowId is kept. Any other type only
        /// sets the company.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var Item = MasterEntity as InvItem;
            if (Item != null)
            {
                _ItemMaster = Item._Item;
                _RowId = 0;
                _MasterVariant = 0;
                return;
            }
            var BOM = MasterEntity as InvBOM;
            if (BOM != null)
            {
                _ItemMaster = BOM._ItemPart;
                _MasterVariant = BOM._MasterVariant;
                return;
            }
            var Prod = MasterEntity as ProductionOrder;
            if (Prod != null)
            {
                _ItemMaster = Prod._ProdItem;
                return;
            }
            var Variant = MasterEntity as InvVariantDetail;
            if (Variant != null)
            {
                _ItemMaster = Variant._Item;
                _MasterVariant = Variant._Variant;
                _RowId = 0;
                return;
            }
            var VariantCombi = MasterEntity as InvVariantCombi;
            if (VariantCombi != null)
            {
                _ItemMaster = VariantCombi._Item;
                _MasterVariant = VariantCombi.RowId;
                _RowId = 0;
                return;
            }
        }
        public bool HasNotes
        {
            get { return (AttachmentFlags & (1 << 0)) != 0; }
            set
            {
                AttachmentFlags = (byte)((AttachmentFlags & ~(1 << 0)) | (value ? 1 << 0 : 0));
            }
        }
        public bool HasDocs
        {
            get { return (AttachmentFlags & (1 << 1)) != 0; }
            set
            {
                AttachmentFlags = (byte)((AttachmentFlags & ~(1 << 1)) | (value ? 1 << 1 : 0));
            }
        }
        public Type BaseEntityType() { return typeof(InvBOM); }
        /// <summary>
        /// Saved lines compare by row id; two unsaved lines (both ids 0) are equal only when they
        /// are the same reference, and a non-InvBOM argument gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var BOM = obj as InvBOM;
            if (BOM != null)
            {
                var myRowId = _RowId;
                var otherRowId = BOM._RowId;
                if (myRowId != 0 || otherRowId != 0)
                    return (myRowId == otherRowId);
            }
            return (this == BOM);
        }
        /// <summary>
        /// Matches Equals for saved rows; every unsaved row hashes to 0.
        /// </summary>
        public override int GetHashCode() { return _RowId; }
        /// <summary>
        /// Maps a client API version to the newest save format the client reads. For example, API
        /// 80 gives 6, so that client gets neither the master variant (needs 10) nor the 16-bit
        /// flag word (needs 9).
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 53)
                return 2;
            if (ClientAPIVersion < 54)
                return 3;
            if (ClientAPIVersion < 70)
                return 4;
            if (ClientAPIVersion < 77)
                return 5;
            if (ClientAPIVersion < 83)
                return 6;
            if (ClientAPIVersion < 84)
                return 7;
            if (ClientAPIVersion < 85)
                return 8;
            if (ClientAPIVersion < 87)
                return 9;
            return 10;
        }
        public int ClassId()
        {
            return CLASSID;
        }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // Previous record written on this writer; it is the baseline for leaving out the
            // master item (from version 4) and the warehouse, location and master variant (from
            // version 7).
            var OldBOM = w.clientParm as InvBOM;
            int flags;
            // Header bits: 0 qty, 1 unit size, 2 cost price factor, 3 variants, 4 master item, 5
            // user fields, 6 warehouse, 7 location, 8 attachment flags, 9 master variant.
            if (SaveVersion >= 4)
            {
                flags = 0;
                if (Streaming.HasValue(_Qty))
                    flags |= (1 << 0);
                if (Streaming.HasValue(_UnitSize))
                    flags |= (1 << 1);
                if (Streaming.HasValue(_CostPriceFactor))
                    flags |= (1 << 2);
                if (_Variant1 != null || _Variant2 != null || _Variant3 != null || _Variant4 != null || _Variant5 != null)
                    flags |= (1 << 3);
                if (_CustomFields != null || userFields != null)
                    flags |= (1 << 5);
                // The master key is written for the first record and whenever it changes, so a run
                // of consecutive lines under the same item writes it once.
                if (OldBOM == null || OldBOM._ItemMaster != _ItemMaster)
                    flags |= (1 << 4);
                if (SaveVersion >= 7)
                {
                    if (OldBOM != null)
                    {
                        if (OldBOM._Warehouse != _Warehouse)
                            flags |= (1 << 6);
                        if (OldBOM._Location != _Location)
                            flags |= (1 << 7);
                        if (OldBOM._MasterVariant != _MasterVariant && SaveVersion >= 10)
                            flags |= (1 << 9);
                    }
                    else
                    {
                        if (_Warehouse != null)
                            flags |= (1 << 6);
                        if (_Location != null)
                            flags |= (1 << 7);
                        if (_MasterVariant != 0 && SaveVersion >= 10)
                            flags |= (1 << 9);
                    }
                }
            }
            else
            {
                // Formats before version 4 carry no header; the loader rebuilds this same fixed
                // set, so qty, unit size, cost factor and master are always present, and variants
                // are added from version 3.
                flags = (1 << 4) | (1 << 2) | (1 << 1) | (1 << 0);
                if (SaveVersion >= 3)
                    flags |= (1 << 3);
            }
            w.writeNum(_RowId);
            // From version 8 the header is a variable-length number because bits 8 and 9 do not
            // fit a byte; versions 4–7 write a single byte, and older formats write none.
            if (SaveVersion >= 8)
            {
                // Bit 8 is added only in this branch, so attachment flags never reach a format
                // older than 8.
                if (AttachmentFlags != 0)
                    flags |= (1 << 8);
                w.writeNum(flags);
            }
            else if (SaveVersion >= 4)
                w.writeByte((byte)flags);

            if ((flags & (1 << 4)) != 0)
                Streaming.writeString(_ItemMaster, w);
            Streaming.writeString(_ItemPart, w);
            if ((flags & (1 << 3)) != 0)
            {
                int nVariants;
                // From version 6, only variants up to the last non-null one are written. For
                // example, with only Variant2 set the count is 2, and Variant1 is written as null.
                if (_Variant5 != null)
                    nVariants = 5;
                else if (_Variant4 != null)
                    nVariants = 4;
                else if (_Variant3 != null)
                    nVariants = 3;
                else if (_Variant2 != null)
                    nVariants = 2;
                else if (_Variant1 != null)
                    nVariants = 1;
                else
                    nVariants = 0;
                // Before version 6 no count is written; exactly Variant1 and Variant2 are written,
                // and the loader reads exactly two.
                if (SaveVersion >= 6)
                    w.writeByte((byte)nVariants);
                else
                    nVariants = 2;
                if (nVariants >= 1)
                {
                    Streaming.writeString(_Variant1, w);
                    if (nVariants >= 2)
                    {
                        Streaming.writeString(_Variant2, w);
                        if (nVariants >= 3)
                        {
                            Streaming.writeString(_Variant3, w);
                            if (nVariants >= 4)
                            {
                                Streaming.writeString(_Variant4, w);
                                if (nVariants >= 5)
                                    Streaming.writeString(_Variant5, w);
                            }
                        }
                    }
                }
            }
            if ((flags & (1 << 6)) != 0)
                w.write(_Warehouse);
            if ((flags & (1 << 7)) != 0)
                w.write(_Location);
            if ((flags & (1 << 9)) != 0)
                w.writeNum(_MasterVariant);
            if (SaveVersion >= 9)
                w.writeNum(_Flags);
            else
                w.writeByte((byte)_Flags);
            w.write(_LineNumber);
            // The quantity encoding depends on the version: 6 and up use a nullable double, 4–5 a
            // plain double of Util.Value, and older formats a float; loadFields mirrors each case.
            if ((flags & (1 << 0)) != 0)
            {
                if (SaveVersion >= 6)
                    StreamingManager.writeDouble(_Qty, w);
                else if (SaveVersion >= 4)
                    w.write(Util.Value(_Qty));
                else
                    w.write((float)Util.Value(_Qty));
            }
            if ((flags & (1 << 1)) != 0)
                Streaming.writeNum(_UnitSize, w);
            if ((flags & (1 << 2)) != 0)
                Streaming.writeNum(_CostPriceFactor, w);
            if ((flags & (1 << 8)) != 0)
                w.writeByte(AttachmentFlags);
            // Makes this record the baseline for the next saveFields call on the same writer.
            w.clientParm = this;
            if ((flags & (1 << 5)) != 0)
            {
                // The writer's company is used so that UserFieldDef looks up the definitions of
                // the right company.
                _CompanyId = w.CompanyId;
                // An unpacked row is repacked against the current field definitions and released
                // after writing; without one, the stored packed bytes are written as they are.
                var ret = userFields?.PackFieldsInStreamingManager(UserFieldDef());
                if (ret != null)
                {
                    w.writeBytes((Unistream)ret);
                    ret.Release();
                }
                else
                    Streaming.writeBytes(_CustomFields, w);
            }
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only formats 2 through 10 are accepted.
            if (SavedWithVersion < 2 || SavedWithVersion > 10)
                VersionException.Exit(this, SavedWithVersion);
            // For the first record on a reader, this object itself is the baseline, so fields left
            // out keep their current values.
            var OldBOM = (r.clientParm as InvBOM) ?? this;
            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            int flags;
            // The header is read the same way saveFields wrote it; for pre-4 data it is rebuilt
            // with the fixed set of bits.
            if (SavedWithVersion >= 8)
                flags = (int)r.readNum();
            else if (SavedWithVersion >= 4)
                flags = r.readByte();
            else
                flags = (1 << 4) | (1 << 2) | (1 << 1) | (1 << 0) | ((SavedWithVersion >= 3) ? (1 << 3) : 0);
            if ((flags & (1 << 4)) != 0)
                _ItemMaster = Streaming.ReadKeyStr(r, typeof(InvItem));
            else
                _ItemMaster = OldBOM._ItemMaster;
            _ItemPart = Streaming.ReadKeyStr(r, typeof(InvItem));
            if ((flags & (1 << 3)) != 0)
            {
                int nVariants;
                if (SavedWithVersion >= 6)
                    nVariants = r.readByte();
                else
                    nVariants = 2;
                if (nVariants >= 1)
                    _Variant1 = Streaming.ReadKeyStr(r, typeof(InvVariant1));
                else
                    _Variant1 = null;
                if (nVariants >= 2)
                    _Variant2 = Streaming.ReadKeyStr(r, typeof(InvVariant2));
                else
                    _Variant2 = null;
                if (nVariants >= 3)
                    _Variant3 = Streaming.ReadKeyStr(r, typeof(InvVariant3));
                else
                    _Variant3 = null;
                if (nVariants >= 4)
                    _Variant4 = Streaming.ReadKeyStr(r, typeof(InvVariant4));
                else
                    _Variant4 = null;
                if (nVariants >= 5)
                    _Variant5 = Streaming.ReadKeyStr(r, typeof(InvVariant5));
                else
                    _Variant5 = null;
            }
            else
                _Variant1 = _Variant2 = _Variant3 = _Variant4 = _Variant5 = null;
            if ((flags & (1 << 6)) != 0)
                _Warehouse = Streaming.ReadKeyStr(r, typeof(InvWarehouse));
            else
                _Warehouse = OldBOM._Warehouse;
            if ((flags & (1 << 7)) != 0)
                _Location = r.readString(_Location);
            else
                _Location = OldBOM._Location;
            // Reset so that a numeric field absent from the header reads as 0 instead of keeping
            // an old value.
            _Qty = 0; _UnitSize = 0; _CostPriceFactor = 0;
            if ((flags & (1 << 9)) != 0)
                _MasterVariant = (int)r.readNum();
            else
                _MasterVariant = OldBOM._MasterVariant;

            if (SavedWithVersion >= 9)
                _Flags = (short)r.readNum();
            else
                _Flags = r.readByte();
            _LineNumber = r.readSingle();
            if ((flags & (1 << 0)) != 0)
            {
                if (SavedWithVersion >= 6)
                    _Qty = Streaming.readDoubleNull(r);
                else if (SavedWithVersion >= 4)
                    _Qty = r.readDouble();
                else
                    _Qty = Streaming.readNumFloatNull(r);
            }
            if ((flags & (1 << 1)) != 0)
                _UnitSize = Streaming.readNumFloatNull(r);
            if ((flags & (1 << 2)) != 0)
                _CostPriceFactor = Streaming.readNumFloatNull(r);
            if ((flags & (1 << 8)) != 0)
                AttachmentFlags = r.readByte();
            else
                AttachmentFlags = 0;
            if ((flags & (1 << 5)) != 0)
            {
                bool same;
                // same tells whether the bytes read equal the bytes already held.
                _CustomFields = Streaming.readBytes(_CustomFields, r, out same);
                // Unpacked user fields are kept only when the packed bytes did not change and the
                // reader is not for internal use; otherwise the unpacked copy is dropped.
                if (r.InternalUse || !same)
                    userFields = null;
            }
            else
            {
                _CustomFields = null;
                userFields = null;
            }
            r.clientParm = this;
        }

        /// <summary>
        /// Getters prefer the unpacked row; otherwise, if packed bytes exist, UserField unpacks
        /// them first; with neither, a null row is passed on, and GetUserFieldIdx returns null.
        /// </summary>
        public object GetUserFieldIdx(int index) { return userFields != null ? userFields[index] : (_CustomFields != null ? UserField[index] : null); }
        public long GetUserFieldInt64(int index) { return TableFieldDataRow._getInt64(userFields ?? (_CustomFields != null ? UserField : null), index); }
        public DateTime GetUserFieldDateTime(int index) { return TableFieldDataRow._getDateTime(userFields ?? (_CustomFields != null ? UserField : null), index); }
        public DateTime? GetUserFieldDateTimeNull(int index) { return TableFieldDataRow._getDateTimeNull(userFields ?? (_CustomFields != null ? UserField : null), index); }
        public double GetUserFieldDouble(int index) { return TableFieldDataRow._getDouble(userFields ?? (_CustomFields != null ? UserField : null), index); }
        public float GetUserFieldSingle(int index) { return TableFieldDataRow._getSingle(userFields ?? (_CustomFields != null ? UserField : null), index); }
        public bool GetUserFieldBoolean(int index) { return TableFieldDataRow._getBoolean(userFields ?? (_CustomFields != null ? UserField : null), index); }
        public string GetUserFieldString(int index) { return TableFieldDataRow._getString(userFields ?? (_CustomFields != null ? UserField : null), index); }
        /// <summary>
        /// The name-based overloads resolve the index through GetUserFieldIndex and then call the
        /// index-based version.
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
        /// When no row and no packed bytes exist, writing a default value (0 here; MinValue, null,
        /// false or empty in the siblings) is skipped, so no empty row is created; any other value
        /// makes UserField create the row.
        /// </summary>
        public void SetUserFieldInt64(int index, long value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0 | _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldDateTime(int index, DateTime value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != DateTime.MinValue | _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldDateTimeNull(int index, DateTime? value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != null | _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldDouble(int index, double value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0 | _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldSingle(int index, float value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0 | _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldBoolean(int index, bool value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value | _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldString(int index, string value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (!string.IsNullOrEmpty(value) | _CustomFields != null)
                UserField.setValue(index, value);
        }
        public int UserFieldTableId() { return CLASSID; }
        /// <summary>
        /// Definitions are looked up by company and class id 26, so _CompanyId must be set first.
        /// </summary>
        public TableField[] UserFieldDef() { return TableFieldDataRow.GetFieldDef(_CompanyId, CLASSID); }
        public int GetUserFieldIndex(string Name) { return TableField.GetUserFieldIndex(_CompanyId, CLASSID, Name); }
        public object GetUserField(string Name) { return TableField.GetUserField(_CompanyId, CLASSID, UserField, Name); }
        public bool SetUserField(string Name, object value) { return TableField.SetUserField(_CompanyId, CLASSID, UserField, Name, value); }
        public void SetUserFieldIdx(int index, object value) { UserField[index] = value; }
        public IEnumerable<UserDefinedField> UserFields { get { return UserFieldDef(); } }
        /// <summary>
        /// Replaces any packed bytes with a row built from the given values.
        /// </summary>
        public void SetUserFields(object[] Values)
        {
            userFields = new TableFieldDataRow(Values);
            _CustomFields = null;
        }
        /// <summary>
        /// The first read unpacks _CustomFields into a row and clears the bytes, so only one form
        /// is held at a time.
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
            set
            {
                userFields = value;
            }
        }
        public int RowId
        {
            get { return _RowId; }
            set { _RowId = value; }
        }

        public int CompanyId
        {
            get { return _CompanyId; }
            // The company can be assigned only while it is still 0; later assignments are ignored.
            set { if (_CompanyId == 0) _CompanyId = value; }
        }
        /// <summary>
        /// Proportional multiplies, for example a parent qty of 3 with _Qty 2 gives 6. Fixed
        /// returns _Qty with the sign of the parent qty, so -5 with _Qty 2 gives -2. A zero _Qty
        /// always gives 0, and any other type returns the parent qty unchanged.
        /// </summary>
        public double GetBOMQty(double qty)
        {
            var Qty = Util.Value(_Qty);
            if (Qty == 0)
                return 0;
            switch (_QtyType)
            {
                case BOMQtyType.Propertional:
                    return qty * Qty;
                case BOMQtyType.Fixed:
                    if (qty >= 0)
                        return Qty;
                    else
                        return -Qty;
                // PerUnit divides by the unit size (skipped when it is 0), rounds the magnitude up
                // and multiplies by _Qty. Example: qty 10, unit size 4, _Qty 1.5 gives 2.5, then
                // 3, then 4.5; qty -10 gives -4.5.
                case BOMQtyType.PerUnit:
                    var unitsize = NumberConvert.ToDouble(Util.Value(_UnitSize));
                    if (unitsize != 0)
                        qty /= unitsize;
                    bool neg = false;
                    if (qty < 0)
                    {
                        neg = true;
                        qty = -qty;
                    }
                    var floorQty = Math.Floor(qty);
                    if (floorQty != qty)
                        floorQty += 1;
                    qty = floorQty * Qty;
                    if (neg)
                        qty = -qty;
                    break;
            }
            return qty;
        }
    }
}
