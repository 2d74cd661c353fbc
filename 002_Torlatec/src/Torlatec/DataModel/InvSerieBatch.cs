/*
 * Holds one numbered stock record for an item (warehouse and location, two dates, quantities and
 * cost) and writes it to and reads it from a versioned binary stream. Version maps a client API
 * version to the stream version that saveFields and loadFields branch on, so the two must stay in
 * step field for field. User-defined fields live in one of two forms: packed bytes in
 * _CustomFields as read from the stream, or an unpacked TableFieldDataRow in userFields. The
 * UserField property turns the first into the second on first use and drops the bytes, and the
 * typed getters and setters prefer the row whenever it exists. SetMaster ties the record to an
 * item, order line or open-record parent.
 */
using System;
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.Common.Utility;
using System.Collections;
using ZenmeTor.System;
using Torlatec.ClientTools.DataModel;


namespace Torlatec.DataModel
{
    public class InvSerieBatch : ITableFieldData, TorlatecChildEntity, IRowId
    {
        const int CLASSID = 148;
        /// <summary>
        /// Unpacked user fields; when non-null this takes precedence over _CustomFields in the
        /// getters, the setters and saveFields.
        /// </summary>
        TableFieldDataRow userFields;

        /// <summary>
        /// Together with _Item this identifies the record in Equals and GetHashCode; SetMaster
        /// resets it to 0.
        /// </summary>
        int _RowId;
        public byte _Flags;
        public string _Item;
        public string _Warehouse;
        public string _Location;
        public DateTime _Date;
        public DateTime _Expire;
        public string _Number;
        public string _Comment;
        public double _Qty;
        public double _QtySold;
        public double _QtyInitial;
        public double _CostPrice;
        public double _QtyMarked;
        /// <summary>
        /// Packed user-field bytes as read from the stream. They stay packed until UserField is
        /// first read, which then clears this field.
        /// </summary>
        byte[] _CustomFields;

        public bool MasterIsSet()
        {
            return Streaming.HasValue(_Item);
        }

        public Type GetMaster()
        {
            return typeof(Torlatec.DataModel.InvItem);
        }

        /// <summary>
        /// Copies the parent's company id, then takes the item from whichever of the three accepted
        /// parent types it is and resets _RowId to 0. A parent of any other type only sets the
        /// company id.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var master = MasterEntity as Torlatec.DataModel.InvItem;
            if (master != null)
            {
                _Item = master._Item;
                _RowId = 0;
                return;
            }
            var master2 = MasterEntity as Torlatec.DataModel.DCOrderLine;
            if (master2 != null)
            {
                _Item = master2._Item;
                _RowId = 0;
                return;
            }
            var master3 = MasterEntity as Torlatec.DataModel.InvSerieBatchOpen;
            if (master3 != null)
            {
                _Item = master3._Item;
                _RowId = 0;
                return;
            }
        }

        public Type BaseEntityType()
        {
            return typeof(InvSerieBatch);
        }

        public override bool Equals(object obj)
        {
            var other = obj as InvSerieBatch;
            // When the other record has an item, equality is by row id and item. Otherwise only
            // the same instance is equal, so two records without an item never compare equal.
            if (other != null && Streaming.HasValue(other._Item))
                return _RowId == other._RowId && _Item == other._Item;
            return (object)this == other;
        }

        /// <summary>
        /// Multiplies the two hashes; records that are equal under Equals share _Item and _RowId
        /// and so share this value.
        /// </summary>
        public override int GetHashCode() { return Util.GetHashCode(_Item) * Util.GetHashCode(_RowId); }

        /// <summary>
        /// Below 67 gives 2, 67 to 75 gives 3, 76 gives 4, and 77 and up gives 5. For example, 70
        /// passes the tests against 77 and 76 but fails the test against 67, giving 3.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            return ClientAPIVersion < 77 ? (ClientAPIVersion < 76 ? (ClientAPIVersion < 67 ? 2 : 3) : 4) : 5;
        }

        public int ClassId()
        {
            return CLASSID;
        }

        /// <summary>
        /// Writes fields in a fixed order that loadFields reads back one for one; SaveVersion picks
        /// the encoding of each quantity and whether later fields are written at all.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_RowId);
            Streaming.writeString(_Item, w);
            // An empty warehouse is written as a single zero byte in place of both warehouse and
            // location; loadFields reads a location only when the warehouse it reads is non-null.
            if (!string.IsNullOrEmpty(_Warehouse))
            {
                Streaming.writeString(_Warehouse, w);
                Streaming.writeString(_Location, w);
            }
            else
                w.writeByte0();

            // Version 5 writes quantities as doubles. Older versions write them as money values
            // scaled by 100 and converted to a long, so 2.5 becomes 250, and loadFields divides by
            // 100 to get 2.5 back.
            if (SaveVersion >= 5)
            {
                StreamingManager.writeDouble(_Qty, w);
                StreamingManager.writeDouble(_QtySold, w);
            }
            else
            {
                Streaming.writeMoney(NumberConvert.ToLong(100d * _Qty), w);
                Streaming.writeMoney(NumberConvert.ToLong(100d * _QtySold), w);
            }
            Streaming.writeString(_Number, w);
            Streaming.writeString(_Comment, w);
            Streaming.writeNum(_Flags, w);
            Streaming.writeSmallDate(_Date, w);
            Streaming.writeSmallDate(_Expire, w);
            // Cost price is written with writeMoney without the 100 scaling the quantities get,
            // and loadFields reads it back the same way.
            Streaming.writeMoney(_CostPrice, w);
            // Below version 4 _QtyInitial is not written at all, so loading such a stream leaves
            // the field as it was.
            if (SaveVersion >= 5)
            {
                StreamingManager.writeDouble(_QtyMarked, w);
                StreamingManager.writeDouble(_QtyInitial, w);
            }
            else
            {
                Streaming.writeMoney(NumberConvert.ToLong(100d * _QtyMarked), w);
                if (SaveVersion >= 4)
                    Streaming.writeMoney(NumberConvert.ToLong(100d * Util.Value(_QtyInitial)), w);
            }
            // The writer's company id is taken before packing because UserFieldDef looks up field
            // definitions by _CompanyId. It is assigned directly, so it replaces any earlier
            // value, unlike the CompanyId setter.
            _CompanyId = w.CompanyId;
            // Only version 5 carries user fields. An unpacked row is packed against the current
            // definitions, written, and its buffer released; when there is no row or packing
            // yields nothing, the stored bytes are written as they are.
            var customfields = SaveVersion >= 5 ? userFields?.PackFieldsInStreamingManager(UserFieldDef()) : null;
            if (customfields != null)
            {
                w.writeBytes(customfields);
                customfields.Release();
            }
            else if (SaveVersion >= 5)
                Streaming.writeBytes(_CustomFields, w);
        }

        /// <summary>
        /// Accepts stream versions 2 to 5 and reads in the order saveFields writes; fields that an
        /// older version lacks keep their previous values.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 2 || SavedWithVersion > 5)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            _Item = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvItem));
            _Warehouse = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvWarehouse));
            if (_Warehouse != null)
                _Location = r.readString(_Location);
            else
                _Location = null;
            if (SavedWithVersion >= 5)
            {
                _Qty = StreamingManager.readDouble(r);
                _QtySold = StreamingManager.readDouble(r);
            }
            else
            {
                // Older streams hold quantities scaled by 100, so a stored 1250 becomes 12.5.
                _Qty = Streaming.readMoney(r) / 100d;
                _QtySold = Streaming.readMoney(r) / 100d;
            }
            _Number = Streaming.readStringClientOrg(r, _Number, 40);
            _Comment = Streaming.readStringClientOrg(r, _Comment, 60);

            _Flags = Streaming.readByteNull(r);
            _Date = Streaming.readSmallDateNull(r);
            _Expire = Streaming.readSmallDateNull(r);
            _CostPrice = Streaming.readMoney(r);
            if (SavedWithVersion >= 5)
            {
                _QtyMarked = StreamingManager.readDouble(r);
                _QtyInitial = Streaming.readDoubleNull(r);
                _CustomFields = Streaming.readBytes(_CustomFields, r, out bool same); // do not release yet, it will be release in property.
                // Internal reads, or bytes that changed, drop any previously unpacked
                // fields so stale values are not kept.
                if (r.InternalUse || !same)
                    userFields = null;
            }
            else
            {
                // _QtyInitial is read only from version 4 on; version 2 and 3 streams leave it
                // untouched.
                _QtyMarked = Streaming.readMoney(r) / 100d;
                if (SavedWithVersion >= 4)
                    _QtyInitial = Streaming.readMoneyNull(r) / 100d;
            }
        }

        /// <summary>
        /// Reads from the unpacked row when there is one. Otherwise, if packed bytes exist,
        /// indexing UserField unpacks them first; with neither form present the result is null.
        /// </summary>
        public object GetUserFieldIdx(int index)
        {
            return userFields == null ? (_CustomFields == null ? null : this.UserField[index]) : userFields[index];
        }

        /// <summary>
        /// Like the other typed getters below, this uses the unpacked row, or unpacks the bytes
        /// through UserField when only they exist, and passes null to the TableFieldDataRow helper
        /// when neither exists.
        /// </summary>
        public long GetUserFieldInt64(int index)
        {
            return TableFieldDataRow._getInt64((userFields != null ? userFields : (_CustomFields == null ? null : this.UserField)), index);
        }

        public DateTime GetUserFieldDateTime(int index)
        {
            return TableFieldDataRow._getDateTime((userFields != null ? userFields : (_CustomFields == null ? null : this.UserField)), index);
        }

        public DateTime? GetUserFieldDateTimeNull(int index)
        {
            return TableFieldDataRow._getDateTimeNull((userFields != null ? userFields : (_CustomFields == null ? null : this.UserField)), index);
        }

        public double GetUserFieldDouble(int index)
        {
            return TableFieldDataRow._getDouble((userFields != null ? userFields : (_CustomFields == null ? null : this.UserField)), index);
        }

        public float GetUserFieldSingle(int index)
        {
            return TableFieldDataRow._getSingle((userFields != null ? userFields : (_CustomFields == null ? null : this.UserField)), index);
        }

        public bool GetUserFieldBoolean(int index)
        {
            return TableFieldDataRow._getBoolean((userFields != null ? userFields : (_CustomFields == null ? null : this.UserField)), index);
        }

        public string GetUserFieldString(int index)
        {
            return TableFieldDataRow._getString((userFields != null ? userFields : (_CustomFields == null ? null : this.UserField)), index);
        }

        /// <summary>
        /// The name-based overloads here and below resolve the name to an index through the
        /// company's field definitions for this class, then delegate to the index-based method.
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
        /// Like the other index-based setters, this writes into the unpacked row if one exists.
        /// Otherwise it creates a row through UserField only when the value differs from its type's
        /// default (0, DateTime.MinValue, null, false, empty string) or packed bytes exist, so
        /// storing 0 into a record with no user fields allocates nothing.
        /// </summary>
        public void SetUserFieldInt64(int index, long value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0L || _CustomFields != null)
                this.UserField.setValue(index, value);
        }

        public void SetUserFieldDateTime(int index, DateTime value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != DateTime.MinValue || _CustomFields != null)
                this.UserField.setValue(index, value);
        }

        public void SetUserFieldDateTimeNull(int index, DateTime? value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != null || _CustomFields != null)
                this.UserField.setValue(index, value);
        }

        public void SetUserFieldDouble(int index, double value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0d || _CustomFields != null)
                this.UserField.setValue(index, value);
        }

        public void SetUserFieldSingle(int index, float value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0f || _CustomFields != null)
                this.UserField.setValue(index, value);
        }

        public void SetUserFieldBoolean(int index, bool value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value || _CustomFields != null)
                this.UserField.setValue(index, value);
        }

        public void SetUserFieldString(int index, string value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (!string.IsNullOrEmpty(value) || _CustomFields != null)
                this.UserField.setValue(index, value);
        }

        public int UserFieldTableId() { return CLASSID; }

        /// <summary>
        /// The definitions depend on _CompanyId, which is why saveFields assigns it before packing.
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
        /// This goes through UserField, as do SetUserField and SetUserFieldIdx, so a record holding
        /// packed bytes is unpacked by the call.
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
        /// Indexing through UserField creates a row even when no packed bytes exist.
        /// </summary>
        public void SetUserFieldIdx(int index, object value)
        {
            UserField[index] = value;
        }

        public IEnumerable<Torlatec.Script.parser.UserDefinedField> UserFields { get { return UserFieldDef(); } }


        /// <summary>
        /// Replaces the user fields with the given values and discards the packed bytes, so the new
        /// row is what saveFields packs.
        /// </summary>
        public void SetUserFields(object[] Values)
        {
            userFields = new TableFieldDataRow(Values);
            _CustomFields = null;
        }

        /// <summary>
        /// On first read this builds a row from the packed bytes, which may be null, then clears
        /// the bytes so the row is the only copy. The setter replaces the row without touching
        /// _CustomFields.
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


        int _CompanyId;

        public int CompanyId
        {
            get { return _CompanyId; }
            // Once the value is non-zero this setter ignores new values, though SetMaster,
            // saveFields and loadFields assign the field directly.
            set { if (_CompanyId == 0) _CompanyId = value; }
        }

        public int RowId
        {
            get { return _RowId; }
            set { _RowId = value; }
        }

        /// <summary>
        /// Stores packed bytes without clearing userFields, so an existing unpacked row still takes
        /// precedence in the getters and in saveFields.
        /// </summary>
        public void SetCustomField(byte[] CustomFields)
        {
            _CustomFields = CustomFields;
        }
    }
}
