/*
 * Represents a project task with dates, quantity, amount, time range, key references and
 * user-defined fields, attached to a Project master. Serialisation uses a bit mask of which fields
 * follow. From layout 5 the mask is written to the stream, and key fields equal to those of the
 * previous task on the same writer are left out. Older layouts use a fixed mask known to both
 * sides. The previous task is shared through the writer's and reader's clientParm, so tasks must
 * be loaded in the same order they were saved. User fields live either as raw packed bytes or as
 * an unpacked row, and are converted lazily on first access.
 */
using System;
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.Common.User;
using Torlatec.Common.Utility;
using static Torlatec.Script.parser;

namespace Torlatec.DataModel
{
    public class ProjectTask : ITableFieldData, TorlatecChildEntity, TorlatecBaseEntity, TorlatecStreamableEntity, IdKeyName, IdKey, IRowId
    {
        public const int CLASSID = 198;

        /// <summary>
        /// Unpacked user field row; while it is null, the values, if any, sit packed in
        /// _CustomFields.
        /// </summary>
        TableFieldDataRow userFields = null;
        int _CompanyId;
        protected internal int _RowId;
        public string _Project;
        public string _Employee;
        public string _WorkSpace;
        public string _Group;
        public string _PayrollCategory;
        public string _Task;
        /// <summary>
        /// Bit 0 marks the task blocked and bit 1 marks it ended; see _Blocked and _Ended.
        /// </summary>
        byte _Flags;
        public string _Name;
        public DateTime _StartDate, _EndDate;
        public string _Follows;
        public string _Description;
        public double _Qty;
        public double _Amount;
        public Int16 _FromTime, _ToTime;

        byte[] _CustomFields;

        public string KeyName { get { return _Name; } }
        public string PropertyOfKeyStr { get { return "Task"; } }

        public bool MasterIsSet()
        {
            return Streaming.HasValue(_Project);
        }
        public Type GetMaster()
        {
            return typeof(Torlatec.DataModel.Project);
        }

        /// <summary>
        /// Takes the company from any master. A Project master also supplies the project key and
        /// clears the row id, so the task no longer matches its former row by id.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var obj = MasterEntity as Torlatec.DataModel.Project;
            if (obj != null)
            {
                _Project = obj._Number;
                _RowId = 0;
            }
        }

        public DateTime UpdatedAt { get; set; }
        /// <summary>
        /// These members are fixed: reads give false or null, and writes are discarded.
        /// </summary>
        public bool HasNotes { get { return false; } set { } }
        public bool HasDocs { get { return false; } set { } }
        public object Attachment { get { return null; } set { } }

        /// <summary>
        /// Setting clears the bit first and then ORs it back only when true, so the other flag bits
        /// are kept.
        /// </summary>
        public bool _Blocked { get { return (_Flags & (1 << 0)) != 0; } set { _Flags = (byte)((_Flags & ~(1 << 0)) | (value ? (1 << 0) : 0)); } }
        public bool _Ended { get { return (_Flags & (1 << 1)) != 0; } set { _Flags = (byte)((_Flags & ~(1 << 1)) | (value ? (1 << 1) : 0)); } }

        public Type BaseEntityType()
        {
            return typeof(ProjectTask);
        }

        /// <summary>
        /// Tasks with a row id on either side compare by id. When both ids are 0, only the same
        /// instance is equal, and anything that is not a task gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var inv = obj as ProjectTask;
            if (inv != null)
            {
                if (inv._RowId != 0 || _RowId != 0)
                    return _RowId == inv._RowId;
            }
            return object.ReferenceEquals(this, inv);
        }

        public override int GetHashCode() { return _RowId; }

        /// <summary>
        /// Maps the client API to a layout: below 70 gives 1, 70 to 81 gives 2, 82 to 85 gives 3,
        /// 86 and 87 give 4, and 88 or above gives 5.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 88)
            {
                if (ClientAPIVersion < 86)
                {
                    if (ClientAPIVersion < 82)
                    {
                        if (ClientAPIVersion < 70)
                            return 1;
                        return 2;
                    }
                    return 3;
                }
                return 4;
            }
            return 5;
        }

        public int ClassId()
        {
            return CLASSID;
        }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            int fields;
            ProjectTask master;
            if (SaveVersion >= 5)
            {
                // The task written before this one on the same writer is the reference for the key
                // fields, and this task becomes the reference for the next one.
                master = w.clientParm as ProjectTask;
                w.clientParm = this;
                fields = 0;
                // Each bit states whether a field follows: 0 start date, 1 project, 2 payroll
                // category, 3 workspace, 4 employee, 5 group, 6 end date, 7 quantity, 8 amount, 9
                // follows, 10 description, 11 user fields, 12 from time, 13 to time.
                if (Util.HasValue(_StartDate)) fields |= (1 << 0);
                if (master != null)
                {
                    // A key is written only when it differs from the previous task; the reader
                    // then copies the omitted keys from its own previous task.
                    if (_Project != master._Project) fields |= (1 << 1);
                    if (_PayrollCategory != master._PayrollCategory) fields |= (1 << 2);
                    if (_WorkSpace != master._WorkSpace) fields |= (1 << 3);
                    if (_Employee != master._Employee) fields |= (1 << 4);
                    if (_Group != master._Group) fields |= (1 << 5);
                }
                else fields |= 2 + 4 + 8 + 16 + 32;
                if (Util.HasValue(_EndDate)) fields |= (1 << 6);
                if (Util.HasValue(_Qty)) fields |= (1 << 7);
                if (Util.HasValue(_Amount)) fields |= (1 << 8);
                if (_Follows != null) fields |= (1 << 9);
                if (_Description != null) fields |= (1 << 10);
                if (_CustomFields != null || userFields != null) fields |= (1 << 11);
                if (_FromTime != 0) fields |= (1 << 12);
                if (_ToTime != 0) fields |= (1 << 13);
                w.writeNum(fields);
            }
            else // backward
            {
                master = null;
                // Older layouts have no mask in the stream, so both sides derive it from the
                // version. 67 is bits 0, 1 and 6 (start date, project, end date), and version 3,
                // for example, gives 67 + 512 + 16 = 595. Quantity, amount and the time fields are
                // never written in these layouts.
                fields = 67;
                if (SaveVersion >= 2) fields += (1 << 9);
                if (SaveVersion >= 3) fields += (1 << 4);
                if (SaveVersion >= 4) fields += (1 << 10) + (1 << 11);
            }

            // The fixed header of row id, task, name and flags comes before the optional fields,
            // in the order loadFields reads them.
            w.writeNum(_RowId);
            if (SaveVersion >= 2)
                w.write(_Task);
            else
                w.writeByte0();
            w.write(_Name);
            w.write(_Flags);
            if ((fields & (1 << 0)) != 0) Streaming.writeSmallDate(_StartDate, w);
            if ((fields & (1 << 6)) != 0) Streaming.writeSmallDate(_EndDate, w);
            if ((fields & (1 << 7)) != 0) StreamingManager.writeDouble(_Qty, w);
            if ((fields & (1 << 8)) != 0) Streaming.writeMoneyNotNull(_Amount, w);
            if ((fields & (1 << 12)) != 0) w.writeNum(_FromTime);
            if ((fields & (1 << 13)) != 0) w.writeNum(_ToTime);

            // The optional fields follow in a fixed order that is not bit order, and loadFields
            // must read them in this same sequence.
            if ((fields & (1 << 3)) != 0) w.write(_WorkSpace);
            if ((fields & (1 << 5)) != 0) w.write(_Group);
            if ((fields & (1 << 2)) != 0) w.write(_PayrollCategory);
            if ((fields & (1 << 1)) != 0) w.write(_Project);
            if ((fields & (1 << 9)) != 0) w.write(_Follows);
            if ((fields & (1 << 4)) != 0) w.write(_Employee);
            if ((fields & 1024) != 0)
                w.write(_Description);
            if ((fields & 2048) != 0)
            {
                // The company is set from the writer before packing, so UserFieldDef looks up the
                // definitions for that company.
                _CompanyId = w.CompanyId;
                // An unpacked row is packed against the current definitions, and its buffer is
                // released after writing; otherwise the raw bytes are written as they are.
                StreamingManagerReuse mgr = userFields?.PackFieldsInStreamingManager(UserFieldDef());
                if (mgr != null)
                {
                    w.writeBytes(mgr);
                    mgr.Release();
                }
                else
                    Streaming.writeBytes(_CustomFields, w);
            }
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            ProjectTask master;
            int bits;
            if (SavedWithVersion >= 5)
            {
                // Layout 5 is the newest accepted, and anything above it stops the load, as does
                // anything below 1 on the older path.
                if (SavedWithVersion > 5) VersionException.Exit(this, SavedWithVersion);
                var m = r.clientParm as ProjectTask;
                // Without a previous task, the task falls back to itself, so an omitted key keeps
                // the value this instance already holds.
                master = m != null ? m : this;
                r.clientParm = this;
                bits = (int)r.readNum();
            }
            else
            {
                if (SavedWithVersion < 1) VersionException.Exit(this, SavedWithVersion);
                master = this;
                bits = 67;
                if (SavedWithVersion >= 2) bits += 512;
                if (SavedWithVersion >= 3) bits += 16;
                if (SavedWithVersion >= 4) bits += 1024 + 2048;
            }

            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            if (SavedWithVersion >= 2)
                _Task = Streaming.readStringClientOrg(r, _Task, 30);
            else
                r.readNum();
            _Name = Streaming.readStringClientOrg(r, _Name, 30);
            _Flags = r.readByte();
            if ((bits & (1 << 0)) != 0) _StartDate = Streaming.readSmallDateNull(r);
            if ((bits & (1 << 6)) != 0) _EndDate = Streaming.readSmallDateNull(r);
            if ((bits & (1 << 7)) != 0) _Qty = StreamingManager.readDouble(r);
            if ((bits & (1 << 8)) != 0) _Amount = Streaming.readMoney(r);
            if ((bits & (1 << 12)) != 0) _FromTime = Streaming.readNum16Null(r);
            if ((bits & (1 << 13)) != 0) _ToTime = Streaming.readNum16Null(r);

            // Omitted keys come from the previous task read on the same reader, matching how
            // saveFields dropped them.
            if ((bits & (1 << 3)) != 0) _WorkSpace = Streaming.ReadKeyStr(r, typeof(PrWorkSpace)); else _WorkSpace = master._WorkSpace;
            if ((bits & (1 << 5)) != 0) _Group = Streaming.ReadKeyStr(r, typeof(PrTaskGroup)); else _Group = master._Group;
            if ((bits & (1 << 2)) != 0) _PayrollCategory = Streaming.ReadKeyStr(r, typeof(EmpPayrollCategory)); else _PayrollCategory = master._PayrollCategory;
            if ((bits & (1 << 1)) != 0) _Project = Streaming.ReadKeyStr(r, typeof(Project)); else _Project = master._Project;
            // Follows is not inherited: when its bit is clear, it becomes null.
            if ((bits & (1 << 9)) != 0) _Follows = r.readString(_Follows); else _Follows = null;
            if ((bits & (1 << 4)) != 0) _Employee = Streaming.ReadKeyStr(r, typeof(Employee)); else _Employee = master._Employee;
            if ((bits & (1 << 10)) != 0)
                _Description = Streaming.readStringClientOrg(r, _Description, 1000);
            if ((bits & (1 << 11)) != 0)
            {
                _CustomFields = Streaming.readBytes(_CustomFields, r, out bool same);
                // The raw bytes are kept, and any unpacked row is dropped so UserField rebuilds
                // from the new bytes. For internal readers, or when the bytes changed, the row
                // is discarded.
                if (r.InternalUse || !same)
                    userFields = null;
            }
        }

        #region user fields
        /// <summary>
        /// When neither the row nor the bytes exist, the getters receive null; otherwise the bytes
        /// are unpacked through UserField.
        /// </summary>
        public object GetUserFieldIdx(int index) { return userFields != null ? userFields[index] : (_CustomFields == null ? null : UserField[index]); }
        public long GetUserFieldInt64(int index) { return TableFieldDataRowBase._getInt64(userFields ?? (_CustomFields == null ? null : UserField), index); }
        public DateTime GetUserFieldDateTime(int index) { return TableFieldDataRowBase._getDateTime(userFields ?? (_CustomFields == null ? null : UserField), index); }
        public DateTime? GetUserFieldDateTimeNull(int index) { return TableFieldDataRowBase._getDateTimeNull(userFields ?? (_CustomFields == null ? null : UserField), index); }
        public double GetUserFieldDouble(int index) { return TableFieldDataRowBase._getDouble(userFields ?? (_CustomFields == null ? null : UserField), index); }
        public float GetUserFieldSingle(int index) { return TableFieldDataRowBase._getSingle(userFields ?? (_CustomFields == null ? null : UserField), index); }
        public bool GetUserFieldBoolean(int index) { return TableFieldDataRowBase._getBoolean(userFields ?? (_CustomFields == null ? null : UserField), index); }
        public string GetUserFieldString(int index) { return TableFieldDataRowBase._getString(userFields ?? (_CustomFields == null ? null : UserField), index); }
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
        /// When nothing is stored yet, a default value (0, MinValue, no value, false, empty string)
        /// is skipped, so no row is created just to hold it.
        /// </summary>
        public void SetUserFieldInt64(int index, long value) { if (userFields != null) userFields.setValue(index, value); else if (value != 0 || _CustomFields != null) UserField.setValue(index, value); }
        public void SetUserFieldDateTime(int index, DateTime value) { if (userFields != null) userFields.setValue(index, value); else if (value != DateTime.MinValue || _CustomFields != null) UserField.setValue(index, value); }
        public void SetUserFieldDateTimeNull(int index, DateTime? value) { if (userFields != null) userFields.setValue(index, value); else if (value.HasValue || _CustomFields != null) UserField.setValue(index, value); }
        public void SetUserFieldDouble(int index, double value) { if (userFields != null) userFields.setValue(index, value); else if (value != 0 || _CustomFields != null) UserField.setValue(index, value); }
        public void SetUserFieldSingle(int index, float value) { if (userFields != null) userFields.setValue(index, value); else if (value != 0 || _CustomFields != null) UserField.setValue(index, value); }
        public void SetUserFieldBoolean(int index, bool value) { if (userFields != null) userFields.setValue(index, value); else if (value || _CustomFields != null) UserField.setValue(index, value); }
        public void SetUserFieldString(int index, string value) { if (userFields != null) userFields.setValue(index, value); else if (!string.IsNullOrEmpty(value) || _CustomFields != null) UserField.setValue(index, value); }
        public int UserFieldTableId() { return CLASSID; }
        public TableField[] UserFieldDef() { return Torlatec.DataModel.TableFieldDataRow.GetFieldDef(_CompanyId, CLASSID); }
        public int GetUserFieldIndex(string Name) { return TableField.GetUserFieldIndex(_CompanyId, CLASSID, Name); }
        public object GetUserField(string Name) { return TableField.GetUserField(_CompanyId, CLASSID, UserField, Name); }
        public bool SetUserField(string Name, object value) { return TableField.SetUserField(_CompanyId, CLASSID, UserField, Name, value); }
        public void SetUserFieldIdx(int index,  object value){ UserField[index] = value; }
        public IEnumerable<UserDefinedField> UserFields { get => UserFieldDef(); }
        /// <summary>
        /// Replaces the user fields with a new row and drops the raw bytes, so saveFields packs
        /// from the row.
        /// </summary>
        public void SetUserFields(object[] Values) { userFields = new TableFieldDataRow(Values); _CustomFields = null; }
        /// <summary>
        /// First access unpacks the raw bytes into a row and clears them, so afterwards only the
        /// row holds the values.
        /// </summary>
        public TableFieldDataRow UserField { get { if (userFields == null) {  userFields = new TableFieldDataRow(_CustomFields, _CompanyId, CLASSID); _CustomFields = null;  } return userFields; } set { userFields= value; } }
#endregion

        public string KeyStr { get { return _Task; } set { _Task = value; } }
        /// <summary>
        /// The company can be set only once; later assignments are ignored while it is non-zero.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        public int RowId { get { return _RowId; } set { _RowId = value; } }
    }
}
