using System;
using Torlatec.ClientTools;
using Torlatec.Common;
using Torlatec.Common.Utility;
using System.Collections.Generic;
using Torlatec.Reports.Utilities;
using static Torlatec.Script.parser;
#if !SILVERLIGHT
using Torlatec.Common.XML;
using ZenmeTor.Service;

#if !XAMARIN
using Torlatec.ServiceProxy;
#endif

#endif
namespace Torlatec.DataModel
{
    public class InvGroup : ITableFieldData, TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId, IdKeyName
    {
        const int CLASSID = 22; // InvGroup
        TableFieldDataRow userFields;

        int _CompanyId;
        short _RowNo;
        public string _Group;
        public string _Name;
        public string _TariffNumber;
        public CountryCode _CountryOfOrigin;
        byte _Flags;
        public string _InvReceipt; // Foreign Key: GLAccount
        public string _RevenueAccount; // Foreign Key: GLAccount
        public string _RevenueAccount1; // Foreign Key: GLAccount
        public string _RevenueAccount2; // Foreign Key: GLAccount
        public string _RevenueAccount3; // Foreign Key: GLAccount
        public string _RevenueAccount4; // Foreign Key: GLAccount
        public string _PurchaseAccount; // Foreign Key: GLAccount
        public string _PurchaseAccount1; // Foreign Key: GLAccount
        public string _PurchaseAccount2; // Foreign Key: GLAccount
        public string _PurchaseAccount3; // Foreign Key: GLAccount
        public string _PurchaseAccount4; // Foreign Key: GLAccount
        public string _CostAccount; // Foreign Key: GLAccount
        public string _InvAccount; // Foreign Key: GLAccount
        public string _SalesVat; // Foreign Key: GLVat
        public string _SalesVat1; // Foreign Key: GLVat
        public string _SalesVat2; // Foreign Key: GLVat
        public string _SalesVat3; // Foreign Key: GLVat
        public string _SalesVat4; // Foreign Key: GLVat
        public string _PurchaseVat; // Foreign Key: GLVat
        public string _PurchaseVat1; // Foreign Key: GLVat
        public string _PurchaseVat2; // Foreign Key: GLVat
        public string _PurchaseVat3; // Foreign Key: GLVat
        public string _PurchaseVat4; // Foreign Key: GLVat
        public string _BomIssue; // Foreign Key: GLAccount
        public string _BomReceipt; // Foreign Key: GLAccount
        public string _BomIncreaseValue; // Foreign Key: GLAccount
        public string _ProfitLossPurchase; // Foreign Key: GLAccount
        public string _JournalOffset; // Foreign Key: GLAccount
        public string _AutoNumber; // Foreign Key: NumberSerie
        public string _LossProfit; // Foreign Key: GLAccount
        public string _Revaluation; // Foreign Key: GLAccount
        public string _DutyGroup; // Foreign Key: InvDutyGroup
        public string _PrCategory; // Foreign Key: PrCategory
        byte[] _CustomFields;

        /// <summary>
        /// Class Field 'Default'
        /// </summary>
        public bool _Default
        {
            get { return (_Flags & 2) != 0; }
            set { _Flags = (byte)((_Flags & ~2) | (value ? 2 : 0)); }
        }

        /// <summary>
        /// Class Field 'UseFirstIfBlank'
        /// </summary>
        public bool _UseFirstIfBlank
        {
            get { return (_Flags & 4) != 0; }
            set { _Flags = (byte)((_Flags & ~4) | (value ? 4 : 0)); }
        }

        /// <summary>
        /// Class Field 'PostCostOfGoodSoldOnService'
        /// </summary>
        public bool _PostCostOfGoodSoldOnService
        {
            get { return (_Flags & 8) != 0; }
            set { _Flags = (byte)((_Flags & ~8) | (value ? 8 : 0)); }
        }

        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            if (MasterEntity != null)
            {
                _CompanyId = MasterEntity.CompanyId;
                _RowNo = 0;
            }
        }

        public int RowId { get { return _RowNo; } set{ _RowNo = (short)value; } }
        public string KeyStr { get { return _Group; } set { _Group = value; } }
        public string KeyName { get { return _Name; } }
        public string PropertyOfKeyStr { get { return "Group"; }}

        public DateTime UpdatedAt { get; set; }
        public bool HasNotes { get { return false; } set{} }
        public bool HasDocs { get { return false; } set { } }
        public object Attachment { get; set; }
        public Type BaseEntityType()
        {
            return typeof(InvGroup);
        }
        public override bool Equals(object obj)
        {
            var objRef = obj as InvGroup;
            if ((objRef != null) && ((_RowNo != 0) || (objRef._RowNo != 0)))
                return (this._RowNo == objRef._RowNo);

            return ReferenceEquals(this, obj);
        }
        public override int GetHashCode()
        {
            return _RowNo;
        }
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 88)
            {
                if (ClientAPIVersion < 86)
                {
                    if (ClientAPIVersion < 83)
                    {
                        if (ClientAPIVersion < 80)
                        {
                            if (ClientAPIVersion < 64)
                            {
                                if (ClientAPIVersion < 62)
                                    return 2;
                                
                                return 3;
                            }

                            return 4;
                        }
                        
                        return 5;
                    }
                    
                    return 6;
                }

                return 7;
            }

            return 8;
        }
        public int ClassId()
        {
            return CLASSID;
        }

        public void saveFields(CustomWriter w, int SaveVersion) 
        {
            StreamingManager.writeShortId(_RowNo, w);
            w.write(_Group);
            w.write(_Name);
            w.writeByte(_Flags);
            if (SaveVersion >= 3)
            {
                w.write(_TariffNumber);
                w.writeByte((byte)_CountryOfOrigin);
            }
            Streaming.writeString(_RevenueAccount, w);
            Streaming.writeString(_RevenueAccount1, w);
            Streaming.writeString(_RevenueAccount2, w);
            Streaming.writeString(_RevenueAccount3, w);
            Streaming.writeString(_RevenueAccount4, w);
            Streaming.writeString(_PurchaseAccount, w);
            Streaming.writeString(_PurchaseAccount1, w);
            Streaming.writeString(_PurchaseAccount2, w);
            Streaming.writeString(_PurchaseAccount3, w);
            Streaming.writeString(_PurchaseAccount4, w);
            Streaming.writeString(_CostAccount, w);
            Streaming.writeString(_InvAccount, w);
            Streaming.writeString(_SalesVat, w);
            Streaming.writeString(_SalesVat1, w);
            Streaming.writeString(_SalesVat2, w);
            Streaming.writeString(_SalesVat3, w);
            Streaming.writeString(_SalesVat4, w);
            Streaming.writeString(_PurchaseVat, w);
            Streaming.writeString(_PurchaseVat1, w);
            Streaming.writeString(_PurchaseVat2, w);
            Streaming.writeString(_PurchaseVat3, w);
            Streaming.writeString(_PurchaseVat4, w);
            Streaming.writeString(_InvReceipt, w);
            Streaming.writeString(_BomIssue, w);
            Streaming.writeString(_BomReceipt, w);
            Streaming.writeString(_BomIncreaseValue, w);
            Streaming.writeString(_JournalOffset, w);
            Streaming.writeString(_AutoNumber, w);
            Streaming.writeString(_DutyGroup, w);
            Streaming.writeString(_LossProfit, w);
            Streaming.writeString(_Revaluation, w);
            Streaming.writeString(_PrCategory, w);
            Streaming.writeString(_ProfitLossPurchase, w);

            _CompanyId = w.CompanyId;
            if (userFields != null)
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
            else if (SaveVersion >= 5)
                Streaming.writeBytes(_CustomFields, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion) 
        {
            if (SavedWithVersion < 2 || SavedWithVersion > 8)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _RowNo = StreamingManager.readShortId(r);
            var self = (InvGroup)Company.GetRecordFromCache(_CompanyId, typeof(InvGroup), _RowNo) ?? this;
            _Group = Streaming.readString(r, self._Group,20);
            _Name = Streaming.readString(r, self._Name,30);
            _Flags = r.readByte();
            if (SavedWithVersion >= 3)
            {
                _TariffNumber = Streaming.readString(r, self._TariffNumber,12);
                _CountryOfOrigin = (CountryCode)r.readByte();
            }
            _RevenueAccount = Streaming.ReadKeyStr(r,typeof(GLAccount));
            _RevenueAccount1 = Streaming.ReadKeyStr(r,typeof(GLAccount));
            _RevenueAccount2 = Streaming.ReadKeyStr(r,typeof(GLAccount));
            _RevenueAccount3 = Streaming.ReadKeyStr(r,typeof(GLAccount));
            _RevenueAccount4 = Streaming.ReadKeyStr(r,typeof(GLAccount));
            _PurchaseAccount = Streaming.ReadKeyStr(r,typeof(GLAccount));
            _PurchaseAccount1 = Streaming.ReadKeyStr(r,typeof(GLAccount));
            _PurchaseAccount2 = Streaming.ReadKeyStr(r,typeof(GLAccount));
            _PurchaseAccount3 = Streaming.ReadKeyStr(r,typeof(GLAccount));
            _PurchaseAccount4 = Streaming.ReadKeyStr(r,typeof(GLAccount));
            _CostAccount = Streaming.ReadKeyStr(r,typeof(GLAccount));
            _InvAccount = Streaming.ReadKeyStr(r,typeof(GLAccount));
            _SalesVat = Streaming.ReadKeyStr(r,typeof(GLVat));
            _SalesVat1 = Streaming.ReadKeyStr(r,typeof(GLVat));
            _SalesVat2 = Streaming.ReadKeyStr(r,typeof(GLVat));
            _SalesVat3 = Streaming.ReadKeyStr(r,typeof(GLVat));
            _SalesVat4 = Streaming.ReadKeyStr(r,typeof(GLVat));
            _PurchaseVat = Streaming.ReadKeyStr(r,typeof(GLVat));
            _PurchaseVat1 = Streaming.ReadKeyStr(r,typeof(GLVat));
            _PurchaseVat2 = Streaming.ReadKeyStr(r,typeof(GLVat));
            _PurchaseVat3 = Streaming.ReadKeyStr(r,typeof(GLVat));
            _PurchaseVat4 = Streaming.ReadKeyStr(r,typeof(GLVat));
            _InvReceipt = Streaming.ReadKeyStr(r,typeof(GLAccount));
            _BomIssue = Streaming.ReadKeyStr(r,typeof(GLAccount));
            _BomReceipt = Streaming.ReadKeyStr(r,typeof(GLAccount));
            _BomIncreaseValue = Streaming.ReadKeyStr(r,typeof(GLAccount));
            _JournalOffset = Streaming.ReadKeyStr(r,typeof(GLAccount));
            if (SavedWithVersion >= 4)
             _AutoNumber = Streaming.ReadKeyStr(r,typeof(NumberSerie)); 
            if (SavedWithVersion >= 6)
                _DutyGroup = Streaming.ReadKeyStr(r,typeof(InvDutyGroup));

            if (SavedWithVersion >= 5)
            {
                _LossProfit = Streaming.ReadKeyStr(r,typeof(GLAccount));
                _Revaluation = Streaming.ReadKeyStr(r,typeof(GLAccount));
                if (SavedWithVersion >= 7)
                {
                    _PrCategory = Streaming.ReadKeyStr(r,typeof(PrCategory));
                    if (SavedWithVersion >= 8)
                        _ProfitLossPurchase = Streaming.ReadKeyStr(r, typeof(GLAccount));
                }
            }

            if (SavedWithVersion >= 5)
            {
                bool same;
                _CustomFields = Streaming.readBytes(self._CustomFields, r, out same);
                if (same && !r.InternalUse)
                    userFields = self.userFields;
                else
                    userFields = null;
            }            
        }

        public object GetUserFieldIdx(int index)
        {
            if (userFields == null)
                return _CustomFields == null ? null : UserField[index];
            return userFields[index];
        }
        public Int64 GetUserFieldInt64(int index)
        {
            var uf = userFields ?? (_CustomFields == null ? null : UserField);
            return TableFieldDataRowBase._getInt64(uf, index);
        }
        public DateTime GetUserFieldDateTime(int index)
        {
            return TableFieldDataRowBase._getDateTime((userFields ?? (_CustomFields == null ? null : UserField)), index);
        }
        public DateTime? GetUserFieldDateTimeNull(int index)
        {
            return TableFieldDataRowBase._getDateTimeNull((userFields ?? (_CustomFields == null ? null : UserField)), index);
        }
        public double GetUserFieldDouble(int index)
        {
            return TableFieldDataRowBase._getDouble((userFields ?? (_CustomFields == null ? null : UserField)), index);
        }
        public Single GetUserFieldSingle(int index)
        {
            return TableFieldDataRowBase._getSingle((userFields ?? (_CustomFields == null ? null : UserField)), index);
        }
        public bool GetUserFieldBoolean(int index)
        {
            return TableFieldDataRowBase._getBoolean((userFields ?? (_CustomFields == null ? null : UserField)), index);
        }
        public string GetUserFieldString(int index)
        {
            return TableFieldDataRowBase._getString((userFields ?? (_CustomFields == null ? null : UserField)), index);
        }

        public Int64 GetUserFieldInt64(string Name) { return GetUserFieldInt64(GetUserFieldIndex(Name)); }
        public DateTime GetUserFieldDateTime(string Name) { return GetUserFieldDateTime(GetUserFieldIndex(Name)); }
        public DateTime? GetUserFieldDateTimeNull (string Name) { return GetUserFieldDateTimeNull(GetUserFieldIndex(Name)); }
        public double GetUserFieldDouble(string Name) { return GetUserFieldDouble(GetUserFieldIndex(Name)); }
        public Single GetUserFieldSingle(string Name) { return GetUserFieldSingle(GetUserFieldIndex(Name)); }
        public bool GetUserFieldBoolean(string Name) { return GetUserFieldBoolean(GetUserFieldIndex(Name)); }
        public string GetUserFieldString(string Name) { return GetUserFieldString(GetUserFieldIndex(Name)); }

        public void SetUserFieldInt64(string Name, Int64 value) { SetUserFieldInt64(GetUserFieldIndex(Name),value);}
        public void SetUserFieldDateTime(string Name, DateTime value) { SetUserFieldDateTime(GetUserFieldIndex(Name), value); }
        public void SetUserFieldDateTimeNull(string Name, DateTime? value) { SetUserFieldDateTimeNull(GetUserFieldIndex(Name), value); }
        public void SetUserFieldDouble(string Name, double value) { SetUserFieldDouble(GetUserFieldIndex(Name), value); }
        public void SetUserFieldSingle(string Name, Single value) { SetUserFieldSingle(GetUserFieldIndex(Name), value); }
        public void SetUserFieldBoolean(string Name, bool value) { SetUserFieldBoolean(GetUserFieldIndex(Name), value); }
        public void SetUserFieldString(string Name, string value) { SetUserFieldString(GetUserFieldIndex(Name), value); }

        public void SetUserFieldInt64(int index, Int64 value) {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0 || _CustomFields != null) UserField.setValue(index, value);
        }
        public void SetUserFieldDateTime(int index, DateTime value) {
            if (userFields != null) userFields.setValue(index, value);
            else if (value != DateTime.MinValue || _CustomFields != null) UserField.setValue(index, value);
        }
        public void SetUserFieldDateTimeNull(int index, DateTime? value) {
            if (userFields != null) userFields.setValue(index, value);
            else if (value != null || _CustomFields != null) UserField.setValue(index, value);
        }
        public void SetUserFieldDouble(int index, double value) {
            if (userFields != null) userFields.setValue(index, value);
            else if (value != 0d || _CustomFields != null) UserField.setValue(index, value);
        }
        public void SetUserFieldSingle(int index, Single value) {
            if (userFields != null) userFields.setValue(index, value);
            else if (value != 0f || _CustomFields != null) UserField.setValue(index, value);
        }
        public void SetUserFieldBoolean(int index, bool value) {
            if (userFields != null) userFields.setValue(index, value);
            else if (value || _CustomFields != null) UserField.setValue(index, value);
        }
        public void SetUserFieldString(int index, string value) {
            if (userFields != null) userFields.setValue(index, value);
            else if (!String.IsNullOrEmpty(value) || _CustomFields != null) UserField.setValue(index, value);
        }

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
        public IEnumerable<UserDefinedField> UserFields
        {
            get
            {
                return UserFieldDef();
            }
        }
        public void SetUserFields(object[] Values)
        {
            userFields = new TableFieldDataRow(Values);
        }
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

        public int CompanyId
        {
            set
            {
                if (_CompanyId == 0)
                    _CompanyId = value;
            }
            get
            {
                return _CompanyId;
            }
        }
    }

}
