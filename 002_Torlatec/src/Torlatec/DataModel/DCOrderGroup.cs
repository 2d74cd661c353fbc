/*
 * Defines twenty concrete group and category record kinds on one abstract base, DCOrderGroup. They
 * differ only in the type code each returns from __DCType, and PrWorkSpace and ProjectBudgetGroup
 * also add a flag property over _Flags. The type code drives ClassId, which keys both user-field
 * definitions and streaming, and it drives Equals and GetHashCode, so kinds with equal row numbers
 * stay distinct. saveFields and loadFields handle the same field sequence, gated by a format
 * version that Version derives from the client API level. User fields live as raw bytes in
 * _CustomFields or as an unpacked TableFieldDataRow that UserField builds on first use.
 */
using System;
using System.Collections.Generic;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    public class PrTaskGroup : DCOrderGroup, TorlatecBaseEntity, IdKey, IdKeyName
    {
        /// <summary>
        /// Each subclass returns its own code. Across this file the codes run from 1 to 20 with no
        /// repeats, and ClassId, Equals and GetHashCode all read this code.
        /// </summary>
        internal override byte __DCType() { return 20; }
        public Type BaseEntityType() { return typeof(PrTaskGroup); }
    }

    public class PrWorkSpace : DCOrderGroup, TorlatecBaseEntity, IdKey, IdKeyName
    {
        internal override byte __DCType() { return 19; }
        public Type BaseEntityType() { return typeof(PrWorkSpace); }
        /// <summary>
        /// _Default is bit 2 of _Flags. The setter clears that bit and ORs it back only for true,
        /// leaving the other bits alone; for example, _Flags 3 set to false becomes 1. It persists
        /// only with save version 4 or later, because older formats write no flags.
        /// </summary>
        public bool _Default
        {
            get { return (_Flags & 2) != 0; }
            set { _Flags = (byte)(_Flags & ~2 | (value ? 2 : 0)); }
        }
    }

    public class ProjectBudgetGroup : DCOrderGroup, TorlatecBaseEntity, IdKey, IdKeyName
    {
        internal override byte __DCType() { return 18; }
        public Type BaseEntityType() { return typeof(ProjectBudgetGroup); }
        /// <summary>
        /// _Blocked is bit 1 of _Flags, updated the same way as _Default; for example, _Flags 2 set
        /// to true becomes 3.
        /// </summary>
        public bool _Blocked
        {
            get { return (_Flags & 1) != 0; }
            set { _Flags = (byte)(_Flags & ~1 | (value ? 1 : 0)); }
        }
    }

    public class InvCategoryGroup : DCOrderGroup, TorlatecBaseEntity, IdKey, IdKeyName
    {
        /// <summary>
        /// Code 17 is the highest code that ClassId maps with the 171 offset, giving 188. Code 18
        /// on ProjectBudgetGroup already uses the 302 offset, giving 320.
        /// </summary>
        internal override byte __DCType() { return 17; }
        public Type BaseEntityType() { return typeof(InvCategoryGroup); }
    }

    public class InvBrandGroup : DCOrderGroup, TorlatecBaseEntity, IdKey, IdKeyName
    {
        internal override byte __DCType() { return 16; }
        public Type BaseEntityType() { return typeof(InvBrandGroup); }
    }

    public class InvDiscountGroup : DCOrderGroup, TorlatecBaseEntity, IdKey, IdKeyName
    {
        internal override byte __DCType() { return 15; }
        public Type BaseEntityType() { return typeof(InvDiscountGroup); }
    }
    public class ProductionOrderGroup : DCOrderGroup, TorlatecBaseEntity, IdKey, IdKeyName
    {
        internal override byte __DCType() { return 14; }
        public Type BaseEntityType() { return typeof(ProductionOrderGroup); }
    }

    public class FAMCategory : DCOrderGroup, TorlatecBaseEntity, IdKey, IdKeyName
    {
        internal override byte __DCType() { return 13; }
        public Type BaseEntityType() { return typeof(FAMCategory); }
    }

    public class FAMLocation : DCOrderGroup, TorlatecBaseEntity, IdKey, IdKeyName
    {
        internal override byte __DCType() { return 12; }
        public Type BaseEntityType() { return typeof(FAMLocation); }
    }

    public class WorkInstallationGroup : DCOrderGroup, TorlatecBaseEntity, IdKey, IdKeyName
    {
        internal override byte __DCType() { return 11; }
        public Type BaseEntityType() { return typeof(WorkInstallationGroup); }
    }
    public class DeliveryTerm : DCOrderGroup, TorlatecBaseEntity, IdKey, IdKeyName
    {
        internal override byte __DCType() { return 10; }
        public Type BaseEntityType() { return typeof(DeliveryTerm); }
    }

    public class EmployeeGroup : DCOrderGroup, TorlatecBaseEntity, IdKey, IdKeyName
    {
        internal override byte __DCType() { return 9; }
        public Type BaseEntityType() { return typeof(EmployeeGroup); }
    }

    public class AttachmentGroup : DCOrderGroup, TorlatecBaseEntity, IdKey, IdKeyName
    {
        internal override byte __DCType() { return 8; }
        public Type BaseEntityType() { return typeof(AttachmentGroup); }
    }

    public class NoteGroup : DCOrderGroup, TorlatecBaseEntity, IdKey, IdKeyName
    {
        internal override byte __DCType() { return 7; }
        public Type BaseEntityType() { return typeof(NoteGroup); }
    }

    public class CrmCampaignGroup : DCOrderGroup, TorlatecBaseEntity, IdKey, IdKeyName
    {
        internal override byte __DCType() { return 6; }
        public Type BaseEntityType() { return typeof(CrmCampaignGroup); }
    }

    public class CrmFollowUpGroup : DCOrderGroup, TorlatecBaseEntity, IdKey, IdKeyName
    {
        internal override byte __DCType() { return 5; }
        public Type BaseEntityType() { return typeof(CrmFollowUpGroup); }
    }

    public class CrmGroup : DCOrderGroup, TorlatecBaseEntity, IdKey, IdKeyName
    {
        internal override byte __DCType() { return 4; }
        public Type BaseEntityType() { return typeof(CrmGroup); }
    }

    public class ShipmentType : DCOrderGroup, TorlatecBaseEntity, IdKey, IdKeyName
    {
        internal override byte __DCType() { return 3; }
        public Type BaseEntityType() { return typeof(ShipmentType); }
    }

    public class CreditorOrderGroup : DCOrderGroup, TorlatecBaseEntity, IdKey, IdKeyName
    {
        internal override byte __DCType() { return 2; }
        public Type BaseEntityType() { return typeof(CreditorOrderGroup); }
    }

    public class DebtorOrderGroup : DCOrderGroup, TorlatecBaseEntity, IdKey, IdKeyName
    {
        internal override byte __DCType() { return 1; }
        public Type BaseEntityType() { return typeof(DebtorOrderGroup); }
    }

    public abstract partial class DCOrderGroup : ITableFieldData, TorlatecStreamableEntity
    {
        /// <summary>
        /// Equals the highest code returned by the subclasses in this file.
        /// </summary>
        private const byte MAX_DCTYPE = 20;
        /// <summary>
        /// Unpacked user-field row. It stays null until UserField builds it from _CustomFields,
        /// SetUserFields supplies it, or loadFields shares it from a cached record.
        /// </summary>
        TableFieldDataRow userFields;
        const byte _DCType = (byte)0;

        /// <summary>
        /// Set by SetMaster or by the CompanyId setter while it is still 0. saveFields and
        /// loadFields overwrite it from the writer or reader. Every user-field definition lookup
        /// uses it as the company key.
        /// </summary>
        internal int _CompanyId;
        /// <summary>
        /// Held as a short, so the RowId setter keeps only 16 bits. A value of 0 means the group
        /// has no row number, which switches Equals to instance identity.
        /// </summary>
        private short _RowNo;
        /// <summary>
        /// Bit 1 backs _Blocked and bit 2 backs _Default. The field is streamed only from save
        /// version 4.
        /// </summary>
        internal byte _Flags;
        public string _Number, _Name, _Account;
        /// <summary>
        /// Packed user-field bytes as last read. They stay set after UserField unpacks them, but
        /// saveFields writes them only when no unpacked row exists.
        /// </summary>
        byte[] _CustomFields;

        /// <summary>
        /// A null master is ignored. Otherwise the group takes the master's company and its row
        /// number returns to 0.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            if (MasterEntity != null)
            {
                _CompanyId = MasterEntity.CompanyId;
                _RowNo = 0; // parent should reset _RowId, if this is a new object
            }
        }

        /// <summary>
        /// Every concrete subclass in this file overrides this. With the base value 0, ClassId
        /// would return 171.
        /// </summary>
        internal virtual byte __DCType() { return 0; }

        public int RowId { get { return _RowNo; } set { _RowNo = (short)value; } }

        /// <summary>
        /// KeyStr and PropertyOfKeyStr both point at the Number field, which the generated part
        /// marks as the key.
        /// </summary>
        public string KeyStr { get { return _Number; } set { _Number = value; } }

        public string KeyName { get { return _Name; } }

        public string PropertyOfKeyStr { get { return "Number"; } }
        public DateTime UpdatedAt { get; set; }
        /// <summary>
        /// The setters of HasNotes and HasDocs discard their value, and both getters return false.
        /// </summary>
        public bool HasNotes { set { } get { return false; } }
        public bool HasDocs { set { } get { return false; } }
        public object Attachment { get; set; }

        /// <summary>
        /// When either side has a row number, the two are equal only with the same row number and
        /// the same type code. So a DebtorOrderGroup and a CreditorOrderGroup that both have row 5
        /// differ. When both numbers are 0, only the same instance is equal, and a non-group
        /// argument is never equal.
        /// </summary>
        public override bool Equals(Object obj)
        {
            var o = obj as DCOrderGroup;
            if (o != null)
            {
                if (o._RowNo != 0 || _RowNo != 0)
                    return _RowNo == o._RowNo && (__DCType() == o.__DCType());
            }
            return (obj == this);
        }
        /// <summary>
        /// Equal numbered groups share row number and type code, so they hash alike. For example,
        /// row 5 of type 3 gives 5 * 3 * 1024 = 15360. Every group with row number 0 hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            return _RowNo * (__DCType()) * 1024;
        }

        /// <summary>
        /// Maps the client API level to a stream format. Below 67 gives 1, 67 to 79 gives 2, 80 to
        /// 83 gives 3, and 84 or above gives 4, the top of the range loadFields accepts.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 84)
            {
                if (ClientAPIVersion < 80)
                {
                    if (ClientAPIVersion < 67)
                        return 1;
                    else
                        return 2;
                }

                return 3;
            }

            return 4;
        }
        /// <summary>
        /// For example, PrTaskGroup (code 20) gets 322 and InvCategoryGroup (code 17) gets 188.
        /// </summary>
        public int ClassId()
        {
            byte _DCType = __DCType();
            // Types up to 17 use 171 + __DCType, later types use 302 + __DCType
            if (_DCType <= 17)
                return 171 + _DCType;
            else
                return 302 + _DCType;
        }

        /// <summary>
        /// Writes the row number, Number, Name, flags (version 4 and up), Account, then user fields
        /// (version 3 and up). loadFields reads them back in this order.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeShortId(_RowNo, w);
            w.write(_Number);
            w.write(_Name);
            if (SaveVersion >= 4)
                Streaming.writeNum(_Flags, w);
            w.write(_Account);
            // The company comes from the writer so that UserFieldDef, called just below, looks up
            // definitions for the writer's company.
            _CompanyId = w.CompanyId;
            // An unpacked row takes precedence over the raw bytes. If packing returns null, a
            // single zero byte is written in its place.
            if (userFields != null && SaveVersion >= 3)
            {
                var sResult = userFields.PackFieldsInStreamingManager(UserFieldDef());
                if (sResult != null)
                {
                    w.writeBytes(sResult);
                    sResult.Release();
                }
                else
                    w.writeByte0();
            }
            else if (SaveVersion >= 3)
                Streaming.writeBytes(_CustomFields, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Versions outside 1 to 4 go to VersionException.Exit before anything is read.
            if (SavedWithVersion < 1 || SavedWithVersion > 4)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _RowNo = StreamingManager.readShortId(r);
            // The cached record with this type, company and row number supplies the previous
            // values passed to each read below. If no such record exists, this object supplies
            // them.
            var cached = Company.GetRecordFromCache(_CompanyId, ((TorlatecBaseEntity)this).BaseEntityType(), _RowNo) as DCOrderGroup ?? this;

            // The limits 20 and 40 match the StringLength attributes on Number and Name.
            _Number = Streaming.readString(r, cached._Number, 20);
            _Name = Streaming.readString(r, cached._Name, 40);
            // Streams older than version 4 carry no flags, so _Flags keeps its current value.
            if (SavedWithVersion >= 4)
                _Flags = Streaming.readByteNull(r);
            _Account = Streaming.ReadKeyStr(r, typeof(GLAccount));
            // Before version 3, neither _CustomFields nor userFields is touched.
            if (SavedWithVersion >= 3)
            {
                bool isSameAsCache;
                _CustomFields = Streaming.readBytes(cached._CustomFields, r, out isSameAsCache);
                // When the bytes match the cached record's and the reader is not for internal use,
                // the cached unpacked row is shared rather than unpacked again. Otherwise the row
                // is dropped and rebuilt on demand.
                if (isSameAsCache && !r.InternalUse)
                    userFields = cached.userFields;
                else
                    userFields = null;
            }
        }

        /// <summary>
        /// Unpacks through UserField only when raw bytes exist. With neither bytes nor a row it
        /// returns null without creating one.
        /// </summary>
        public object GetUserFieldIdx(int index)
        {
            if (userFields == null)
            {
                if (_CustomFields != null)
                    return UserField[index];
                return null;
            }
            return userFields[index];
        }

        /// <summary>
        /// Each typed getter hands the helper the unpacked row, a row built from the raw bytes, or
        /// null when there are no user fields. A plain read therefore never creates an empty row.
        /// </summary>
        public long GetUserFieldInt64(int index) { return TableFieldDataRowBase._getInt64(userFields ?? (_CustomFields == null ? null : UserField), index); }
        public DateTime GetUserFieldDateTime(int index) { return TableFieldDataRowBase._getDateTime(userFields ?? (_CustomFields == null ? null : UserField), index); }
        public DateTime? GetUserFieldDateTimeNull(int index) { return TableFieldDataRowBase._getDateTimeNull(userFields ?? (_CustomFields == null ? null : UserField), index); }
        public double GetUserFieldDouble(int index) { return TableFieldDataRowBase._getDouble(userFields ?? (_CustomFields == null ? null : UserField), index); }
        public float GetUserFieldSingle(int index) { return TableFieldDataRowBase._getSingle(userFields ?? (_CustomFields == null ? null : UserField), index); }
        public bool GetUserFieldBoolean(int index) { return TableFieldDataRowBase._getBoolean(userFields ?? (_CustomFields == null ? null : UserField), index); }
        public string GetUserFieldString(int index) { return TableFieldDataRowBase._getString(userFields ?? (_CustomFields == null ? null : UserField), index); }

        /// <summary>
        /// The name overloads, both getters and setters, resolve the index through
        /// GetUserFieldIndex for this company and ClassId, then call the index overload.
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
        /// With no row and no raw bytes, a default value is dropped instead of forcing a row into
        /// being. The defaults are 0 here, and DateTime.MinValue, null, 0d, 0f, false or an empty
        /// string in the overloads below. Any other value creates the row through UserField.
        /// </summary>
        public void SetUserFieldInt64(int index, long value)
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
            else if (value != false || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldString(int index, string value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (!string.IsNullOrEmpty(value) || _CustomFields != null)
                UserField.setValue(index, value);
        }
        /// <summary>
        /// Group user-field tables are keyed by the same class id used for streaming.
        /// </summary>
        public int UserFieldTableId()
        {
            return ClassId();
        }

        public TableField[] UserFieldDef()
        {
            return TableFieldDataRow.GetFieldDef(_CompanyId, ClassId());
        }

        public int GetUserFieldIndex(string Name)
        {
            return TableField.GetUserFieldIndex(_CompanyId, ClassId(), Name);
        }

        public object GetUserField(string Name)
        {
            // GetUserField, SetUserField and SetUserFieldIdx go through UserField, so they build a
            // row even when the group has no user fields yet.
            return TableField.GetUserField(_CompanyId, ClassId(), UserField, Name);
        }

        public bool SetUserField(string Name, object value)
        {
            return TableField.SetUserField(_CompanyId, ClassId(), UserField, Name, value);
        }

        public void SetUserFieldIdx(int index, object value)
        {
            UserField[index] = value;
        }

        public IEnumerable<Torlatec.Script.parser.UserDefinedField> UserFields
        {
            get { return UserFieldDef(); }
        }

        /// <summary>
        /// Replaces the unpacked row and leaves _CustomFields as it is. saveFields still writes the
        /// new row, because an unpacked row takes precedence.
        /// </summary>
        public void SetUserFields(object[] Values)
        {
            userFields = new TableFieldDataRow(Values);
        }

        public TableFieldDataRow UserField
        {
            // Built once from the raw bytes for this company and ClassId; the raw bytes remain set
            // afterwards.
            get { return userFields ?? (userFields = new TableFieldDataRow(_CustomFields, _CompanyId, ClassId())); }
            set { userFields = value; }
        }
        /// <summary>
        /// Protected, so only the subclasses above can be created.
        /// </summary>
        protected DCOrderGroup() { }
    }
}
