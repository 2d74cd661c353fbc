/*
 * Describes a VAT code: its rates (with an optional second rate and a rate change from a given
 * date), posting accounts, bit-packed options and user-defined fields, plus the VAT calculation
 * built on them. saveFields and loadFields stream it in formats 3 to 8 picked from the client API
 * version, reading back in the same order and using a cached copy of the same row to supply prior
 * strings and reusable user-field data. User fields live either as raw bytes or as a parsed row
 * created on first access, and the getters and setters pick whichever exists. VatCacheFilter
 * narrows a cache of these records to one sale/buy type.
 */
using System;
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    public class GLVat : ITableFieldData, TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId, IdKeyName
    {
        /// <summary>
        /// Used both as the streaming class id and as the table id for user-field definitions and
        /// lookups.
        /// </summary>
        const int CLASSID = 8;
        /// <summary>
        /// Parsed user fields; null until built from _CustomFields, supplied by SetUserFields, or
        /// reused from a cached record on load.
        /// </summary>
        TableFieldDataRow userFields;
        int _CompanyId;
        /// <summary>
        /// Stored as a byte, so row ids run 0 to 255 and the RowId setter truncates larger values.
        /// </summary>
        byte _RowNo;
        public string _Vat;
        public string _Name;
        /// <summary>
        /// Bit 0x1 is Rate2PartOfBrutto, 0x2 the sale/buy type, 0x8, 0x10 and 0x20 the show-zero
        /// and follow-account options, and 0xC0 the two-bit calculation method; the properties
        /// below read and write these bits.
        /// </summary>
        byte _Flags;
        public byte _VatOperationCode;
        public double _Rate, _Rate2, _RateAfterDate, _Rate2AfterDate;
        public DateTime _Date;
        public string _Account, _UnrealizedAccount, _OffsetAccount, _AccountRate2, _OffsetAccountRate2;
        public string _TypeSales;
        public string _TypeBuy;
        public string _Rate1Vat, _Rate2Vat;
        public string _OffsetVatOperation;
        public string _ExternalCode;
        public string _Id;
        /// <summary>
        /// Raw user-field bytes as streamed; read through UserField when no parsed row exists.
        /// </summary>
        byte[] _CustomFields;
        public CountryCode _VatCountry, _BusinessCountry, _ShipmentCountry;
        public byte _MOSSType;
        public byte _RateType;
        public byte _Box;

        /// <summary>
        /// Takes the company from the master and clears the row number, so Equals falls back to
        /// instance identity until a row number is assigned; a null master changes nothing.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            if (MasterEntity != null)
            {
                _CompanyId = MasterEntity.CompanyId;
                _RowNo = 0;
            }
        }

        public int RowId { get { return _RowNo; } set { _RowNo = (byte)value; } }
        public string KeyStr { get { return _Vat;  } set { _Vat = value; } }
        public string KeyName { get { return _Name; } }
        public string PropertyOfKeyStr { get { return "Vat"; } }
        public DateTime UpdatedAt { get; set; }
        public bool HasNotes { get { return false; } set { } }
        public bool HasDocs { get { return false; } set { } }
        public object Attachment { get; set; }

        /// <summary>
        /// property getter/setter, for Rate2PartOfBrutto 
        /// </summary>
        public bool _Rate2PartOfBrutto { get { return (_Flags & 0x1) != 0; } set { _Flags = (byte)((_Flags & ~0x1) | (value ? 0x1 : 0)); } }
        /// <summary>
        /// property getter/setter, for VatType 
        /// </summary>
        public GLVatSaleBuy _VatType { get { return (GLVatSaleBuy) ((_Flags & 0x2) >> 1); } set { _Flags = (byte)((_Flags & ~0x2) | ((byte) ((byte)value & 0x1) << 1)); } }
        /// <summary>
        /// property getter/setter, for ShowZeroOnInvoice 
        /// </summary>
        public bool _ShowZeroOnInvoice { get { return (_Flags & 0x8) != 0; } set { _Flags = (byte)((_Flags & ~0x8) | (value ? 0x8 : 0)); } }
        /// <summary>
        /// property getter/setter, for FollowAccount 
        /// </summary>
        public bool _FollowAccount { get { return (_Flags & 0x10) != 0; } set { _Flags = (byte)((_Flags & ~0x10) | (value ? 0x10 : 0)); } }
        /// <summary>
        /// property getter/setter, for FollowAccount2 
        /// </summary>
        public bool _FollowAccount2 { get { return (_Flags & 0x20) != 0; } set { _Flags = (byte)((_Flags & ~0x20) | (value ? 0x20 : 0)); } }
        /// <summary>
        /// property getter/setter, for Method 
        /// </summary>
        public GLVatCalculationMethod _Method { get { return (GLVatCalculationMethod)((_Flags & 0xC0) >> 6); } set { _Flags = (byte)((_Flags & ~0xC0) | ((byte)((byte)value & 0x3) << 6)); } }

        public override bool Equals(object obj)
        {
            var other = obj as GLVat;
            if (other != null)
            {
                // Either side having a row number makes equality by row number alone.
                if (other._RowNo != 0 || _RowNo != 0)
                    return _RowNo == other._RowNo;
            }
            return (object)this == (object)other;
        }
        public override int GetHashCode()
        {
            return _RowNo;
        }

        public int Version(int ClientAPIVersion)
        {
            // Client version 88 and later get format 8, 82 to 87 format 7, 77 to 81 format 6, 75
            // and 76 format 5, 68 to 74 format 4, and anything older format 3.
            if (ClientAPIVersion >= 88) return 8;
            if (ClientAPIVersion >= 82) return 7;
            if (ClientAPIVersion >= 77) return 6;
            if (ClientAPIVersion >= 75) return 5;
            if (ClientAPIVersion >= 68) return 4;
            return 3;   // for version < 68
        }
        public int ClassId()
        {
            return CLASSID;
        }

        public void saveFields(global::Torlatec.Common.CustomWriter w, int SaveVersion)
        {
            // Each write here is matched by a read at the same position in loadFields, so fields
            // must be added or reordered in both places together.
            w.writeByte(_RowNo);
            w.write(_Vat);
            w.write(_Name);
            w.writeByte(_Flags);
            if (SaveVersion >= 7)
                w.write(_ExternalCode);
            Streaming.writeString(_Account, w);
            Streaming.writeString(_OffsetAccount, w);
            Streaming.writeString(_AccountRate2, w);
            Streaming.writeString(_OffsetAccountRate2, w);
            // Rates are stored as integers in half-hundredths from format 8 on (25.0 percent is
            // saved as 5000 and 12.5 as 2500), and in hundredths in older formats.
            var rateScale = SaveVersion >= 8 ? 200d : 100d;
            w.writeNum(NumberConvert.ToLong(_Rate * rateScale));
            w.writeNum(NumberConvert.ToLong(_Rate2 * rateScale));
            // Without a change date a single zero byte is written and no after-date rates follow;
            // loadFields relies on that byte reading back as DateTime.MinValue so it skips both
            // rates.
            if (_Date != DateTime.MinValue)
            {
                Streaming.writeSmallDate(_Date, w);
                w.writeNum(NumberConvert.ToLong(_RateAfterDate * rateScale));
                w.writeNum(NumberConvert.ToLong(_Rate2AfterDate * rateScale));
            }
            else
                w.writeByte0();
            w.writeByte(_VatOperationCode);

            // Only the type string matching the sale/buy bit is stored; any other value writes a
            // zero byte that loadFields skips.
            if (_VatType == GLVatSaleBuy.Sales)
                Streaming.writeString(_TypeSales, w);
            else if (_VatType == GLVatSaleBuy.Buy)
                Streaming.writeString(_TypeBuy, w);
            else
                w.writeByte0();

            // Box, countries, MOSS type, rate type and id are written only from format 8 on;
            // older formats hold a single number in their place, as loadFields expects.
            Streaming.writeString(_Rate1Vat, w);
            Streaming.writeString(_Rate2Vat, w);
            if (SaveVersion >= 8)
            {
                w.writeByte(_Box);
                w.writeByte((byte)_VatCountry);
                w.writeByte((byte)_BusinessCountry);
                w.writeByte((byte)_ShipmentCountry);
                w.writeByte(_MOSSType);
                w.writeByte(_RateType);
                w.write(_Id);
            }
            else
                w.writeNum(0);

            if (SaveVersion >= 4)
                Streaming.writeString(_OffsetVatOperation, w);
            if (SaveVersion >= 5)
                Streaming.writeString(_UnrealizedAccount, w);

            // Set before the user fields are packed, since UserFieldDef looks up definitions by
            // _CompanyId; this assignment bypasses the set-once guard of the CompanyId setter.
            this._CompanyId = w.CompanyId;
            // User fields are written only from format 6 on: loaded ones are repacked from their
            // definitions; otherwise the raw custom bytes are passed through.
            if (userFields != null && SaveVersion >= 6)
            {
                var stream = userFields.PackFieldsInStreamingManager(UserFieldDef());
                if (stream != null)
                {
                    w.writeBytes(stream);
                    // The packed stream is released once its bytes are written.
                    stream.Release();
                }
                else
                    w.writeByte0();
            }
            else if (SaveVersion >= 6)
                Streaming.writeBytes(_CustomFields, w);
        }

        public void loadFields(global::Torlatec.Common.CustomReader r, int SavedWithVersion)
        {
            // Formats outside 3 to 8 throw a VersionException here rather than calling
            // VersionException.Exit.
            if (SavedWithVersion < 3 || SavedWithVersion > 8) throw new VersionException(this, SavedWithVersion);

            _CompanyId = r.CompanyId;
            _RowNo = r.readByte();
            // The cached record for this row, or this object when none is cached, supplies prior
            // values to the string reads and the user-field reuse below.
            var origin = (GLVat)Company.GetRecordFromCache(_CompanyId, typeof(GLVat), _RowNo) ?? this;

            _Vat = Streaming.readString(r, origin._Vat, 20);
            _Name = Streaming.readString(r, origin._Name, 50);
            // Must be read before the type strings below, whose branch depends on the sale/buy bit
            // in these flags.
            _Flags = r.readByte();
            if (SavedWithVersion >= 7)
                _ExternalCode = Streaming.readString(r, origin._ExternalCode, 20);

            this._Account = Streaming.ReadKeyStr(r, typeof(GLAccount));
            this._OffsetAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
            this._AccountRate2 = Streaming.ReadKeyStr(r, typeof(GLAccount));
            this._OffsetAccountRate2 = Streaming.ReadKeyStr(r, typeof(GLAccount));
            if (SavedWithVersion >= 8)
            {
                // Stored rates are scaled integers: 5000 in format 8 is 5000 / 200 = 25.0, and
                // 2500 in an older format is 2500 / 100 = 25.0.
                _Rate = r.readNum() / 200d;
                _Rate2 = r.readNum() / 200d;
            }
            else
            {
                _Rate = r.readNum() / 100d;
                _Rate2 = r.readNum() / 100d;
            }
            _Date = Streaming.readSmallDate(r);
            // After-date rates are only present in the stream when a change date was stored.
            if (_Date != DateTime.MinValue)
            {
                if (SavedWithVersion >= 8)
                {
                    _RateAfterDate = r.readNum() / 200d;
                    _Rate2AfterDate = r.readNum() / 200d;
                }
                else
                {
                    _RateAfterDate = r.readNum() / 100d;
                    _Rate2AfterDate = r.readNum() / 100d;
                }
            }
            _VatOperationCode = r.readByte();

            if (_VatType == GLVatSaleBuy.Sales)
            {
                this._TypeSales = r.readString(origin._TypeSales);
                // The type string not matching the sale/buy bit is cleared.
                this._TypeBuy = null;
            }
            else if (_VatType == GLVatSaleBuy.Buy)
            {
                this._TypeBuy = r.readString(origin._TypeBuy);
                this._TypeSales = null;
            }
            else
            {
                r.SkipString();
                _TypeBuy = _TypeSales = null;
            }
            _Rate1Vat = Streaming.ReadKeyStr(r, typeof(GLVat));
            _Rate2Vat = Streaming.ReadKeyStr(r, typeof(GLVat));
            // Older formats hold one number where format 8 has box, countries, MOSS type, rate
            // type and id; it is read and discarded.
            if (SavedWithVersion >= 8)
            {
                this._Box = r.readByte();
                this._VatCountry = (CountryCode)r.readByte();
                this._BusinessCountry = (CountryCode)r.readByte();
                this._ShipmentCountry = (CountryCode)r.readByte();
                this._MOSSType = r.readByte();
                this._RateType = r.readByte();
                this._Id = r.readString(origin._Id);
            }
            else
                r.readNum();

            if (SavedWithVersion >= 4)
                this._OffsetVatOperation = Streaming.ReadKeyStr(r, typeof(GLVatType));

            if (SavedWithVersion >= 5)
                this._UnrealizedAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));

            if (SavedWithVersion >= 6)
            {
                bool same;
                _CustomFields = Streaming.readBytes(origin._CustomFields, r, out same);
                // When the user-field bytes are unchanged, the parsed row from the cached record
                // is reused, except for internal reads, which keep only the raw bytes.
                if (same && !r.InternalUse)
                    userFields = origin.userFields;
                else
                    userFields = null;
            }
        }
        #region Udf
        /// <summary>
        /// Uses the parsed row if present; otherwise, when raw bytes exist, UserField parses and
        /// keeps them, and with no bytes the result is null.
        /// </summary>
        public object GetUserFieldIdx(int index)
        {
            if (userFields != null)
                return userFields[index];
            return _CustomFields == null ? null : UserField[index];
        }

        public long GetUserFieldInt64(int index)
        {
            // Passes the parsed row, or one parsed from raw bytes through UserField, or null when
            // neither exists, to the shared TableFieldDataRow reader; the other typed getters
            // below work the same way.
            return TableFieldDataRow._getInt64((userFields ?? (_CustomFields != null ? UserField : null)), index);
        }

        public DateTime GetUserFieldDateTime(int index)
        {
            return TableFieldDataRow._getDateTime((userFields ?? (_CustomFields != null ? UserField : null)), index);
        }

        public DateTime? GetUserFieldDateTimeNull(int index)
        {
            return TableFieldDataRow._getDateTimeNull((userFields ?? (_CustomFields != null ? UserField : null)), index);
        }

        public double GetUserFieldDouble(int index)
        {
            return TableFieldDataRow._getDouble((userFields ?? (_CustomFields != null ? UserField : null)), index);
        }

        public float GetUserFieldSingle(int index)
        {
            return TableFieldDataRow._getSingle((userFields ?? (_CustomFields != null ? UserField : null)), index);
        }

        public bool GetUserFieldBoolean(int index)
        {
            return TableFieldDataRow._getBoolean((userFields ?? (_CustomFields != null ? UserField : null)), index);
        }

        public string GetUserFieldString(int index)
        {
            return TableFieldDataRow._getString((userFields ?? (_CustomFields != null ? UserField : null)), index);
        }

        public long GetUserFieldInt64(string Name)
        {
            // Name-based overloads resolve the index from the company's definitions for class id 8
            // and delegate to the index versions.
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

        public double GetUserFieldDouble(string Name)
        {
            return GetUserFieldDouble(GetUserFieldIndex(Name));
        }

        public float GetUserFieldSingle(string Name)
        {
            return GetUserFieldSingle(GetUserFieldIndex(Name));
        }

        public bool GetUserFieldBoolean(string Name)
        {
            return GetUserFieldBoolean(GetUserFieldIndex(Name));
        }

        public string GetUserFieldString(string Name)
        {
            return GetUserFieldString(GetUserFieldIndex(Name));
        }

        public void SetUserFieldInt64(string Name, long value)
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

        public void SetUserFieldDouble(string Name, double value)
        {
            SetUserFieldDouble(GetUserFieldIndex(Name), value);
        }

        public void SetUserFieldSingle(string Name, float value)
        {
            SetUserFieldSingle(GetUserFieldIndex(Name), value);
        }

        public void SetUserFieldBoolean(string Name, bool value)
        {
            SetUserFieldBoolean(GetUserFieldIndex(Name), value);
        }

        public void SetUserFieldString(string Name, string value)
        {
            SetUserFieldString(GetUserFieldIndex(Name), value);
        }

        public void SetUserFieldInt64(int index, long value)
        {
            // Without a parsed row, one is only created when the value differs from the default or
            // raw bytes already exist, so setting 0 on a record with no user fields leaves both
            // null. The other typed setters use the same rule with their own defaults: MinValue,
            // null, 0, false and an empty string.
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
            else if (value || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public void SetUserFieldString(int index, string value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (!string.IsNullOrEmpty(value) || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public int UserFieldTableId() { return CLASSID; }
        public TableField[] UserFieldDef() { return TableFieldDataRow.GetFieldDef(_CompanyId, CLASSID); }
        public int GetUserFieldIndex(string Name) { return TableField.GetUserFieldIndex(_CompanyId, CLASSID, Name); }
        public object GetUserField(string Name) { return TableField.GetUserField(_CompanyId, CLASSID, UserField, Name); }
        public bool SetUserField(string Name, object value) { return TableField.SetUserField(_CompanyId, CLASSID, UserField, Name, value); }
        /// <summary>
        /// Goes through UserField, so it creates the parsed row when missing.
        /// </summary>
        public void SetUserFieldIdx(int index, object value) { UserField[index] = value; }
        public IEnumerable<Script.parser.UserDefinedField> UserFields { get { return UserFieldDef(); } }
        public void SetUserFields(object[] Values)
        {
            // Replaces any parsed row; from then on saveFields in format 6 or later packs these
            // values instead of the raw bytes.
            userFields = new TableFieldDataRow(Values);
        }
        /// <summary>
        /// The getter parses _CustomFields once and caches the row, so later reads and saveFields
        /// use the parsed copy.
        /// </summary>
        public TableFieldDataRow UserField { get { return userFields != null ? userFields : (userFields = new TableFieldDataRow(_CustomFields, _CompanyId, CLASSID)); } set { userFields = value; } }
        #endregion

        #region VatCalculate
        public double VatPct1(DateTime Date)
        {
            // The after-date rate applies from the change date itself onward, and only when a
            // change date is set.
            return (_Date != DateTime.MinValue && Date >= _Date) ? _RateAfterDate : _Rate;
        }

        public double VatPct2(DateTime Date)
        {
            return (_Date != DateTime.MinValue && Date >= _Date) ? _Rate2AfterDate : _Rate2;
        }

        public double VatAmount(double Amount, DateTime Date, bool RoundTo100, GLVatCalculationMethod? ForcedMethod)
        {
            // Sum of the first- and second-rate parts, each rounded on its own before adding.
            return VatAmount1(Amount, Date, RoundTo100, ForcedMethod) + VatAmount2(Amount, Date, RoundTo100, ForcedMethod);
        }

        /// <summary>
        /// Calculate the vat amount with current method.
        /// </summary>
        /// <param name="Amount">The base amount.</param>
        /// <param name="Date">Date in consideration of possible rate changes in th efuture.</param>
        /// <param name="RoundTo100">The amount returned should be rounded to full hundereds.</param>
        public double VatAmount(double Amount, DateTime Date, bool RoundTo100)
        {
            return VatAmount1(Amount, Date, RoundTo100, null) + VatAmount2(Amount, Date, RoundTo100, null);
        }

        public double VatAmount1(double Amount, DateTime Date, bool RoundTo100, GLVatCalculationMethod? ForcedMethod)
        {
            var pct1 = (_Date != DateTime.MinValue && Date >= _Date) ? _RateAfterDate : _Rate;

            double vatAmount;
            // A forced method overrides the record's own. Under Netto, Amount includes VAT, so 125
            // at 25 percent gives 125 * 25 / 125 = 25; otherwise Amount is the base, so 100 at 25
            // percent gives 100 * 25 / 100 = 25.
            if ((ForcedMethod.HasValue && (ForcedMethod.Value == GLVatCalculationMethod.Netto)) || (!ForcedMethod.HasValue && _Method == GLVatCalculationMethod.Netto))
            {
                // When the second rate is part of the gross amount, the combined VAT is split by
                // rate: 130 with rates 25 and 5 gives 130 * 30 / 130 = 30 in total, of which 30 *
                // 25 / 30 = 25 is the first part.
                if (_Rate2PartOfBrutto)
                {
                    var pct2 = VatPct2(Date);
                    if (pct2 != 0d)
                    {
                        var totalPct = pct1 + pct2;
                        vatAmount = Amount * totalPct / (100 + totalPct);
                        vatAmount = vatAmount * pct1 / totalPct;
                    }
                    else
                        vatAmount = Amount * pct1 / (100 + pct1);
                }
                else
                    vatAmount = Amount * pct1 / (100 + pct1);
            }
            else
                vatAmount = Amount * pct1 / 100;
            return Round(vatAmount, RoundTo100);
        }

        public double VatAmount2(double Amount, DateTime Date, bool RoundTo100, GLVatCalculationMethod? ForcedMethod)
        {
            var pct2 = (_Date != DateTime.MinValue && Date >= _Date) ? _Rate2AfterDate : _Rate2;
            // No second rate means no second part, whatever the method.
            if (pct2 == 0d) return 0;

            double vatAmount;
            if ((ForcedMethod.HasValue && (ForcedMethod.Value == GLVatCalculationMethod.Netto)) || (!ForcedMethod.HasValue && _Method == GLVatCalculationMethod.Netto))
            {
                var pct1 = VatPct1(Date);
                // Without Rate2PartOfBrutto the second part is taken from an amount grossed up by
                // the first rate only: 125 with rates 25 and 5 gives 125 * 5 / 125 = 5.
                if (_Rate2PartOfBrutto)
                {
                    if (pct1 != 0d)
                    {
                        var totalPct = pct2 + pct1;
                        vatAmount = Amount * totalPct / (100 + totalPct);
                        // The second part is the combined VAT less the first part, so with 130, 25
                        // and 5 it is 30 - 25 = 5, and the two parts add up to the combined amount
                        // before rounding.
                        vatAmount = vatAmount - (vatAmount * pct1 / totalPct);
                    }
                    else
                        vatAmount = Amount * pct2 / (100 + pct2);
                }
                else
                    vatAmount = Amount * pct2 / (100 + pct1);
            }
            else
                vatAmount = Amount * pct2 / 100;
            return Round(vatAmount, RoundTo100);
        }

        public static double Round(double Amount)
        {
            if (Amount == 0) return 0;
            // Scaling by 1 + 1e-14 lifts values stored just below a half cent, such as 2.675 held
            // as 2.67499999..., over the midpoint so they round to 2.68; zero is returned
            // directly.
            var overcorrect = Amount * 1.00000000000001;    // this is a correction of float to decimalpoint. 
            return Math.Round(overcorrect, 2);
        }

        public static double Round(double Amount, bool RoundTo100)
        {
            if (Amount == 0) return 0;
            var overcorrect = Amount * 1.00000000000001;    // this is a correction of float to decimalpoint. 
            // RoundTo100 true rounds to whole units and false to two decimals, after the same
            // small scaling as the one-argument Round.
            return Math.Round(overcorrect, RoundTo100 ? 0 : 2);
        }
        #endregion

        public Type BaseEntityType()
        {
            return typeof(GLVat);
        }

        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
    }

    public class VatCacheFilter : SQLCacheFilter
    {
        readonly GLVatSaleBuy FilterValue;
        public VatCacheFilter(SQLCache cache, GLVatSaleBuy FilterValue) : base(cache)
        {
            this.FilterValue = FilterValue;
        }

        /// <summary>
        /// Keeps only records whose sale/buy bit equals the filter value; each record passed in is
        /// cast to GLVat.
        /// </summary>
        override public bool IsValid(object rec)
        {
            var vat = (GLVat)rec;
            return (vat._VatType == FilterValue);
        }
    }
}
