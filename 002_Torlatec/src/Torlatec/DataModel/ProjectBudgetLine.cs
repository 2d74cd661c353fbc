using System;
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.Common.Utility;





namespace Torlatec.DataModel
{
    #if !SILVERLIGHT
    [CLSCompliant(false)]
    #endif
    public class ProjectBudgetLine : TorlatecChildEntity, ITableFieldData
    {
        public const int CLASSID = 118;

        #region Members
        TableFieldDataRow userFields;
        int _CompanyId;
        protected internal int _BudgetId, _RowId;
        public string _Project, _PrCategory, _WorkSpace;
        public double _Qty, _Completed, _CostPrice, _SalesPrice;
        public string _Text, _ReferenceNumber, _Comment;
        public byte _Revision;
        public float _LineNumber;
        public string _Task;
        public int _FromTime, _ToTime;
        public DateTime _Date;
        public ItemUnit _Unit;
        byte _Flags;
        public string _Dim1, _Dim2, _Dim3, _Dim4, _Dim5;
        public string _CreditorAccount, _Employee, _Item, _PayrollCategory;
        public string _Variant1, _Variant2, _Variant3, _Variant4, _Variant5;
        byte[] _CustomFields;

        public bool MasterIsSet()
        {
            return _BudgetId != 0;
        }
        public Type GetMaster()
        {
            return typeof(ProjectBudget);
        }
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            ProjectBudget Pbudget = MasterEntity as ProjectBudget;
            if (Pbudget != null)
            {
                _BudgetId = Pbudget.RowId;
                _Revision = Pbudget._Revision;
                _Project = Pbudget._Project;
            }
            else
            {
                Employee employee = MasterEntity as Employee;
                if (employee != null)
                    _Employee = employee._Number;
            }
        }
        #endregion

        #region Methods

        public Type BaseEntityType()
        {
          return typeof(Torlatec.DataModel.ProjectBudgetLine);
        }
        public override bool Equals(object obj)
        {
            ProjectBudgetLine Rec = obj as ProjectBudgetLine;
            if (Rec != null)
            {
                if (Rec._RowId != 0 && _RowId != 0)
                    return _RowId == Rec._RowId;
                else
                {
                    // Compare to avoid duplicate from mobile
                    return _LineNumber == Rec._LineNumber && _BudgetId == Rec._BudgetId && _Revision == Rec._Revision
                        && _Date == Rec._Date && _SalesPrice == Rec._SalesPrice && _CostPrice == Rec._CostPrice && _Qty == Rec._Qty
                        &&  _Item == Rec._Item && _Project == Rec._Project && _PrCategory == Rec._PrCategory && _Text == Rec._Text;
                }
            }
            return false;
        }

        public override int GetHashCode()
        {
            return _RowId;
        }
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 88)
            {
                if (ClientAPIVersion < 77)
                {
                    if (ClientAPIVersion < 71)
                    {
                        if (ClientAPIVersion < 70)
                        {
                            if (ClientAPIVersion < 67)
                            {
                                if (ClientAPIVersion < 65)
                                {
                                    if (ClientAPIVersion < 60)
                                        return 1;
                                    else
                                        return 2;
                                }
                                else
                                    return 3;
                            }
                            else
                                return 4;
                        }
                        else
                            return 5;
                    }
                    else
                        return 6;
                }
                else
                    return 7;
            }
            else
                return 8;
        }
        public int ClassId()
        {
            return CLASSID;
        }
        public bool _AnchorBudget
        {
            get { return (_Flags & 0x01) != 0; }
            set { _Flags = (byte)((_Flags & ~0x01) | (value ? 0x01 : 0)); }
        }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            int flags;
            if (SaveVersion >= 4)
            {
                var curr = w.clientParm as ProjectBudgetLine;
                w.clientParm = this;
                if (curr != null)
                {
                    flags = 0;
                    if (_Item != curr._Item)
                        flags |= 0x01;
                    if (_Variant1 != curr._Variant1 || _Variant2 != curr._Variant2 || _Variant3 != curr._Variant3 || _Variant4 != curr._Variant4 || _Variant5 != curr._Variant5)
                        flags |= 0x02;

                    if (_Project != curr._Project)
                        flags |= 0x04;
                    if (_PrCategory != curr._PrCategory)
                        flags |= 0x08;
                    if (_CreditorAccount != curr._CreditorAccount)
                        flags |= 0x10;
                    if (_Employee != curr._Employee)
                        flags |= 0x20;
                    if ((_Task != curr._Task) && SaveVersion >= 5)
                        flags |= 0x200;
                    if ((_PayrollCategory != curr._PayrollCategory) && SaveVersion >= 6)
                        flags |= 0x100;
                    if (_Dim1 != curr._Dim1)
                        flags |= 0x400;
                    if (_Dim2 != curr._Dim2)
                        flags |= 0x800;
                    if (_Dim3 != curr._Dim3)
                        flags |= 0x1000;
                    if (_Dim4 != curr._Dim4)
                        flags |= 0x2000;
                    if (_Dim5 != curr._Dim5)
                        flags |= 0x4000;
                    if (_Date != curr._Date)
                        flags |= 0x40;
                    if (_WorkSpace != curr._WorkSpace && SaveVersion >= 8)
                        flags |= 0x10000;
                }
                else
                {
                    flags = 0x7F7F;
                    if (SaveVersion < 5)
                        flags -= 0x200;
                    if (SaveVersion < 6)
                        flags -= 0x100;
                    if (_WorkSpace != null && SaveVersion >= 8)
                        flags |= 0x10000;
                }
                if (_ReferenceNumber != null && SaveVersion >= 7)
                    flags |= 0x80;
                if (_Comment != null && SaveVersion >= 8)
                    flags |= 0x20000;

                if ((_CustomFields != null || userFields != null) && SaveVersion >= 8)
                    flags |= 0x40000;
                w.writeNum(flags);
            }
            else
                flags = 0b1100;

            w.writeNum(_RowId);
            w.writeNum(_BudgetId);
            if ((flags & 0x04) != 0)
                Streaming.writeString(_Project, w);
            if ((flags & 0x08) != 0)
                Streaming.writeString(_PrCategory, w);
            if ((flags & 0x01) != 0)
                Streaming.writeString(_Item, w);
            if ((flags & 0x02) != 0)
            {
                int ic;
                if (_Variant5 != null)
                    ic = 5;
                else if (_Variant4 != null)
                    ic = 4;
                else if (_Variant3 != null)
                    ic = 3;
                else if (_Variant2 != null)
                    ic = 2;
                else if (_Variant1 != null)
                    ic = 1;
                else
                    ic = 0;
                if (SaveVersion >= 7)
                    w.write((byte)ic);
                else
                    ic = 2;
                if (ic >= 1)
                {
                    Streaming.writeString(_Variant1, w);
                    if (ic >= 2)
                    {
                        Streaming.writeString(_Variant2, w);
                        if (ic >= 3)
                        {
                            Streaming.writeString(_Variant3, w);
                            if (ic >= 4)
                            {
                                Streaming.writeString(_Variant4, w);
                                if (ic >= 5)
                                    Streaming.writeString(_Variant5, w);
                            }
                        }
                    }
                }
            }
            if ((flags & 0x10) != 0)
                Streaming.writeString(_CreditorAccount, w);
            if ((flags & 0x20) != 0)
                Streaming.writeString(_Employee, w);
            if ((flags & 0x400) != 0)
                Streaming.writeString(_Dim1, w);
            if ((flags & 0x800) != 0)
                Streaming.writeString(_Dim2, w);
            if ((flags & 0x1000) != 0)
                Streaming.writeString(_Dim3, w);
            if ((flags & 0x2000) != 0)
                Streaming.writeString(_Dim4, w);
            if ((flags & 0x4000) != 0)
                Streaming.writeString(_Dim5, w);
            if ((flags & 0x200) != 0)
                Streaming.writeString(_Task, w);
            if ((flags & 0x100) != 0)
                Streaming.writeString(_PayrollCategory, w);
            if ((flags & 0x10000) != 0)
                Streaming.writeString(_WorkSpace, w);

            w.write(_Revision);
            w.write(_LineNumber);
            Streaming.writeString(_Text, w);
            if (SaveVersion < 6)
                w.writeByte0();

            if (SaveVersion >= 7)
                StreamingManager.writeDouble(_Qty, w);
            else
                Streaming.writeMoney(_Qty, w);
            if (SaveVersion >= 2)
            {
                if (SaveVersion < 6)
                    w.writeByte0();
                Streaming.writeMoney(_Completed, w);
            }
            if (SaveVersion >= 3 && SaveVersion < 5)
                w.writeByte0();
            if (SaveVersion >= 4)
            {
                Streaming.writeMoney(_CostPrice, w);
                Streaming.writeMoney(_SalesPrice, w);
                if (SaveVersion < 6)
                    w.writeByte0();
                Streaming.writeNum(_FromTime, w);
                Streaming.writeNum(_ToTime, w);
                w.write(_Flags);
                w.write((byte)_Unit);
                if ((flags & 0x40) != 0)
                    Streaming.writeSmallDate(_Date, w);
                if ((flags & 0x80) != 0)
                    w.writeNotNullStr(_ReferenceNumber);
                if ((flags & 0x20000) != 0)
                    w.writeNotNullStr(_Comment);
                if ((flags & 0x40000) != 0)
                {
                    _CompanyId = w.CompanyId;
                    var buffer = userFields?.PackFieldsInStreamingManager(UserFieldDef());
                    if (buffer != null) { w.writeBytes(buffer); buffer.Release(); }
                    else
                        Streaming.writeBytes(_CustomFields, w);
                }
            }
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 1 || SavedWithVersion > 8)
                VersionException.Exit(this, SavedWithVersion);

            _CompanyId = r.CompanyId;
            var curr = r.clientParm as ProjectBudgetLine ?? this;
            r.clientParm = this;

            int flags;
            if (SavedWithVersion >= 4)
                flags = (int)r.readNum();
            else
                flags = 0b1100;
            _RowId = (int)r.readNum();
            _BudgetId = (int)r.readNum();

            if ((flags & 0x04) != 0)
                _Project = Streaming.ReadKeyStr(r, typeof(Project));
            else
                _Project = curr._Project;

            if ((flags & 0x08) != 0)
                _PrCategory = Streaming.ReadKeyStr(r, typeof(PrCategory));
            else
                _PrCategory = curr._PrCategory;

            if ((flags & 0x01) != 0)
                _Item = Streaming.ReadKeyStr(r, typeof(InvItem));
            else
                _Item = curr._Item;

            if ((flags & 0x02) != 0)
            {
                int vars;
                if (SavedWithVersion >= 7)
                    vars = r.readByte();
                else
                    vars = 2;
                if (vars >= 1)
                    _Variant1 = Streaming.ReadKeyStr(r, typeof(InvVariant1));
                else
                    _Variant1 = null;
                if (vars >= 2)
                    _Variant2 = Streaming.ReadKeyStr(r, typeof(InvVariant2));
                else
                    _Variant2 = null;
                if (vars >= 3)
                    _Variant3 = Streaming.ReadKeyStr(r, typeof(InvVariant3));
                else
                    _Variant3 = null;
                if (vars >= 4)
                    _Variant4 = Streaming.ReadKeyStr(r, typeof(InvVariant4));
                else
                    _Variant4 = null;
                if (vars >= 5)
                    _Variant5 = Streaming.ReadKeyStr(r, typeof(InvVariant5));
                else
                    _Variant5 = null;
            }
            else if (curr != null)
            {
                _Variant1 = curr._Variant1;
                _Variant2 = curr._Variant2;
                _Variant3 = curr._Variant3;
                _Variant4 = curr._Variant4;
                _Variant5 = curr._Variant5;
            }
            else
                _Variant1 = _Variant2 = _Variant3 = _Variant4 = _Variant5 = null;

            if ((flags & 0x10) != 0)
                _CreditorAccount = Streaming.ReadKeyStr(r, typeof(Creditor));
            else
                _CreditorAccount = curr._CreditorAccount;

            if ((flags & 0x20) != 0)
                _Employee = Streaming.ReadKeyStr(r, typeof(Employee));
            else
                _Employee = curr._Employee;

            if ((flags & 0x400) != 0)
                _Dim1 = Streaming.ReadKeyStr(r, typeof(GLDimType1));
            else
                _Dim1 = curr._Dim1;

            if ((flags & 0x800) != 0)
                _Dim2 = Streaming.ReadKeyStr(r, typeof(GLDimType2));
            else
                _Dim2 = curr._Dim2;

            if ((flags & 0x1000) != 0)
                _Dim3 = Streaming.ReadKeyStr(r, typeof(GLDimType3));
            else
                _Dim3 = curr._Dim3;

            if ((flags & 0x2000) != 0)
                _Dim4 = Streaming.ReadKeyStr(r, typeof(GLDimType4));
            else
                _Dim4 = curr._Dim4;

            if ((flags & 0x4000) != 0)
                _Dim5 = Streaming.ReadKeyStr(r, typeof(GLDimType5));
            else
                _Dim5 = curr._Dim5;

            if ((flags & 0x200) != 0)
                _Task = r.readString();
            else
                _Task = curr._Task;

            if ((flags & 0x100) != 0)
                _PayrollCategory = Streaming.ReadKeyStr(r, typeof(EmpPayrollCategory));
            else
                _PayrollCategory = curr._PayrollCategory;

            if ((flags & 0x10000) != 0)
                _WorkSpace = Streaming.ReadKeyStr(r, typeof(PrWorkSpace));
            else
                _WorkSpace = curr._WorkSpace;

            _Revision = r.readByte();
            _LineNumber = r.readSingle();
            _Text = Streaming.readStringClientOrg(r, _Text, 40);
            if (SavedWithVersion < 6)
                r.readNum();
            if (SavedWithVersion >= 7)
                _Qty = Streaming.readDoubleNull(r);
            else
                _Qty = Streaming.readMoneyNull(r);

            if (SavedWithVersion >= 2)
            {
                if (SavedWithVersion < 6)
                    r.readNum();
                _Completed = Streaming.readMoney16Null(r);
            }
            if (SavedWithVersion >= 3 && SavedWithVersion < 5)
                r.readNum();

            if (SavedWithVersion >= 4)
            {
                _CostPrice = Streaming.readMoneyNull(r);
                _SalesPrice = Streaming.readMoneyNull(r);
                if (SavedWithVersion < 6)
                    r.readNum();
                _FromTime = Streaming.readNum16Null(r);
                _ToTime = Streaming.readNum16Null(r);
                _Flags = r.readByte();
                _Unit = (Torlatec.DataModel.ItemUnit)r.readByte();

                if ((flags & 0x40) != 0)
                    _Date = Streaming.readSmallDate(r);
                else
                    _Date = curr != null ? curr._Date : DateTime.MinValue;

                if ((flags & 0x80) != 0)
                    _ReferenceNumber = Streaming.readStringClientOrg(r, _ReferenceNumber, 20);
                else
                    _ReferenceNumber = null;

                if ((flags & 0x20000) != 0)
                    _Comment = Streaming.readStringClientOrg(r, _Comment, 2000);
                else
                    _Comment = null;

                if ((flags & 0x40000) != 0)
                {
                    _CustomFields = Streaming.readBytes(_CustomFields, r, out bool same);
                    if (r.InternalUse || !same)
                        userFields = null;
                }
                else
                {
                    _CustomFields = null;
                    userFields = null;
                }
            }
        }

        public object GetUserFieldIdx(int index)
        {
            if (userFields != null)
                return userFields[index];
            else if (_CustomFields != null)
                return UserField[index];
            return null;
        }
        public Int64 GetUserFieldInt64(int index) { return TableFieldDataRowBase._getInt64(userFields ?? (_CustomFields != null ? UserField : null), index); }
        public DateTime GetUserFieldDateTime(int index) { return TableFieldDataRowBase._getDateTime(userFields ?? (_CustomFields != null ? UserField : null), index); }
        public DateTime? GetUserFieldDateTimeNull(int index) { return TableFieldDataRowBase._getDateTimeNull(userFields ?? (_CustomFields != null ? UserField : null), index); }
        public double GetUserFieldDouble(int index) { return TableFieldDataRowBase._getDouble(userFields ?? (_CustomFields != null ? UserField : null), index); }
        public Single GetUserFieldSingle(int index) { return TableFieldDataRowBase._getSingle(userFields ?? (_CustomFields != null ? UserField : null), index); }
        public bool GetUserFieldBoolean(int index) { return TableFieldDataRowBase._getBoolean(userFields ?? (_CustomFields != null ? UserField : null), index); }
        public string GetUserFieldString(int index) { return TableFieldDataRowBase._getString(userFields ?? (_CustomFields != null ? UserField : null), index); }

        public Int64 GetUserFieldInt64(string Name) { return GetUserFieldInt64(GetUserFieldIndex(Name)); }
        public DateTime GetUserFieldDateTime(string Name) { return GetUserFieldDateTime(GetUserFieldIndex(Name)); }
        public DateTime? GetUserFieldDateTimeNull(string Name) { return GetUserFieldDateTimeNull(GetUserFieldIndex(Name)); }
        public double GetUserFieldDouble(string Name) { return GetUserFieldDouble(GetUserFieldIndex(Name)); }
        public Single GetUserFieldSingle(string Name) { return GetUserFieldSingle(GetUserFieldIndex(Name)); }
        public bool GetUserFieldBoolean(string Name) { return GetUserFieldBoolean(GetUserFieldIndex(Name)); }
        public string GetUserFieldString(string Name) { return GetUserFieldString(GetUserFieldIndex(Name)); }

        public void SetUserFieldInt64(string Name, Int64 value) { SetUserFieldInt64(GetUserFieldIndex(Name), value); }
        public void SetUserFieldDateTime(string Name, DateTime value) { SetUserFieldDateTime(GetUserFieldIndex(Name), value); }
        public void SetUserFieldDateTimeNull(string Name, DateTime? value) { SetUserFieldDateTimeNull(GetUserFieldIndex(Name), value); }
        public void SetUserFieldDouble(string Name, double value) { SetUserFieldDouble(GetUserFieldIndex(Name), value); }
        public void SetUserFieldSingle(string Name, Single value) { SetUserFieldSingle(GetUserFieldIndex(Name), value); }
        public void SetUserFieldBoolean(string Name, bool value) { SetUserFieldBoolean(GetUserFieldIndex(Name), value); }
        public void SetUserFieldString(string Name, string value) { SetUserFieldString(GetUserFieldIndex(Name), value); }

        public void SetUserFieldInt64(int index, Int64 value) { if (userFields != null) userFields.setValue(index, value); else if (value != 0L || _CustomFields != null) UserField.setValue(index, value); }
        public void SetUserFieldDateTime(int index, DateTime value) { if (userFields != null) userFields.setValue(index, value); else if (value != DateTime.MinValue || _CustomFields != null) UserField.setValue(index, value); }
        public void SetUserFieldDateTimeNull(int index, DateTime? value) { if (userFields != null) userFields.setValue(index, value); else if (value != null || _CustomFields != null) UserField.setValue(index, value); }
        public void SetUserFieldDouble(int index, double value) { if (userFields != null) userFields.setValue(index, value); else if (value != 0d || _CustomFields != null) UserField.setValue(index, value); }
        public void SetUserFieldSingle(int index, Single value) { if (userFields != null) userFields.setValue(index, value); else if (value != 0d || _CustomFields != null) UserField.setValue(index, value); }
        public void SetUserFieldBoolean(int index, bool value) { if (userFields != null) userFields.setValue(index, value); else if (value != false || _CustomFields != null) UserField.setValue(index, value); }
        public void SetUserFieldString(int index, string value) { if (userFields != null) userFields.setValue(index, value); else if ((!string.IsNullOrEmpty(value)) || _CustomFields != null) UserField.setValue(index, value); }

        public int UserFieldTableId()
        {
            return CLASSID;
        }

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

        public void SetUserFieldIdx(int index, object value)
        {
            UserField[index] = value;
        }

        public IEnumerable<Torlatec.Script.parser.UserDefinedField> UserFields
        {
            get
            {
                return UserFieldDef();
            }
        }

        public void SetUserFields(object[] Values)
        {
            userFields = new TableFieldDataRow(Values);
            _CustomFields = null;
        }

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

        public int CompanyId
        {
            get { return _CompanyId; }
            set { if (_CompanyId == 0) _CompanyId = value; }
        }
        public int BudgetId
        {
            get { return _BudgetId; }
        }
        public int RowId
        {
            get { return _RowId; }
            set { _RowId = value; }
        }
        #endregion
    }
}
