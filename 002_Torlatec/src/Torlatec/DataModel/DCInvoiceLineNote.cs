/*
 * Holds the note for one invoice line: text, two dates, a week byte, a remaining value and
 * optional user-defined fields. SetMaster copies the company, invoice row, line number and type
 * from an InvTrans. saveFields writes a flag word and then only the values whose bits are set, and
 * loadFields reads them back in the same order. User fields live either as packed bytes in
 * _CustomFields or as a TableFieldDataRow in userFields. The UserField property unpacks the bytes
 * on first use and then drops them. Field definitions are looked up by company and by the
 * order-line class id derived from _DCType.
 */
using System;
using System.Collections.Generic;
using Torlatec.Common;
using static Torlatec.Script.parser;

namespace Torlatec.DataModel
{
    public class DCInvoiceLineNote : TorlatecChildEntity, ITableFieldData
    {
        /// <summary>
        /// Assigned only by SetMaster, loadFields, saveFields (when user fields are written) and
        /// the CompanyId setter (while still zero).
        /// </summary>
        int _CompanyId;
        int _InvoiceRowId;
        int _LineNumber;
        public string _Note;
        public byte _Week;

        public byte _DCType;
        public DateTime _DateOnOrder;
        public DateTime _ExpectedDate;
        public Double _Remaining;

        public bool MasterIsSet()
        {
            // A master whose line number is 0 leaves the note looking unset.
            return _LineNumber != 0;
        }

        public Type GetMaster()
        {
            return typeof(InvTrans);
        }

        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            // For a master that is not an InvTrans, only the company is taken; the row, line and
            // type stay as they were.
            _CompanyId = MasterEntity.CompanyId;
            if (MasterEntity is InvTrans trans)
            {
                _InvoiceRowId = trans._InvoiceRowId;
                _LineNumber = trans._LineNumber;
                _DCType = trans._MovementType;
            }
        }

        public Type BaseEntityType() { return typeof(DCInvoiceLineNote); }

        public override bool Equals(object obj)
        {
            // A non-note obj gives row null, and the final reference check against null returns
            // false.
            var row = obj as DCInvoiceLineNote;
            if (row != null && _LineNumber != 0)
                return (_LineNumber == row._LineNumber);

            return ((object)this == (object)row);
        }

        public override int GetHashCode()
        {
            // Consistent with Equals: equal notes share a line number, and unnumbered notes all
            // hash to 0.
            return _LineNumber;
        }

        /// <summary>
        /// The subclasses return a constant here. The base class returns the stored field.
        /// </summary>
        public virtual byte __DCType() { return _DCType; }

        public int Version(int ClientAPIVersion)
        {
            // Clients at API version 49 or later get format 2; older clients get format 1.
            return ClientAPIVersion >= 49 ? 2 : 1;
        }

        public int ClassId()
        {
            // Type 2 gives 157; any other value, including 0, gives 155.
            return __DCType() == 2 ? 157 : 155;
        }

        /// <summary>
        /// Packed user-field bytes as loaded. They are null once UserField or SetUserFields has
        /// moved the data into userFields.
        /// </summary>
        protected byte[] _CustomFields;

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // assume that _CompanyId is set by master

            w.writeNum(_InvoiceRowId);
            // The write order here must mirror loadFields field for field.
            w.writeNum(_LineNumber);
            int flags;

            if (SaveVersion >= 2)
            {
                // Flag bits: 1 note, 2 user fields, 4 date on order, 8 expected date, 16 week, 32
                // remaining. For example, a note with an expected date gives 1|8 = 9.
                w.write(__DCType());
                flags = 0;
                if (_Note != null) flags |= 1;
                if (_CustomFields != null || userFields != null) flags |= 2;
                if (Streaming.HasValue(_DateOnOrder)) flags |= 4;
                if (Streaming.HasValue(_ExpectedDate)) flags |= 8;
                if (Streaming.HasValue(_Week)) flags |= 16;
                if (Streaming.HasValue(_Remaining)) flags |= 32;
            }
            else
            {
                // The old format carries only the note, and it also resets _DCType on the object
                // itself to 1.
                _DCType = 1;
                flags = 1;
            }
            w.writeNum(flags);

            // Values follow in bit order 1, 4, 8, 16, 32. The user fields (bit 2) come last.
            if ((flags & 1) != 0) StreamingManager.writeString(_Note, w);
            if ((flags & 4) != 0) Streaming.writeSmallDate(_DateOnOrder, w);
            if ((flags & 8) != 0) Streaming.writeSmallDate(_ExpectedDate, w);
            if ((flags & 16) != 0) w.write(_Week);
            if ((flags & 32) != 0) w.write(_Remaining);
            if ((flags & 2) != 0)
            {
                // The writer's company is needed so UserFieldDef can find the field definitions. A
                // local copy ensures the null test and PackFields use the same row.
                _CompanyId = w.CompanyId;
                var fieldCopy = userFields;
                var bytes = fieldCopy != null ? fieldCopy.PackFields(UserFieldDef()) : _CustomFields;
                Streaming.writeBytes(bytes, w);
            }
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only versions 1 and 2 are accepted; anything else goes to VersionException.Exit.
            if (SavedWithVersion < 1 || SavedWithVersion > 2)
                VersionException.Exit(this, SavedWithVersion);

            // The company comes from the reader, not the stream, and must be set before any
            // user-field lookup.
            _CompanyId = r.CompanyId;
            _InvoiceRowId = (int)r.readNum();
            _LineNumber = (int)r.readNum();
            int flags;
            if (SavedWithVersion >= 2)
            {
                _DCType = r.readByte();
                flags = (int)r.readNum();
            }
            else
            {
                // Version 1 data has no type byte or flag word, so only the note is read.
                _DCType = 1;
                flags = 1;
            }
            if ((flags & 1) != 0) _Note = StreamingManager.readString(r, 1000);
            if ((flags & 4) != 0) _DateOnOrder = Streaming.readSmallDateNull(r);
            if ((flags & 8) != 0) _ExpectedDate = Streaming.readSmallDateNull(r);
            if ((flags & 16) != 0) _Week = r.readByte();
            if ((flags & 32) != 0) _Remaining = r.readDouble();
            // User fields are kept packed. userFields is cleared next so an old unpacked row
            // cannot shadow the freshly read bytes.
            if ((flags & 2) != 0) _CustomFields = Streaming.readBytes(r);
            userFields = null;
        }

        /// <summary>
        /// When non-null, this row takes precedence over _CustomFields in every getter and setter.
        /// </summary>
        private TableFieldDataRow userFields;
        public object GetUserFieldIdx(int index)
        {
            // With neither form present, this returns null without creating a row. Otherwise
            // UserField unpacks the bytes.
            if (userFields == null)
                return _CustomFields != null ? UserField[index] : null;
            return userFields[index];
        }
        /// <summary>
        /// The typed getters pass null to the TableFieldDataRow helper when there is neither a row
        /// nor bytes, so reading never allocates a row.
        /// </summary>
        public Int64 GetUserFieldInt64(int index) { return TableFieldDataRow._getInt64(userFields ?? (_CustomFields != null ? UserField : null), index); }
        public DateTime GetUserFieldDateTime(int index) { return TableFieldDataRow._getDateTime(userFields ?? (_CustomFields != null ? UserField : null), index); }
        public DateTime? GetUserFieldDateTimeNull(int index) { return TableFieldDataRow._getDateTimeNull(userFields ?? (_CustomFields != null ? UserField : null), index); }
        public double GetUserFieldDouble(int index) { return TableFieldDataRow._getDouble(userFields ?? (_CustomFields != null ? UserField : null), index); }
        public float GetUserFieldSingle(int index) { return TableFieldDataRow._getSingle(userFields ?? (_CustomFields != null ? UserField : null), index); }
        public bool GetUserFieldBoolean(int index) { return TableFieldDataRow._getBoolean(userFields ?? (_CustomFields != null ? UserField : null), index); }
        public string GetUserFieldString(int index) { return TableFieldDataRow._getString(userFields ?? (_CustomFields != null ? UserField : null), index); }
        public void SetUserFieldInt64(int index, Int64 value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else
            {
                // On a note with no user-field data, a default value (0, MinValue, null, false or
                // an empty string) is skipped so no row is created. For example,
                // SetUserFieldInt64(3, 0) leaves both forms null, while SetUserFieldInt64(3, 7)
                // builds a row through UserField.
                if (value != 0 || _CustomFields != null)
                    UserField.setValue(index, value);
            }
        }
        public void SetUserFieldDateTime(int index, DateTime value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else
            {
                if (value != DateTime.MinValue || _CustomFields != null)
                    UserField.setValue(index, value);
            }
        }
        public void SetUserFieldDateTimeNull(int index, DateTime? value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else
            {
                if (value != null || _CustomFields != null)
                    UserField.setValue(index, value);
            }
        }
        public void SetUserFieldDouble(int index, double value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else
            {
                if (value != 0 || _CustomFields != null)
                    UserField.setValue(index, value);
            }
        }
        public void SetUserFieldSingle(int index, float value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else
            {
                if (value != 0 || _CustomFields != null)
                    UserField.setValue(index, value);
            }
        }
        public void SetUserFieldBoolean(int index, bool value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else
            {
                if (value != false || _CustomFields != null)
                    UserField.setValue(index, value);
            }
        }

        public void SetUserFieldString(int index, string value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else
            {
                if ((value != null && value != string.Empty) || _CustomFields != null)
                    UserField.setValue(index, value);
            }
        }

        public int UserFieldTableId()
        {
            // Uses the stored _DCType field, not the overridable __DCType(), so it depends on
            // SetMaster or loadFields having set that field.
            return DCOrderLine.OrderLineClassId(_DCType);
        }

        public TableField[] UserFieldDef()
        {
            return TableFieldDataRow.GetFieldDef(_CompanyId, DCOrderLine.OrderLineClassId(_DCType));
        }

        public int GetUserFieldIndex(string Name)
        {
            return TableField.GetUserFieldIndex(_CompanyId, DCOrderLine.OrderLineClassId(_DCType), Name);
        }

        public object GetUserField(string Name)
        {
            // Passing UserField forces the packed bytes to be unpacked, even for a read.
            return TableField.GetUserField(_CompanyId, DCOrderLine.OrderLineClassId(_DCType), UserField, Name);
        }

        public bool SetUserField(string Name, object value)
        {
            return TableField.SetUserField(_CompanyId, DCOrderLine.OrderLineClassId(_DCType), UserField, Name, value);
        }

        public void SetUserFieldIdx(int index, object value)
        {
            // Unlike the typed setters, this always unpacks or creates the row, even when the
            // value is a default.
            UserField[index] = value;
        }

        public IEnumerable<UserDefinedField> UserFields
        {
            get { return UserFieldDef(); }
        }

        public void SetUserFields(object[] Values)
        {
            // Replaces both forms with a row built from Values, so the next save packs from this
            // row.
            userFields = new TableFieldDataRow(Values);
            _CustomFields = null;
        }

        /// <summary>
        /// Each name overload resolves the index through GetUserFieldIndex and delegates to the
        /// index overload above.
        /// </summary>
        public Int64 GetUserFieldInt64(string Name) { return GetUserFieldInt64(GetUserFieldIndex(Name)); }
        public DateTime GetUserFieldDateTime(string Name) { return GetUserFieldDateTime(GetUserFieldIndex(Name)); }
        public DateTime? GetUserFieldDateTimeNull(string Name) { return GetUserFieldDateTimeNull(GetUserFieldIndex(Name)); }
        public double GetUserFieldDouble(string Name) { return GetUserFieldDouble(GetUserFieldIndex(Name)); }
        public float GetUserFieldSingle(string Name) { return GetUserFieldSingle(GetUserFieldIndex(Name)); }
        public bool GetUserFieldBoolean(string Name) { return GetUserFieldBoolean(GetUserFieldIndex(Name)); }
        public string GetUserFieldString(string Name) { return GetUserFieldString(GetUserFieldIndex(Name)); }
        public void SetUserFieldInt64(string Name, Int64 value) { SetUserFieldInt64(GetUserFieldIndex(Name), value); }
        public void SetUserFieldDateTime(string Name, DateTime value) { SetUserFieldDateTime(GetUserFieldIndex(Name), value); }
        public void SetUserFieldDateTimeNull(string Name, DateTime? value) { SetUserFieldDateTimeNull(GetUserFieldIndex(Name), value); }
        public void SetUserFieldDouble(string Name, double value) { SetUserFieldDouble(GetUserFieldIndex(Name), value); }
        public void SetUserFieldSingle(string Name, float value) { SetUserFieldSingle(GetUserFieldIndex(Name), value); }
        public void SetUserFieldBoolean(string Name, bool value) { SetUserFieldBoolean(GetUserFieldIndex(Name), value); }
        public void SetUserFieldString(string Name, string value) { SetUserFieldString(GetUserFieldIndex(Name), value); }

        public TableFieldDataRow UserField
        {
            get
            {
                // Lazy unpacking: the row is built from the bytes (which may be null) with the
                // company and class id. The bytes are then cleared so saveFields packs from the
                // row. _CompanyId and _DCType must already be set.
                if (userFields == null)
                {
                    userFields = new TableFieldDataRow(_CustomFields, _CompanyId, DCOrderLine.OrderLineClassId(_DCType));
                    _CustomFields = null;
                }
                return userFields;
            }
            // Setting does not touch _CustomFields. A null value makes the getters fall back to
            // any bytes that are still held.
            set { userFields = value; }
        }

        public int CompanyId
        {
            get { return _CompanyId; }
            // Takes effect only while the company is zero. SetMaster and loadFields still
            // overwrite it directly.
            set { if (_CompanyId == 0) _CompanyId = value; }
        }
    }
}
