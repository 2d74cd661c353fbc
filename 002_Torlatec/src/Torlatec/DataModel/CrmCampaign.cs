/*
 * Represents a CRM campaign row that streams its fixed columns in a set order and also carries
 * user-defined fields. User fields are held either as the raw loaded bytes in _CustomFields or as
 * a parsed TableFieldDataRow in userFields. The parsed row takes precedence whenever it exists,
 * and the UserField property creates it from the bytes on first use and then drops the bytes.
 * saveFields writes the parsed row if there is one, otherwise the raw bytes unchanged. Equality
 * and hashing go by _RowId.
 */
using System;
using System.Collections.Generic;
using Torlatec.Common;

namespace Torlatec.DataModel
{
#pragma warning disable 1591

    public class CrmCampaign : ITableFieldData, TorlatecBaseEntity, TorlatecStreamableEntity, IRowId
    {
        public const int CLASSID = 186;
        TableFieldDataRow userFields;
        int _CompanyId;
        protected internal int _RowId;
        public DateTime _Created;
        public DateTime _StartDate;
        public DateTime _Ended;
        public CampaignStatus _Status;
        public CampaignType _CampaignType;
        public String _Group;
        public String _Employee;
        public String _Name;
        public String _Text;
        byte[] _CustomFields;
        
        /// <summary>
        /// Takes the company from the master and resets _RowId to 0; a null master leaves both
        /// unchanged.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity) 
        {
            if (MasterEntity != null)
            {
                _CompanyId = MasterEntity.CompanyId;
                _RowId = 0;
            }
        }

        /// <summary>
        /// When either row id is nonzero the ids decide, so ids 0 and 5 are unequal and two objects
        /// with id 5 are equal. When both ids are 0, only the same reference is equal. An argument
        /// that is not a CrmCampaign gives a null cacheObj and compares false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var cacheObj = obj as CrmCampaign;
            if (cacheObj!=null)
            {
                if (cacheObj._RowId!=0 || _RowId!=0)
                    return _RowId == cacheObj._RowId;
            }
            return (this as object) == cacheObj;
        }
	  
        /// <summary>
        /// All rows with id 0 hash to 0; this is consistent with Equals, because equal objects
        /// share the same row id.
        /// </summary>
        public override int GetHashCode()
        {
            return _RowId;
        }
        
        public System.Type BaseEntityType()
        {
            return typeof(CrmCampaign);
        }

        /// <summary>
        /// Clients below API version 77 get version 1, which carries no user-field block;
        /// saveFields and loadFields both use 2 as the threshold for that block.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 77)
                return 1;
            
            return 2;
        }
        
        public int ClassId() { return CLASSID; }

        /// <summary>
        /// The write order here must match the read order in loadFields exactly.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeNum(_RowId, w);	
            StreamingManager.writeSmallDateTime(_Created, w);	
            Streaming.writeSmallDate(_StartDate, w);	
            Streaming.writeSmallDate(_Ended, w);	
            Streaming.writeString(_Name, w);	
            Streaming.writeString(_Text, w);	
            w.write((byte)_Status);	
            w.write((byte)_CampaignType);	
            Streaming.writeString(_Group, w);	
            Streaming.writeString(_Employee, w);	
 
            // The writer's company id is taken before UserFieldDef is called, because the
            // definitions are looked up by _CompanyId.
            _CompanyId = w.CompanyId;
            // Packs the parsed row against the current definitions when there is one; without a
            // parsed row the raw bytes are written back as loaded, so unparsed user data survives
            // a round trip.
            var streamMgr = SaveVersion >= 2 ? this.userFields?.PackFieldsInStreamingManager(this.UserFieldDef()) : null;
            if (streamMgr != null)
            {
                w.writeBytes(streamMgr);
                // The packed buffer is released once its bytes have been written.
                streamMgr.Release();
            }
             else if (SaveVersion >= 2)
                Streaming.writeBytes(_CustomFields, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only versions 1 and 2 can be read.
            if (SavedWithVersion < 1 || SavedWithVersion > 2)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;

            _RowId = (Int32)r.readNum();	
            _Created = StreamingManager.readSmallDateTime(r);	
            _StartDate = Streaming.readSmallDateNull(r);	
            _Ended = Streaming.readSmallDateNull(r);	
            _Name = Streaming.readStringClientOrg(r, _Name, 40);	
            _Text = Streaming.readStringClientOrg(r, _Text, 1000);	
            _Status = (CampaignStatus)r.readByte();	
            _CampaignType = (CampaignType)r.readByte();	
            _Group = Streaming.ReadKeyStr(r, typeof(CrmCampaignGroup));	
            _Employee = Streaming.ReadKeyStr(r, typeof(Employee));
            // Version 1 data has no user-field block, so _CustomFields and userFields keep their
            // previous values.
            if (SavedWithVersion >= 2)
            {
                bool same;
                _CustomFields = Streaming.readBytes(_CustomFields, r, out same);
                // Internal reads and changed bytes drop parsed fields, so the getters fall back
                // to the raw bytes.
                if (r.InternalUse || !same)
                    this.userFields = null;
            }
        }

		/// <summary>
		/// Returns null when no user data exists; otherwise reading through UserField first parses
		/// the bytes into a row if needed.
		/// </summary>
		public object GetUserFieldIdx(int index)
		{
            if (userFields == null) return _CustomFields == null ? null : UserField[index];
			return userFields[index];
		}

        /// <summary>
        /// Each typed getter passes null to the helper when neither form exists; otherwise it
        /// passes the parsed row, creating it from the bytes if needed.
        /// </summary>
        public Int64 GetUserFieldInt64(int index)
        {
            return TableFieldDataRowBase._getInt64(userFields ?? (_CustomFields == null ? null : UserField), index);
        }

        public DateTime GetUserFieldDateTime(int index)
        {
             return TableFieldDataRowBase._getDateTime(userFields ?? (_CustomFields == null ? null : UserField), index);
        }

        public DateTime? GetUserFieldDateTimeNull(int index)
        {
            return TableFieldDataRowBase._getDateTimeNull(userFields ?? (_CustomFields == null ? null : UserField), index);
        }

        public Double GetUserFieldDouble(int index)
        {
            return TableFieldDataRowBase._getDouble(userFields ?? (_CustomFields == null ? null : UserField), index);
        }

        public Single GetUserFieldSingle(int index)
        {
             return TableFieldDataRowBase._getSingle(userFields ?? (_CustomFields == null ? null : UserField), index);
        }

        public Boolean GetUserFieldBoolean(int index)
        {
            return TableFieldDataRowBase._getBoolean(userFields ?? (_CustomFields == null ? null : UserField), index);
        }

        public String GetUserFieldString(int index)
        {
            return TableFieldDataRowBase._getString(userFields ?? (_CustomFields == null ? null : UserField), index);
        }

        /// <summary>
        /// The name-based overloads resolve the position with GetUserFieldIndex and delegate to the
        /// index-based forms.
        /// </summary>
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
        public void SetUserFieldSingle(string Name, Single value)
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

        /// <summary>
        /// When no user data exists at all, writing a default value (0, MinValue, null, false or an
        /// empty string) is skipped, so no row is allocated. For example, SetUserFieldInt64(2, 0)
        /// on a fresh campaign leaves both fields null, while any other value creates the row
        /// through UserField.
        /// </summary>
        public void SetUserFieldInt64(int index, Int64 value)
        {
            if (userFields != null) { userFields.setValue(index, value); return; }
            if (value != 0 || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldDateTime(int index, DateTime value)
        {
            if (userFields != null) { userFields.setValue(index, value); return; }
            if (value != DateTime.MinValue || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldDateTimeNull(int index, DateTime? value)
        {
			if (userFields != null) { userFields.setValue(index, value); return; }
            if (value != null || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldDouble(int index, Double value)
        {
            if (userFields != null) { userFields.setValue(index, value); return; }
            if (value != 0 || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldSingle(int index, Single value)
        {
            if (userFields != null) { userFields.setValue(index, value); return; }
            if (value != 0 || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldBoolean(int index, Boolean value)
        {
            if (userFields != null) { userFields.setValue(index, value); return; }
            if (value != false || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldString(int index, String value)
        {
            if (userFields != null) { userFields.setValue(index, value); return; }
            if (!string.IsNullOrEmpty(value) || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public int UserFieldTableId()
        {
            return CLASSID;
        }

        /// <summary>
        /// Definitions are looked up by _CompanyId, so they depend on the company having been set.
        /// </summary>
        public TableField[] UserFieldDef()
        {
            return TableFieldDataRow.GetFieldDef(this._CompanyId, CLASSID);
        }

        public int GetUserFieldIndex(string Name)
        {
            return TableField.GetUserFieldIndex(this._CompanyId, CLASSID, Name);
        }

		public object GetUserField(string Name)
		{
			return TableField.GetUserField(this._CompanyId, CLASSID, UserField, Name);
		}

		public bool SetUserField(string Name, object value)
		{
			return TableField.SetUserField(this._CompanyId, CLASSID, UserField, Name, value);
		}

		/// <summary>
		/// Always goes through UserField, so it creates the row even when the value is null.
		/// </summary>
		public void SetUserFieldIdx(int index, object value)
		{
			UserField[index] = value;
		}

        public IEnumerable<Torlatec.Script.parser.UserDefinedField> UserFields
        {
            get { return UserFieldDef(); }
        }
		
		/// <summary>
		/// Replaces all user data with the given values and discards the raw bytes.
		/// </summary>
		public void SetUserFields(object[] Values) 
		{
			userFields = new TableFieldDataRow(Values);
			_CustomFields = null;
		}
		
		/// <summary>
		/// On first access, parses the raw bytes into a row using the company and class id, then
		/// discards the bytes; the setter replaces the row and leaves _CustomFields untouched.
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

        /// <summary>
        /// The company can be assigned through this setter only while it is still 0; later
        /// assignments are ignored. loadFields, saveFields and SetMaster write the field directly.
        /// </summary>
        public int CompanyId 
        { 
            get { return _CompanyId; }
            set { if (_CompanyId == 0) _CompanyId = value; }
        }

        public int RowId
        {
            get { return _RowId; }
            set { _RowId = value; }
        }
    }
	
#pragma warning restore 1591
}
