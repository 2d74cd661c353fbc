/*
 * Holds a payment term: its code and name, how due dates are computed, cash-discount settings,
 * split percentages, posting accounts, eight option flags and user-defined fields. saveFields and
 * loadFields stream the fields in a fixed order, and format 2 (client API 77 and up) appends the
 * user-field bytes. User fields exist in two forms that share state: the raw bytes in
 * _CustomFields, and the unpacked userFields row, which UserField builds from those bytes on first
 * use and which is preferred whenever present. GetDueDate and CachDiscountDate turn a document
 * date into the due date and the discount date.
 */
using System;
using System.Runtime.Serialization;
using Torlatec.Common;
using Torlatec.Common.Attributes;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    public class PaymentTerm : ITableFieldData, IdKey, IRowId, IdKeyName
    {
        /// <summary>
        /// The same number serves as the stream class id and as the user-field table id, so field
        /// definitions are looked up under the class number.
        /// </summary>
        const int CLASSID = 62;
        /// <summary>
        /// The unpacked user-field row. Null means the fields have not been unpacked, and readers
        /// then fall back to _CustomFields.
        /// </summary>
        TableFieldDataRow userFields;

        /// <summary>
        /// A null master leaves the record unchanged. Otherwise the company is copied and _RowNo is
        /// reset to 0.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            if (MasterEntity != null)
            {
                _CompanyId = MasterEntity.CompanyId;
                _RowNo = 0;
            }
        }

        int _CompanyId;
        [IgnoreDataMember, DataIgnore]
        public int RowId { get { return _RowNo; } set { _RowNo = (byte)value; } }
        byte _RowNo;
        [IgnoreDataMember, DataIgnore]
        public string KeyStr { get { return _Payment; } set { _Payment = value; } }
        [IgnoreDataMember, DataIgnore]
        public string KeyName { get { return _Name; } }
        public string _Payment, _Name;
        public PaymentMethodTypes _PaymentMethod;
        public int _Days;
        public byte _Flags;
        public double _FirstPartPct, _RemainingPartPct;
        public int _DaysInterval;
        public double _Pct1, _Pct2;
        public string _Account, _OffsetAccount, _DebtorAccount;
        public byte _CashDiscountDays;
        public double _CashDiscountPct;
        /// <summary>
        /// The packed user-field bytes as read from the stream. They are written back as-is when
        /// userFields was never built.
        /// </summary>
        byte[] _CustomFields;

        [DataIgnore, IgnoreDataMember]
        public string PropertyOfKeyStr { get { return "Payment"; } }
        [DataIgnore]
        public DateTime UpdatedAt { get; set; }
        [DataIgnore]
        public bool HasNotes { get { return false; } set { ; } }
        [DataIgnore]
        public bool HasDocs { get { return false; } set { ; } }
        [DataIgnore]
        public object Attachment { get; set; }

        /// <summary>
        /// All eight bits of _Flags are used, from 1 (_PartialPayment) through 128
        /// (_EndOfMonthCashDiscount).
        /// </summary>
        public bool _PartialPayment { get { return (_Flags & 1) != 0; } set  { _Flags = (byte)((_Flags & ~1) | (value ? 1 : 0)); } }
        public bool _Default { get { return (_Flags & 2) != 0; } set  { _Flags = (byte)((_Flags & ~2) | (value ? 2 : 0)); } }
        public bool _CashdiscountOfNet { get { return (_Flags & 4) != 0; } set  { _Flags = (byte)((_Flags & ~4) | (value ? 4 : 0)); } }
        public bool _EndOfMonth { get { return (_Flags & 8) != 0; } set  { _Flags = (byte)((_Flags & ~8) | (value ? 8 : 0)); } }
        public bool _PostOnDC { get { return (_Flags & 16) != 0; } set  { _Flags = (byte)((_Flags & ~16) | (value ? 16 : 0)); } }
        public bool _ReverseVatOnCachdiscount { get { return (_Flags & 32) != 0; } set  { _Flags = (byte)((_Flags & ~32) | (value ? 32 : 0)); } }
        public bool _UseForCollection { get { return (_Flags & 64) != 0; } set  { _Flags = (byte)((_Flags & ~64) | (value ? 64 : 0)); } }
        public bool _EndOfMonthCashDiscount { get { return (_Flags & 128) != 0; } set  { _Flags = (byte)((_Flags & ~128) | (value ? 128 : 0)); } }
        public Type BaseEntityType() { return typeof(PaymentTerm); }
        /// <summary>
        /// Rows are compared by row number when either number is non-zero; otherwise only the same
        /// instance is equal. GetHashCode returns the row number to match.
        /// </summary>
        public override bool Equals(Object obj)
        {
            var y = obj as PaymentTerm;
            if (y != null && (y._RowNo != 0 || _RowNo != 0))
                return _RowNo == y._RowNo;
            return ReferenceEquals(this, y);
        }
        public override int GetHashCode()
        {
            return _RowNo;
        }
        /// <summary>
        /// Client API 77 and up gets format 2, the only format that carries user fields.
        /// </summary>
        public int Version(int ClientAPIVersion) { return (ClientAPIVersion >= 77 ? 2 : 1); }
        public int ClassId() { return CLASSID; }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeByte(_RowNo);
            w.write(_Payment);
            w.write(_Name);
            w.writeByte((byte)_PaymentMethod);
            w.writeByte(_Flags);
            // Days and interval go through writeMaxVal with 1000, and cash-discount days with 250.
            // loadFields reads these back with readNum32Null and readByteNull.
            Streaming.writeMaxVal(_Days, 1000, w);
            Streaming.writeMaxVal(_DaysInterval, 1000, w);
            Streaming.writeString(_Account, w);
            Streaming.writeString(_OffsetAccount, w);
            Streaming.writeString(_DebtorAccount, w);
            Streaming.writeMoney(_Pct1, w);
            Streaming.writeMoney(_Pct2, w);

            Streaming.writeMoney(_FirstPartPct, w);
            Streaming.writeMoney(_RemainingPartPct, w);

            Streaming.writeMaxVal(_CashDiscountDays, (byte)250, w);
            Streaming.writeMoney(_CashDiscountPct, w);
            // The company id is taken from the writer before the user fields are packed, because
            // UserFieldDef looks up the definitions by _CompanyId. Moving this line below the
            // packing would use the previous company's definitions.
            _CompanyId = w.CompanyId;
            // Unpacked fields take precedence over the raw bytes. When packing returns null, a
            // single zero byte is written in their place. Both branches write only when
            // SaveVersion is 2 or higher.
            if (SaveVersion >= 2 && userFields != null)
            {
                var stream = userFields.PackFieldsInStreamingManager(UserFieldDef());
                if (stream != null)
                {
                    w.writeBytes(stream);
                    // The packed stream is released only after its bytes have been copied to the
                    // writer.
                    stream.Release();
                }
                else
                    w.writeByte0();
            }
            else if (SaveVersion >= 2)
            {
                Streaming.writeBytes(_CustomFields, w);
            }
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only formats 1 and 2 are accepted.
            if (SavedWithVersion < 1 || SavedWithVersion > 2)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            // The row number must be read first, because the cache lookup below is keyed by it.
            var RowNo = _RowNo = r.readByte();
            // Fetches the cached record for this company and row number; when none is cached, this
            // instance stands in. Its values are passed to readString and readBytes as the
            // existing data.
            var standardData = Company.GetRecordFromCache(_CompanyId, typeof(PaymentTerm), (int)RowNo) as PaymentTerm ?? this;
            _Payment = Streaming.readString(r, standardData._Payment, 10);
            _Name = Streaming.readString(r, standardData._Name, 100);
            _PaymentMethod = (PaymentMethodTypes)r.readByte();
            _Flags = r.readByte();
            _Days = Streaming.readNum32Null(r);
            _DaysInterval = Streaming.readNum32Null(r);
            _Account = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _OffsetAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _DebtorAccount = Streaming.ReadKeyStr(r, typeof(Debtor));
            _Pct1 = Streaming.readMoney32Null(r);
            _Pct2 = Streaming.readMoney32Null(r);
            _FirstPartPct= Streaming.readMoney32Null(r);
            _RemainingPartPct= Streaming.readMoney32Null(r);
            _CashDiscountDays = Streaming.readByteNull(r);
            _CashDiscountPct = Streaming.readMoney32Null(r);

            // For format 1 streams, _CustomFields and userFields are left with whatever they held
            // before.
            if (SavedWithVersion >= 2)
            {
                bool same;
                _CustomFields = Streaming.readBytes(standardData._CustomFields, r, out same);
                // When readBytes reports the bytes unchanged, the cached unpacked fields are reused.
                // Internal readers, and reads without that signal, drop userFields so they are
                // rebuilt from _CustomFields on demand.
                if (same && !r.InternalUse)
                    userFields = standardData.userFields;
                else
                    userFields = null;
            }
        }

        #region USER DEFINED FIELDS
        /// <summary>
        /// The unpacked row is used first. Otherwise, when raw bytes exist, UserField unpacks them
        /// and stores the row in userFields. With neither, null is returned and no row is created.
        /// </summary>
        public object GetUserFieldIdx(int index)
        {
            if (userFields != null)
                return userFields[index];

            if (_CustomFields != null)
                return UserField[index];

            return null;
        }
        public Int64 GetUserFieldInt64(int index)
        {
            // When neither form exists, the typed getters pass null, leaving the absent-row result
            // to the TableFieldDataRowBase helper.
            return TableFieldDataRowBase._getInt64(userFields ?? (_CustomFields != null ? UserField : null), index);
        }
        public DateTime GetUserFieldDateTime(int index)
        {
            return TableFieldDataRowBase._getDateTime(userFields ?? (_CustomFields != null ? UserField : null), index);
        }
        public DateTime? GetUserFieldDateTimeNull(int index)
        {
            return TableFieldDataRowBase._getDateTimeNull(userFields ?? (_CustomFields != null ? UserField : null), index);
        }
        public double GetUserFieldDouble(int index)
        {
            return TableFieldDataRowBase._getDouble(userFields ?? (_CustomFields != null ? UserField : null), index);
        }
        public float GetUserFieldSingle(int index)
        {
            return TableFieldDataRowBase._getSingle(userFields ?? (_CustomFields != null ? UserField : null), index);
        }
        public bool GetUserFieldBoolean(int index)
        {
            return TableFieldDataRowBase._getBoolean(userFields ?? (_CustomFields != null ? UserField : null), index);
        }
        public String GetUserFieldString(int index)
        {
            return TableFieldDataRowBase._getString(userFields ?? (_CustomFields != null ? UserField : null), index);
        }

        /// <summary>
        /// Name lookups go through GetUserFieldIndex, which depends on _CompanyId and CLASSID, so
        /// the company id must be set before these are called.
        /// </summary>
        public long GetUserFieldInt64(string Name){ return GetUserFieldInt64(GetUserFieldIndex(Name)); }
        public DateTime GetUserFieldDateTime(string Name) { return GetUserFieldDateTime(GetUserFieldIndex(Name)); }
        public DateTime? GetUserFieldDateTimeNull(string Name) { return GetUserFieldDateTimeNull(GetUserFieldIndex(Name)); }
        public double GetUserFieldDouble(string Name) { return GetUserFieldDouble(GetUserFieldIndex(Name)); }
        public float GetUserFieldSingle(string Name) { return GetUserFieldSingle(GetUserFieldIndex(Name)); }
        public bool GetUserFieldBoolean(string Name) { return GetUserFieldBoolean(GetUserFieldIndex(Name)); }
        public String GetUserFieldString(string Name) { return GetUserFieldString(GetUserFieldIndex(Name)); }

        public void SetUserFieldInt64(string Name, long value) { SetUserFieldInt64(GetUserFieldIndex(Name), value); }
        public void SetUserFieldDateTime(string Name, DateTime value) { SetUserFieldDateTime(GetUserFieldIndex(Name), value); }
        public void SetUserFieldDateTimeNull(string Name, DateTime? value) { SetUserFieldDateTimeNull(GetUserFieldIndex(Name), value); }
        public void SetUserFieldDouble(string Name, double value) { SetUserFieldDouble(GetUserFieldIndex(Name), value); }
        public void SetUserFieldSingle(string Name, float value) { SetUserFieldSingle(GetUserFieldIndex(Name), value); }
        public void SetUserFieldBoolean(string Name, bool value) { SetUserFieldBoolean(GetUserFieldIndex(Name), value); }
        public void SetUserFieldString(string Name, String value) { SetUserFieldString(GetUserFieldIndex(Name), value); }

        /// <summary>
        /// When an unpacked row exists, the value goes straight into it. With no row and no raw
        /// bytes, a default value (0, MinValue, null, false or an empty string in the sibling
        /// setters) is dropped and nothing is allocated. In every other case, UserField builds the
        /// row from the bytes first and then the value is set.
        /// </summary>
        public void SetUserFieldInt64(int index, long value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0L || _CustomFields != null)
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
            else if (value || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldString(int index, String value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (!string.IsNullOrEmpty(value) || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public int UserFieldTableId() { return CLASSID; }
        public TableField[] UserFieldDef() { return TableFieldDataRow.GetFieldDef(_CompanyId, CLASSID); }
        public int GetUserFieldIndex(string Name) { return TableField.GetUserFieldIndex(_CompanyId, CLASSID, Name); }
        /// <summary>
        /// These three always go through UserField, so unlike the indexed getters above they create
        /// the unpacked row even when no bytes exist.
        /// </summary>
        public object GetUserField(string Name) { return TableField.GetUserField(_CompanyId, CLASSID, UserField, Name); }
        public bool SetUserField(string Name, object value) { return TableField.SetUserField(_CompanyId, CLASSID, UserField, Name, value); }
        public void SetUserFieldIdx(int index, object value) { UserField[index] = value; }
        [IgnoreDataMember]
        public System.Collections.Generic.IEnumerable<Torlatec.Script.parser.UserDefinedField> UserFields { get { return UserFieldDef(); } }

        /// <summary>
        /// Replaces the unpacked row with one built from Values. _CustomFields is left as is, but
        /// saveFields writes from userFields whenever it is set.
        /// </summary>
        public void SetUserFields(object[] Values)
        {
            userFields = new TableFieldDataRow(Values);
        }

        /// <summary>
        /// The getter builds the row from _CustomFields, which may be null, using the company and
        /// class id, and caches it. Setting null returns the record to the raw-bytes form.
        /// </summary>
        public TableFieldDataRow UserField
        {
            get
            {
                if (userFields == null)
                    userFields = new TableFieldDataRow(_CustomFields, _CompanyId, CLASSID);
                return userFields;
            }
            set
            {
                userFields = value;
            }
        }

        #endregion

        /// <summary>
        /// With _EndOfMonthCashDiscount set, the count starts from the last day of the month. For
        /// example, the 10th of a 31-day month with 14 discount days moves 31 − 10 + 14 = 35 days,
        /// to the 14th of the next month. Without the flag, it lands on the 24th.
        /// </summary>
        public DateTime CachDiscountDate(DateTime Date)
        {
            if (_EndOfMonthCashDiscount)
                return Date.AddDays(DateTime.DaysInMonth(Date.Year, Date.Month) - Date.Day + _CashDiscountDays);
            else
                return Date.AddDays(_CashDiscountDays);
        }

        /// <summary>
        /// NetDays adds _Days. EndWeek moves to the coming Sunday (DayOfWeek 0, where d = 7 becomes
        /// 0), then adds _Days. EndMonth moves to the month's last day, then adds _Days. Any other
        /// method leaves the date as is. For example, with EndWeek, a Wednesday the 15th in a
        /// 31-day month and _Days 10 gives d = 4, so the 19th plus 10 is the 29th; with _EndOfMonth
        /// set, the result becomes the 31st.
        /// </summary>
        public DateTime GetDueDate(DateTime Date)
        {
            switch (_PaymentMethod)
            {
                case PaymentMethodTypes.NetDays:
                    Date = Date.AddDays(_Days);
                    break;

                case PaymentMethodTypes.EndWeek:
                    int d = 7 - ((int)Date.DayOfWeek);
                    if (d == 7)
                        d = 0;
                    Date = Date.AddDays(_Days + d);
                    break;

                case PaymentMethodTypes.EndMonth:
                    Date = Date.AddDays(DateTime.DaysInMonth(Date.Year, Date.Month) - Date.Day + _Days);
                    break;
            }
            // This applies after any method and moves the result to the last day of its own month,
            // which can be a later month than the input date's.
            if (_EndOfMonth)
                Date = Date.AddDays(DateTime.DaysInMonth(Date.Year, Date.Month) - Date.Day);

            return Date;
        }

        public PaymentTerm() : base() { }

        [IgnoreDataMember, DataIgnore]
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } } 
    }
}
