/*
 * Holds a posted production line identified by its line number, with order, voucher, item,
 * account, project and quantity data, an optional inventory transaction and per-company
 * user-defined fields. saveFields and loadFields stream these fields in a layout that Version
 * picks from the client API level, and both sides must keep the same order. User fields live
 * either as packed bytes in _CustomFields or as an unpacked TableFieldDataRow. UserField converts
 * the bytes on first use, and saving packs the row back.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.Common.Utility;
using Torlatec.DataModel;
using Torlatec.ClientTools.DataModel;
using System.Collections;
using Torlatec.ClientTools;
namespace Torlatec.DataModel
{
    public partial class ProductionPosted : TorlatecBaseEntity, TorlatecStreamableEntity, ITableFieldData, IRowId
    {
        public const int CLASS_ID = 222;
        /// <summary>
        /// Only the company id is taken from the master; no key field is set.
        /// </summary>
        [Browsable(false)]
        public void SetMaster(TorlatecBaseEntity MasterEntity) { _CompanyId = MasterEntity.CompanyId; }
		private TableFieldDataRow userFields;
        private int _CompanyId;
        public System.DateTime _Date;
        public int _LineNumber;
        public int _OrderNumber;
        public int _JournalPostedId;
        public int _Voucher;
        public int _RelatedOrder;
        public string _BatchNumber;
		[DataType("Numeric0")]public double _Qty;
        public string _Item;
        public string _Account;
        public string _Project;
        public string _Remark;
        /// <summary>
        /// Packed user-field bytes. They are set to null once UserField unpacks them into
        /// userFields, so after that only the row holds current values.
        /// </summary>
        [Display(Name = "CustomField", ResourceType = typeof(GenericText))]private byte[] _CustomFields;
        /// <summary>
        /// Optional inventory transaction, streamed after the user fields.
        /// </summary>
        public InvTransClient Trans;
        /// <summary>
        /// The row id is the line number, the same value Equals and GetHashCode use.
        /// </summary>
        [Key]
        public int RowId { get { return _LineNumber; } }

        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        public Type BaseEntityType() { return typeof(ProductionPosted); }

        /// <summary>
        /// Two instances are compared by line number only when both numbers are nonzero; a line
        /// numbered 0 equals only itself.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as ProductionPosted;
            if (other != null && other._LineNumber != 0 && _LineNumber != 0)
                return _LineNumber == other._LineNumber;
            return (object)this == (object)other;
        }
        public override int GetHashCode() { return _LineNumber; }

        #region save/load
        /// <summary>
        /// Maps the client API level to a layout: below 75 gives 1, 75 to 76 gives 2, 77 to 83
        /// gives 3, and 84 or above gives 4. For example, 80 yields 3, which writes quantity and
        /// batch number but no project.
        /// </summary>
        public int Version(int ClientAPIVersion) { return ClientAPIVersion < 84 ? (ClientAPIVersion < 77 ? (ClientAPIVersion < 75 ? 1 : 2) : 3) : 4; }
        public int ClassId() { return CLASS_ID; }
        public void saveFields(global::Torlatec.Common.CustomWriter w, int SaveVersion)
        {
            w.writeNum(_LineNumber);
            w.writeNum(_OrderNumber);
            w.writeNum(_JournalPostedId);
            w.writeNum(_Voucher);
            // Layouts 1 and 2 carry an extra zero placeholder, which loadFields reads and
            // discards.
            if (SaveVersion < 3)
                w.writeByte0();
            Streaming.writeSmallDate(_Date, w);
            Streaming.writeString(_Remark, w);
            // The quantity format depends on the layout. Layouts 3 and 4 add the batch number,
            // layout 2 writes a plain double, and layout 1 stores hundredths, so 2.5 is written as
            // 250 and read back as 250 / 100 = 2.5.
            if (SaveVersion >= 3)
            {
                StreamingManager.writeDouble(_Qty, w);
                Streaming.writeString(_BatchNumber, w);
            }
            else if (SaveVersion >= 2)
                w.write(_Qty);
            else
                w.writeNum(NumberConvert.ToLong(_Qty * 100));
            Streaming.writeString(_Item, w);
            Streaming.writeString(_Account, w);
            if (SaveVersion >= 4)
            {
                Streaming.writeString(_Project, w);
                Streaming.writeNum(_RelatedOrder, w);
            }
            // Saving takes the writer's company id and assigns it directly to the field rather
            // than through the write-once setter.
            _CompanyId = w.CompanyId;
			// An unpacked row is packed fresh, and the packed buffer is released after it is
			// written. The raw bytes are written when there is no row or when packing yields null.
			if (userFields != null)
			{
				var packed = userFields.PackFieldsInStreamingManager(UserFieldDef());
				if (packed != null)
				{
					w.writeBytes(packed);
					packed.Release();
				}
				else
					Streaming.writeBytes(_CustomFields, w);
			}
			else
				Streaming.writeBytes(_CustomFields, w);
            // A flag byte comes before the transaction. It is 1 followed by the transaction's
            // fields at its version for API level 88, or 0 when there is no transaction or its
            // line number is 0.
            if (Trans != null && Trans._LineNumber != 0)
            {
                w.writeByte(1);
                int ver = Trans.Version(88);
                Trans.saveFields(w, ver);
            }
            else
                w.writeByte0();
        }
        public void loadFields(global::Torlatec.Common.CustomReader r, int SavedWithVersion)
        {
            // Accepts layouts 1 to 4 and reads each field in the same order and format that
            // saveFields uses for that layout.
            if (SavedWithVersion < 1 || SavedWithVersion > 4)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _LineNumber = (int)r.readNum();
            _OrderNumber = (int)r.readNum();
            _JournalPostedId = (int)r.readNum();
            _Voucher = (int)r.readNum();
            if (SavedWithVersion < 3)
                r.readNum();
            _Date = Streaming.readSmallDate(r);
            _Remark = r.readString();
            if (SavedWithVersion >= 3)
            {
                _Qty = StreamingManager.readDouble(r);
                _BatchNumber = r.readString();
            }
            else if (SavedWithVersion >= 2)
                _Qty = r.readDouble();
            else
                _Qty = StreamingManager.readNum(r) / 100d;
            _Item = Streaming.ReadKeyStr(r, typeof(InvItem));
            _Account = Streaming.ReadKeyStr(r, typeof(Debtor));
            if (SavedWithVersion >= 4)
            {
                _Project = Streaming.ReadKeyStr(r, typeof(Project));
                _RelatedOrder = Streaming.readNum32Null(r);
            }
            // A new transaction is created on every load, even when the stream holds none, so
            // Trans is never null after loadFields.
            Trans = new InvTransClient();
            bool same;
            _CustomFields = Streaming.readBytes(_CustomFields, r, out same);
            // Previously unpacked user fields are dropped when the bytes read differ from those
            // held, or for internal use, so the freshly read bytes take effect.
            if (r.InternalUse || !same)
                userFields = null;
            // Transaction fields follow only when the flag byte is nonzero, and they are read at
            // the version for API level 88 to match the save side.
            if (r.readByte() != 0)
            {
                int ver = Trans.Version(88);
                Trans.loadFields(r, ver);
            }
        }
        #endregion

        #region UDF
        /// <summary>
        /// Uses the unpacked row if there is one. With no row and no bytes it returns null without
        /// unpacking; otherwise UserField unpacks the bytes first.
        /// </summary>
        public object GetUserFieldIdx(int index)
        {
            if (userFields != null)
                return userFields[index];
            if (_CustomFields == null)
                return null;
            return UserField[index];
        }
        /// <summary>
        /// Each typed getter passes one of three things to the shared TableFieldDataRowBase helper
        /// for its type: the unpacked row, a row unpacked from the bytes, or null when neither
        /// exists.
        /// </summary>
        public long GetUserFieldInt64(int index) { return TableFieldDataRowBase._getInt64(userFields ?? (_CustomFields == null ? null : UserField), index); }
		public DateTime GetUserFieldDateTime(int index) { return TableFieldDataRowBase._getDateTime(userFields ?? (_CustomFields == null ? null : UserField), index); }
		public DateTime? GetUserFieldDateTimeNull(int index) { return TableFieldDataRowBase._getDateTimeNull(userFields ?? (_CustomFields == null ? null : UserField), index); }
		public double GetUserFieldDouble(int index) { return TableFieldDataRowBase._getDouble(userFields ?? (_CustomFields == null ? null : UserField), index); }
		public float GetUserFieldSingle(int index) { return TableFieldDataRowBase._getSingle(userFields ?? (_CustomFields == null ? null : UserField), index); }
		public bool GetUserFieldBoolean(int index) { return TableFieldDataRowBase._getBoolean(userFields ?? (_CustomFields == null ? null : UserField), index); }
		public string GetUserFieldString(int index) { return TableFieldDataRowBase._getString(userFields ?? (_CustomFields == null ? null : UserField), index); }
		/// <summary>
		/// Name-based overloads find the index through GetUserFieldIndex for this company and table
		/// 205, then call the index-based form.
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
        public void SetUserFieldBoolean(string Name, Boolean value) { SetUserFieldBoolean(GetUserFieldIndex(Name), value); }
        public void SetUserFieldString(string Name, string value) { SetUserFieldString(GetUserFieldIndex(Name), value); }
		/// <summary>
		/// Each index-based setter writes straight into an unpacked row if there is one. With no
		/// row and no bytes, a default value (0, MinValue, null, false or an empty string) is
		/// dropped so that no row is created just to hold it. For example, SetUserFieldInt64(3, 0)
		/// then does nothing, while a nonzero value creates an empty row and stores the value in
		/// it.
		/// </summary>
		public void SetUserFieldInt64(int index, long value)
		{
			if (userFields != null)
			{
				userFields.setValue(index, value);
				return;
			}
			if (value == 0 && _CustomFields == null)
                return;
            UserField.setValue(index, value);
        }
		public void SetUserFieldDateTime(int index, DateTime value)
		{
			if (userFields != null)
			{
				userFields.setValue(index, value);
				return;
			}
			if (value == DateTime.MinValue && _CustomFields == null)
                return;
            UserField.setValue(index, value);
        }
		public void SetUserFieldDateTimeNull(int index, DateTime? value)
		{
			if (userFields != null)
			{
				userFields.setValue(index, value);
				return;
			}
			if (value == null && _CustomFields == null)
                return;
            UserField.setValue(index, value);
        }
		public void SetUserFieldDouble(int index, double value)
		{
			if (userFields != null)
			{
				userFields.setValue(index, value);
				return;
			}
			if (value == 0 && _CustomFields == null)
                return;
            UserField.setValue(index, value);
        }
        public void SetUserFieldSingle(int index, float value)
        {
			if (userFields != null)
			{
				userFields.setValue(index, value);
				return;
			}
			if (value == 0 && _CustomFields == null)
                return;
            UserField.setValue(index, value);
        }
        public void SetUserFieldBoolean(int index, bool value)
        {
			if (userFields != null)
			{
				userFields.setValue(index, value);
				return;
			}
			if (value == false && _CustomFields == null)
                return;
            UserField.setValue(index, value);
        }
        public void SetUserFieldString(int index, string value)
        {
			if (userFields != null)
			{
				userFields.setValue(index, value);
				return;
			}
			if (String.IsNullOrEmpty(value) && _CustomFields == null)
                return;
            UserField.setValue(index, value);
        }

        public int UserFieldTableId() { return 205; }
        /// <summary>
        /// Field definitions and name lookups combine the company id with table id 205, so they
        /// depend on CompanyId being set.
        /// </summary>
        public TableField[] UserFieldDef() { return TableFieldDataRow.GetFieldDef(_CompanyId, 205); }
        public int GetUserFieldIndex(string Name) { return TableField.GetUserFieldIndex(_CompanyId, 205, Name); }
        /// <summary>
        /// Named get and set go through UserField, so unlike the typed setters they always unpack
        /// or create a row.
        /// </summary>
        public object GetUserField(string Name)
        {
            return TableField.GetUserField(_CompanyId, 205, UserField, Name);
        }
        public bool SetUserField(string Name, object value)
        {
            return TableField.SetUserField(_CompanyId, 205, UserField, Name, value);
        }
        public void SetUserFieldIdx(int index, object value) { UserField[index] = value; }
        public IEnumerable<global::Torlatec.Script.parser.UserDefinedField> UserFields { get { return UserFieldDef(); } }
        /// <summary>
        /// Replaces all user values with a new row built from the array and drops the packed bytes,
        /// so saveFields will pack these values.
        /// </summary>
        public void SetUserFields(object[] Values)
        {
            userFields = new TableFieldDataRow(Values);
            _CustomFields = null;
        }
        /// <summary>
        /// On first read, unpacks the bytes into a row and clears _CustomFields. The setter assigns
        /// a row without touching the bytes.
        /// </summary>
        public TableFieldDataRow UserField
        {
            get
            {
                if (userFields == null)
                {
                    userFields = new TableFieldDataRow(_CustomFields, _CompanyId, 205);
                    _CustomFields = null;
                }
                return userFields;
            }
            set
            {
                userFields = value;
            }
        }
        #endregion UDF    
    }
}
