using System;
using Torlatec.Common;
using static Torlatec.Script.parser;
using Torlatec.Common.Utility;
using ZenmeTor.System;

namespace Torlatec.DataModel
{
    public class CrmFollowUp : TorlatecChildEntity, ITableFieldData, IRowId, Torlatec.Script.parser.ObjectWithUserDefinedFields
    {
        const int CLASSID = 185;
        const byte OfferDCType = 3;
        private TableFieldDataRow userFields;
        int _CompanyId;
        protected internal int _RowId;
        public int _Campaign;
        public int _OfferNumber;
        public CrmCampaignMemberType _DCType;
        public int _Uid;
        public DateTime _Created;
        public DateTime _FollowUp;
        public DateTime _Ended;
        public DateTime _UpdatedAt;
        public FollowUpAction _Action;
        public byte _Probability;
        public String _Group;
        public String _Employee;
        public String _Account;
        public String _UserName;
        public String _Text;
        public double _Amount;
        byte[] _CustomFields;

        public bool MasterIsSet()
        {
            return true;
        }
        public Type GetMaster()
        {
            return typeof(Company);
        }
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var dc = MasterEntity as DCAccount;
            if (dc != null)
            {
                _Account = dc._Account;
                _DCType = (CrmCampaignMemberType)dc.__DCType();
                _RowId = 0;
            }
            else
            {
                var order = MasterEntity as DCOrder;
                if (order != null)
                {
                    var orderType = order.__DCType();

                    if (orderType == OfferDCType)
                    {
                        _OfferNumber = order._OrderNumber;
                        _Amount = order._OrderTotal;
                    }

                    if (orderType == OfferDCType && order._Prospect != 0)
                    {
                        _Account = Torlatec.Common.Utility.NumberConvert.ToString(order._Prospect);
                        _DCType = CrmCampaignMemberType.Prospect;
                    }
                    else
                    {
                        _Account = order._DCAccount;
                        if (orderType == OfferDCType)
                        {
                            if (order._ContactRef != 0)
                            {
                                _DCType = CrmCampaignMemberType.Contact;
                                _Account = Torlatec.Common.Utility.NumberConvert.ToString(order._ContactRef);
                            }
                            else
                                _DCType = CrmCampaignMemberType.Debtor;
                        }
                        else
                            _DCType = (CrmCampaignMemberType)orderType;
                        _Employee = order._Employee;
                    }
                    _RowId = 0;
                }
                else
                {
                    var prospect = MasterEntity as CrmProspect;
                    if (prospect != null)
                    {
                        _Account = Torlatec.Common.Utility.NumberConvert.ToString(prospect.RowId);
                        _DCType = CrmCampaignMemberType.Prospect;
                        _RowId = 0;
                    }
                    else
                    {
                        var contact = MasterEntity as Contact;
                        if (contact != null)
                        {
                            _Account = Torlatec.Common.Utility.NumberConvert.ToString(contact.RowId);
                            _DCType = CrmCampaignMemberType.Contact;
                        }
                        else
                        {
                            var member = MasterEntity as CrmCampaignMember;
                            if (member != null)
                            {
                                _DCType = member._DCType;
                                _Campaign = member._Campaign;
                                _Account = member._Account;
                            }
                            else
                            {
                                var project = MasterEntity as Project;
                                if (project != null)
                                {
                                    _Account = project._Number;
                                    _DCType = CrmCampaignMemberType.Project;
                                    _RowId = 0;
                                }
                                else
                                {
                                    var campaign = MasterEntity as CrmCampaign;
                                    if (campaign != null)
                                        _Campaign = campaign.RowId;
                                }
                            }
                        }
                    }
                }
            }
        }

        public override bool Equals(object obj)
        {
            var m = obj as CrmFollowUp;
            if (m != null && (m._RowId != 0 || _RowId != 0))
                return _RowId == m._RowId;

            return (object)this == (object)m;
        }
        public override int GetHashCode()
        {
            return _RowId;
        }

        public Type BaseEntityType()
        {
            return typeof(CrmFollowUp);
        }

        public int Version(int ClientAPIVersion)
        {
            return ClientAPIVersion < 70 ? 3 : 4;
        }

        public int ClassId()
        {
            return CLASSID;
        }

        #region Read Write
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_RowId);
            w.writeNum(_Uid);
            StreamingManager.writeSmallDateTime(_Created, w);
            StreamingManager.writeSmallDateTime(_FollowUp, w);
            Streaming.writeSmallDate(_Ended, w);
            w.write(_Text);
            Streaming.writeNum(_Campaign, w);

            if (SaveVersion >= 4)
            {
                StreamingManager.writeSmallDateTime(_UpdatedAt, w);
                Streaming.writeNum(_OfferNumber, w);
            }

            w.writeByte(_Probability);
            Streaming.writeMoney(_Amount, w);
            w.write(_UserName);
            w.writeByte((byte)_Action);
            w.write(_Group);
            w.write(_Employee);
            w.writeByte((byte)_DCType);
            if (_DCType != CrmCampaignMemberType.None)
                w.write(_Account);
            _CompanyId = w.CompanyId;
            StreamingManagerReuse customFields;
            if (userFields != null && (customFields = userFields.PackFieldsInStreamingManager(UserFieldDef())) != null)
            {
                w.writeBytes((Unistream)customFields);
                customFields.Release();
            }
            else
                Streaming.writeBytes(_CustomFields, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 3 || SavedWithVersion > 4)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            _Uid = (int)r.readNum();
            _Created = StreamingManager.readSmallDateTime(r);
            _FollowUp = Streaming.readSmallDateTimeNull(r);
            _Ended = Streaming.readSmallDateNull(r);
            _Text = Streaming.readStringClientOrg(r, _Text, 1000);
            _Campaign = Streaming.readNum32Null(r);
            if (SavedWithVersion >= 4)
            {
                _UpdatedAt = Streaming.readSmallDateTimeNull(r);
                _OfferNumber = Streaming.readNum32Null(r);
            }
            _Probability = r.readByte();
            _Amount = Streaming.readMoneyNull(r);
            var UserName = r.readString(_UserName, 100);
            if (UserName != null)
                _UserName = UserName;
            else if (_Uid == 0)
                _UserName = null; // cleared
            _Action = (FollowUpAction)r.readByte();
            _Group = Streaming.ReadKeyStr(r, typeof(CrmFollowUpGroup));
            _Employee = Streaming.ReadKeyStr(r, typeof(Employee));
            _DCType = (CrmCampaignMemberType)r.readByte();
            switch (_DCType)
            {
                case CrmCampaignMemberType.Debtor:
                    _Account = Streaming.ReadKeyStr(r, typeof(Debtor));
                    break;
#if !SILVERLIGHT
                case CrmCampaignMemberType.Creditor:
                    _Account = Streaming.ReadKeyStr(r, typeof(Creditor));
                    break;
                case CrmCampaignMemberType.Project:
                    _Account = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.Project));
                    break;
#endif
                case CrmCampaignMemberType.None:
                    break;
                    
                default:
                    _Account = r.readString(_Account, 100);
                    break;
            }
            bool same;
            _CustomFields = Streaming.readBytes(_CustomFields, r, out same);
            if (r.InternalUse || same == false)
            {
                userFields = null;
            }
        }
        #endregion

        #region UserDefinedFields
        public object GetUserFieldIdx(int index) { return userFields != null ? userFields[index] : _CustomFields != null ? this.UserField[index] : null; }
        public long GetUserFieldInt64(int index)
        {
            return TableFieldDataRowBase._getInt64(userFields ?? (_CustomFields != null ? this.UserField : null), index);
        }
        public DateTime GetUserFieldDateTime(int index)
        {
            return TableFieldDataRowBase._getDateTime(userFields ?? (_CustomFields != null ? this.UserField : null), index);
        }
        public DateTime? GetUserFieldDateTimeNull(int index)
        {
            return TableFieldDataRowBase._getDateTimeNull(userFields ?? (_CustomFields != null ? this.UserField : null), index);
        }
        public double GetUserFieldDouble(int index)
        {
            return TableFieldDataRowBase._getDouble(userFields ?? (_CustomFields != null ? this.UserField : null), index);
        }
        public float GetUserFieldSingle(int index)
        {
            return TableFieldDataRowBase._getSingle(userFields ?? (_CustomFields != null ? this.UserField : null), index);
        }
        public bool GetUserFieldBoolean(int index)
        {
            return TableFieldDataRowBase._getBoolean(userFields ?? (_CustomFields != null ? this.UserField : null), index);
        }
        public string GetUserFieldString(int index)
        {
            return TableFieldDataRowBase._getString(userFields ?? (_CustomFields != null ? this.UserField : null), index);
        }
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

        public void SetUserFieldInt64(int index, long value) { 
            if (userFields != null) 
                userFields.setValue(index, value); 
            else if (value != 0 || _CustomFields != null)  
                this.UserField.setValue(index, value);
        }
        public void SetUserFieldDateTime(int index, DateTime value) { 
            if (userFields != null) 
                userFields.setValue(index, value);
            else if (value != DateTime.MinValue || _CustomFields != null) 
                this.UserField.setValue(index, value);
        }
        public void SetUserFieldDateTimeNull(int index, DateTime? value) {
            if (userFields != null) 
                userFields.setValue(index, value);
            else if (value != null || _CustomFields != null) 
                this.UserField.setValue(index, value);
        }
        public void SetUserFieldDouble(int index, double value) {
            if (userFields != null) 
                userFields.setValue(index, value);
            else if (value != 0 || _CustomFields != null) 
                this.UserField.setValue(index, value);
        }
        public void SetUserFieldSingle(int index, float value) { 
            if (userFields != null) 
                userFields.setValue(index, value);
            else if (value != 0 || _CustomFields != null) 
                this.UserField.setValue(index, value);
        }
        public void SetUserFieldBoolean(int index, bool value) { 
            if (userFields != null) 
                userFields.setValue(index, value);
            else if (value || _CustomFields != null) 
                this.UserField.setValue(index, value);
        }
        public void SetUserFieldString(int index, string value) {
            if (userFields != null) 
                userFields.setValue(index, value);
            else if (!String.IsNullOrEmpty(value) || _CustomFields != null) 
                this.UserField.setValue(index, value);
        }
        public int UserFieldTableId() { return CLASSID; }
        public TableField[] UserFieldDef() { return TableFieldDataRow.GetFieldDef(_CompanyId, CLASSID); }
        public int GetUserFieldIndex(string Name) { return TableField.GetUserFieldIndex(_CompanyId, CLASSID, Name); }
        public object GetUserField(string Name) { return TableField.GetUserField(_CompanyId, CLASSID, UserField, Name); }
        public bool SetUserField(string Name, object value) { return TableField.SetUserField(_CompanyId, CLASSID, UserField, Name, value); }
        public void SetUserFieldIdx(int index, object value) { UserField[index] = value; }

#if !SILVERLIGHT
        public System.Collections.Generic.IEnumerable<Torlatec.Script.parser.UserDefinedField> UserFields { get { return this.UserFieldDef(); } }
#endif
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
        #endregion

        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        public int RowId { get { return _RowId; } set { _RowId = value; } }
    }
}
