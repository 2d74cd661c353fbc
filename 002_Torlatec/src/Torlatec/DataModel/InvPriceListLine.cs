/*
 * Defines a price list line: a price, percentage, quantity, discount and validity period that
 * apply to an item, an item group or a discount group within a debtor or creditor price list.
 * SetMaster and MasterIsSet fill and check the key fields from whichever parent entity the line is
 * attached to. saveFields and loadFields stream the line as a bit mask followed by only the parts
 * the mask selects. Unchanged key and value fields are left out relative to the line streamed just
 * before it, which both sides keep in the writer's or reader's clientParm. User-defined fields are
 * kept either as packed bytes or as an unpacked row that is built lazily on first access.
 */
using System;
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    public class InvPriceListLine : ITableFieldData, TorlatecChildEntity, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        public bool _FirstMatch;
        /// <summary>
        /// Also serves as the user-field table id, so the user-field definitions are looked up by
        /// company id and this value.
        /// </summary>
        public const int CLASSID = 28;
        /// <summary>
        /// Unpacked user-field row; when it is non-null it takes precedence over _CustomFields. The
        /// UserField getter and SetUserFields both set _CustomFields to null when they install a
        /// row.
        /// </summary>
        private TableFieldDataRow userFields;
        public InvPriceList pList;
        private int _CompanyId;
        public int _RowId;
        /// <summary>
        /// Zero makes MasterIsSet false; loadFields compares it with ZenmeTor.Global.Creditor to
        /// choose whether the price list key is read as a creditor or a debtor price list.
        /// </summary>
        public byte _DCType;
        /// <summary>
        /// Bit 0 backs _FixedContributionRate and bit 1 backs _PriceUpdate, the latter inverted;
        /// the whole byte is streamed on every save, whatever the delta mask says.
        /// </summary>
        public byte _Flags;
        public ItemUnit _Unit;
        public string _PriceList;
        public string _Item;
        public string _Variant1;
        public string _Variant2;
        public string _Variant3;
        public string _Variant4;
        public string _Variant5;
        public string _ItemGroup;
        public string _DiscountGroup;
        public string _EAN;
        public double _Price;
        public double _Pct;
        public double _Qty;
        public double _ContributionRate;
        public double _Discount;
        public double _SalesCharge;
        public DateTime _ValidFrom;
        public DateTime _ValidTo;
        public int _prioritet;
        /// <summary>
        /// Packed user-field bytes as read from the stream; they are unpacked into userFields only
        /// on demand.
        /// </summary>
        private byte[] _CustomFields;

        /// <summary>
        /// Needs a nonzero DC type, a price list and at least one target. The item must have a
        /// value, while the item and discount groups only need to be non-null, so an empty group
        /// string still counts.
        /// </summary>
        public bool MasterIsSet()
        {
            return _DCType != 0 && Streaming.HasValue(_PriceList) && (Streaming.HasValue(_Item) || _ItemGroup != null || _DiscountGroup != null);
        }

        public Type GetMaster()
        {
            return typeof(InvPriceList);
        }

        /// <summary>
        /// Copies the company id, then fills only the key fields that belong to the master's type,
        /// and each recognized type resets _RowId to 0. A price list or a DC account sets both the
        /// DC type and the price list name, while an item, group or discount group sets one field;
        /// any other type only sets the company id.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            if (MasterEntity is InvPriceList plist)
            {
                _DCType = plist.__DCType();
                _PriceList = plist._Name;
                _RowId = 0;
                return;
            }
            if (MasterEntity is InvItem invItem)
            {
                _Item = invItem._Item;
                _RowId = 0;
                return;
            }
            if (MasterEntity is DCAccount dcAccount)
            {
                _DCType = dcAccount.__DCType();
                _PriceList = dcAccount._PriceList;
                _RowId = 0;
                return;
            }
            if (MasterEntity is InvGroup invGroup)
            {
                _ItemGroup = invGroup._Group;
                _RowId = 0;
                return;
            }
            if (MasterEntity is InvDiscountGroup invDiscountGroup)
            {
                _DiscountGroup = invDiscountGroup._Number;
                _RowId = 0;
                return;
            }
        }

        /// <summary>
        /// Bit 0 of _Flags. The setter clears the bit and then ORs in the new value, e.g. with
        /// _Flags = 2, setting true gives (2 &amp; ~1) | 1 = 3.
        /// </summary>
        public bool _FixedContributionRate
        {
            get
            {
                return (Util.Value(_Flags) & 1) != 0;
            }
            set
            {
                _Flags = (byte)((Util.Value(_Flags) & ~1) | (value ? 1 : 0));
            }
        }

        /// <summary>
        /// Bit 1 is inverted, so a clear bit reads as true and a fresh line with _Flags = 0 allows
        /// price updates; setting false on 0 gives (0 &amp; ~2) | 2 = 2.
        /// </summary>
        public bool _PriceUpdate
        {
            get
            {
                return (Util.Value(_Flags) & 2) == 0;
            }
            set
            {
                _Flags = (byte)((Util.Value(_Flags) & ~2) | (value ? 0 : 2));
            }
        }

        #region IList reference properties
        public Type BaseEntityType()
        {
            return typeof(InvPriceListLine);
        }

        /// <summary>
        /// If either line has a row id, equality means the same row id and the same price list
        /// name. Two lines that both have row id 0 are equal only when they are the same object,
        /// and anything that is not an InvPriceListLine is never equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as InvPriceListLine;
            if (other != null)
                if ((_RowId != 0 || other._RowId != 0))
                    return (_RowId == other._RowId && _PriceList == other._PriceList);
            return (object)this == other;
        }

        /// <summary>
        /// Uses the row id only, which agrees with Equals because equal lines share a row id; every
        /// line with row id 0 hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            return _RowId;
        }
        #endregion

        /// <summary>
        /// Maps a client API version to the format version used to write for that client. Below 54
        /// gives 5, 54–78 gives 6, 79–82 gives 7, 83–85 gives 8, and 86 or later gives the current
        /// ZenmeTorVersion.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 86)
            {
                if (ClientAPIVersion < 83)
                {
                    if (ClientAPIVersion < 79)
                    {
                        if (ClientAPIVersion < 54)
                            return 5;
                        else
                            return 6;
                    }
                    else
                        return 7;
                }
                else
                    return 8;
            }
            else
                return ZenmeTorVersion;
        }

        public int ClassId()
        {
            return CLASSID;
        }

        // The following constant must be changed if the data format used in saveFields(..) and loadFields(..) is changed.
        // This is necessary to interoperate with older versions of the client (the comparison is made in serverside), who otherwise would just receive
        // data which would seem valid but in fact was not.
        const int ZenmeTorVersion = 9;

        /// <summary>
        /// One bit per optional part of the streamed record, combined into the mask that saveFields
        /// writes first. F_Version2 marks an appended user-field section.
        /// </summary>
        const int F_PriceList = 1;
        const int F_Item = 2;
        const int F_Price = 4;
        const int F_Pct = 8;
        const int F_Qty = 16;
        const int F_Variant1 = 32;
        const int F_Variant2 = 64;
        const int F_DCType = 128;
        const int F_ItemGroup = 256;
        const int F_ContributionRate = 512;
        const int F_DiscountGroup = 1024;
        const int F_ValidFromTo = 2048;
        const int F_Unit = 4096;
        const int F_Discount = 8192;
        const int F_Variant3 = 16384;
        const int F_Variant4 = 32768;
        const int F_Variant5 = 65536;
        const int F_SalesCharge = 131072;
        const int F_EAN = 262144;
        const int F_Version2 = 524288;

        /// <summary>
        /// When w.clientParm holds the line written just before, base fields equal to it are left
        /// out of the mask; without one, all base fields are flagged. Variants, groups, EAN,
        /// contribution rate, discount and sales charge are flagged by presence rather than by
        /// difference, because loadFields clears them when their bit is absent instead of copying
        /// them.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            var client = w.clientParm as InvPriceListLine;
            int flags;
            if (client != null)
            {
                flags = 0;
                if (_PriceList != client._PriceList) flags |= F_PriceList;
                if (_Item != client._Item) flags |= F_Item;
                if (_Price != client._Price) flags |= F_Price;
                if (_Pct != client._Pct) flags |= F_Pct;
                if (_Qty != client._Qty) flags |= F_Qty;
                if (_DCType != client._DCType) flags |= F_DCType;
                // Validity dates and unit exist only in format 9 and later; older formats carry
                // neither, whether or not they changed.
                if (SaveVersion >= 9)
                {
                    if (_ValidFrom != client._ValidFrom || _ValidTo != client._ValidTo) flags |= F_ValidFromTo;
                    if (_Unit != client._Unit) flags |= F_Unit;
                }
            }
            else
            {
                flags = F_PriceList | F_Item | F_Price | F_Pct | F_Qty | F_DCType;
                if (SaveVersion >= 9)
                    flags |= F_ValidFromTo | F_Unit;
            }
            // Variants are only written for a line with an item, so variants set on a group line
            // are dropped.
            if (Streaming.HasValue(_Item))
            { // as this is written optimized, we need to clear variant and itemgroup and discountgroup, if they are not set
                if (_Variant1 != null) flags |= F_Variant1;
                if (_Variant2 != null) flags |= F_Variant2;
                if (_Variant3 != null) flags |= F_Variant3;
                if (_Variant4 != null) flags |= F_Variant4;
                if (_Variant5 != null) flags |= F_Variant5;
            }

            if (_DiscountGroup != null) flags |= F_DiscountGroup;
            if (_ItemGroup != null) flags |= F_ItemGroup;

            // Contribution rate is part of the format from version 6 onwards.
            if (Streaming.HasValue(_ContributionRate) && SaveVersion >= 6) flags |= F_ContributionRate;
            if (Streaming.HasValue(_Discount)) flags |= F_Discount;
            if (Streaming.HasValue(_SalesCharge)) flags |= F_SalesCharge;
            // EAN and the user-field section exist only from format 8; a line has user-field data
            // if it holds either packed bytes or an unpacked row.
            if (SaveVersion >= 8)
            {
                if (_EAN != null) flags |= F_EAN;
                if (_CustomFields != null)
                    flags |= F_Version2;
                else if (userFields != null)
                    flags |= F_Version2;
            }
            // Everything after the mask must be written in exactly the order loadFields reads it.
            // For example, the DC type comes before the price list because the reader needs it to
            // pick the key type for the price list.
            w.writeNum(flags);
            if ((flags & F_DCType) != 0) w.write(_DCType);
            if ((flags & F_ContributionRate) != 0) Streaming.writeMoneyNotNull(_ContributionRate, w);
            if ((flags & F_Discount) != 0) Streaming.writeMoneyNotNull(_Discount, w);
            if ((flags & F_SalesCharge) != 0) Streaming.writeMoneyNotNull(_SalesCharge, w);
            if ((flags & F_EAN) != 0) w.writeNotNullStr(_EAN);
            if ((flags & F_PriceList) != 0) w.write(_PriceList);
            if ((flags & F_Item) != 0) w.write(_Item);
            if ((flags & F_Variant1) != 0) w.writeNotNullStr(_Variant1);
            if ((flags & F_Variant2) != 0) w.writeNotNullStr(_Variant2);
            if ((flags & F_Variant3) != 0) w.writeNotNullStr(_Variant3);
            if ((flags & F_Variant4) != 0) w.writeNotNullStr(_Variant4);
            if ((flags & F_Variant5) != 0) w.writeNotNullStr(_Variant5);
            if ((flags & F_ItemGroup) != 0) w.writeNotNullStr(_ItemGroup);
            if ((flags & F_DiscountGroup) != 0) w.writeNotNullStr(_DiscountGroup);
            if ((flags & F_Unit) != 0) w.write((byte)_Unit);
            // The price is scaled by 100 and rounded to 3 decimals before it is written, e.g.
            // 12.345678 becomes 1234.5678, then 1234.568, which loadFields divides back to
            // 12.34568.
            if ((flags & F_Price) != 0) StreamingManager.writeDouble(Math.Round(_Price * 100d, 3), w); // price is stored as Double to avoid inaccuracy
            if ((flags & F_Pct) != 0) Streaming.writeMoney(_Pct, w);
            if ((flags & F_Qty) != 0) Streaming.writeMoney(_Qty, w);
            // Row id and flags are written unconditionally, so the loader reads them without
            // checking the mask.
            w.writeNum(_RowId);
            Streaming.writeNum(_Flags, w);
            if ((flags & F_ValidFromTo) != 0) { Streaming.writeSmallDate(_ValidFrom, w); Streaming.writeSmallDate(_ValidTo, w); }
            // Makes this line the reference for the next line written to the same writer;
            // loadFields sets r.clientParm the same way, so the deltas on both sides refer to the
            // same previous line.
            w.clientParm = this;
            if ((flags & F_Version2) != 0)
            {
                // The company id is taken from the writer before packing, because UserFieldDef
                // looks up definitions by _CompanyId.
                _CompanyId = w.CompanyId;
                // An unpacked row is packed fresh and its buffer released after writing; otherwise
                // the stored packed bytes are written as they are.
                var bytes = userFields?.PackFieldsInStreamingManager(this.UserFieldDef());
                if (bytes != null)
                {
                    w.writeBytes(bytes);
                    bytes.Release();
                }
                else
                    Streaming.writeBytes(_CustomFields, w);
            }
        }

        /// <summary>
        /// Reads back what saveFields wrote, in the same order. Base fields whose bit is clear are
        /// copied from r.clientParm, the line read previously from the same reader, while
        /// presence-only fields are reset to null or 0.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only versions 5 through ZenmeTorVersion can be decoded. Anything else exits
            // through VersionException.
            if (SavedWithVersion < 5 || SavedWithVersion > ZenmeTorVersion)
                VersionException.Exit(this, SavedWithVersion);
            var client = r.clientParm as InvPriceListLine;
            var flags = (int)r.readNum();
            _CompanyId = r.CompanyId;
            if ((flags & F_DCType) != 0) _DCType = r.readByte(); else _DCType = client._DCType;
            // Absent optional values are reset rather than kept, so an object that is loaded again
            // does not keep values from an earlier load.
            if ((flags & F_ContributionRate) != 0) _ContributionRate = Streaming.readMoney16Null(r); else _ContributionRate = 0;
            if ((flags & F_Discount) != 0) _Discount = Streaming.readMoney32Null(r); else _Discount = 0;
            if ((flags & F_SalesCharge) != 0) _SalesCharge = Streaming.readMoney32Null(r); else _SalesCharge = 0;
            if ((flags & F_EAN) != 0) _EAN = Streaming.readStringClientOrg(r, _EAN, 20); else _EAN = null;
            // The key type of the price list depends on the DC type, which has already been read
            // or copied at this point.
            if ((flags & F_PriceList) != 0) _PriceList = Streaming.ReadKeyStr(r, _DCType == ZenmeTor.Global.Creditor ? typeof(CreditorPriceList) : typeof(DebtorPriceList)); else _PriceList = client._PriceList;
            if ((flags & F_Item) != 0) _Item = Streaming.ReadKeyStr(r, typeof(InvItem)); else _Item = client._Item;
            if ((flags & F_Variant1) != 0) _Variant1 = Streaming.ReadKeyStr(r, typeof(InvVariant1)); else _Variant1 = null;
            if ((flags & F_Variant2) != 0) _Variant2 = Streaming.ReadKeyStr(r, typeof(InvVariant2)); else _Variant2 = null;
            if ((flags & F_Variant3) != 0) _Variant3 = Streaming.ReadKeyStr(r, typeof(InvVariant3)); else _Variant3 = null;
            if ((flags & F_Variant4) != 0) _Variant4 = Streaming.ReadKeyStr(r, typeof(InvVariant4)); else _Variant4 = null;
            if ((flags & F_Variant5) != 0) _Variant5 = Streaming.ReadKeyStr(r, typeof(InvVariant5)); else _Variant5 = null;
            if ((flags & F_ItemGroup) != 0) _ItemGroup = Streaming.ReadKeyStr(r, typeof(InvGroup)); else _ItemGroup = null;
            if ((flags & F_DiscountGroup) != 0) _DiscountGroup = Streaming.ReadKeyStr(r, typeof(InvDiscountGroup)); else _DiscountGroup = null;
            if ((flags & F_Unit) != 0) _Unit = (ItemUnit)r.readByte(); else _Unit = client._Unit;
            // From format 7 the price is the scaled double written by saveFields; older formats
            // store it as a money value.
            if ((flags & F_Price) != 0)
            {   // startversion 2.2
                if (SavedWithVersion >= 7)
                    _Price = StreamingManager.readDouble(r) / 100d;
                else
                    _Price = Streaming.readMoney(r);
            }
            else _Price = client._Price;
            if ((flags & F_Pct) != 0) _Pct = Streaming.readMoney(r); else _Pct = client._Pct;
            if ((flags & F_Qty) != 0) _Qty = Streaming.readMoney(r); else _Qty = client._Qty;
            _RowId = (int)r.readNum(); // startversion 1.5
            _Flags = r.readByte();
            // Without the bit, a format 9 record means the dates were unchanged and copies them
            // from the previous line; older formats leave the dates as the object already held
            // them.
            if ((flags & F_ValidFromTo) != 0) { _ValidFrom = Streaming.readSmallDateNull(r); _ValidTo = Streaming.readSmallDateNull(r); }
            else if (SavedWithVersion >= 9)
            {
                _ValidFrom = client._ValidFrom;
                _ValidTo = client._ValidTo;
            }
            r.clientParm = this;
            if ((flags & F_Version2) != 0)
            {
                // readBytes is given the current bytes and reports whether the new ones are the
                // same. An unpacked row is kept only if the bytes are unchanged and the reader is
                // not for internal use, so a changed record never exposes a stale row.
                _CustomFields = Streaming.readBytes(_CustomFields, r, out bool same);
                if (r.InternalUse || !same)
                    userFields = null;
            }
            else
            {
                // No user-field section clears both forms, so an earlier load leaves nothing
                // behind.
                _CustomFields = null;
                userFields = null;
            }

        }

        #region user defined fields
        /// <summary>
        /// This will only work if the data is loaded
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public object GetUserFieldIdx(int index)
        {
            // Returns null without building a row when there are neither unpacked fields nor
            // bytes; otherwise the UserField getter unpacks the bytes on first use.
            if (userFields == null)
                return _CustomFields == null ? null : UserField[index];
            return userFields[index];
        }

        public long GetUserFieldInt64(int index)
        {
            // Passes a null row when no user-field data exists, so reading a value does not create
            // an empty row; the same pattern is used by each typed getter below.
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
        public double GetUserFieldDouble(int index)
        {
            return TableFieldDataRowBase._getDouble(userFields ?? (_CustomFields == null ? null : UserField), index);
        }

        public float GetUserFieldSingle(int index)
        {
            return TableFieldDataRowBase._getSingle(userFields ?? (_CustomFields == null ? null : UserField), index);
        }
        public bool GetUserFieldBoolean(int index)
        {
            return TableFieldDataRowBase._getBoolean(userFields ?? (_CustomFields == null ? null : UserField), index);
        }
        public string GetUserFieldString(int index)
        {
            return TableFieldDataRowBase._getString(userFields ?? (_CustomFields == null ? null : UserField), index);
        }
        /// <summary>
        /// Slower Functions, Considering converting to above functions
        /// </summary>
        /// <param name="Name"></param>
        /// <returns></returns>
        public long GetUserFieldInt64(string Name)
        {
            // Each by-name call resolves the index through GetUserFieldIndex before delegating to
            // the index overload.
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

        /// <summary>
        /// Writes into an existing unpacked row. With no row and no bytes, a default value (here 0)
        /// is skipped so that no row is created just to hold it; the other typed setters use
        /// MinValue, null, false or an empty string as their default.
        /// </summary>
        public void SetUserFieldInt64(int index, long value)
        {
            if (userFields != null)
            {
                userFields.setValue(index, value);
                return;
            }
            if (value != 0 || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldDateTime(int index, DateTime value)
        {
            if (userFields != null)
            {
                userFields.setValue(index, value);
                return;
            }
            if (value != DateTime.MinValue || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldDateTimeNull(int index, DateTime? value)
        {
            if (userFields != null)
            {
                userFields.setValue(index, value);
                return;
            }
            if (value != null || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldDouble(int index, double value)
        {
            if (userFields != null)
            {
                userFields.setValue(index, value);
                return;
            }
            if (value != 0 || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldSingle(int index, float value)
        {
            if (userFields != null)
            {
                userFields.setValue(index, value);
                return;
            }
            if (value != 0 || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldBoolean(int index, bool value)
        {
            if (userFields != null)
            {
                userFields.setValue(index, value);
                return;
            }
            if (value != false || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldString(int index, string value)
        {
            if (userFields != null)
            {
                userFields.setValue(index, value);
                return;
            }
            if (!String.IsNullOrEmpty(value) || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public int UserFieldTableId()
        {
            return CLASSID;
        }

        /// <summary>
        /// Definitions depend on _CompanyId, so this needs the company id set, which SetMaster,
        /// loadFields and saveFields do.
        /// </summary>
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

        /// <summary>
        /// Goes through the UserField getter, so it unpacks bytes or creates an empty row if
        /// neither exists yet.
        /// </summary>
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

        /// <summary>
        /// Replaces any row with the given values and drops the packed bytes, so the next
        /// saveFields packs these values.
        /// </summary>
        public void SetUserFields(object[] Values)
        {
            userFields = new TableFieldDataRow(Values);
            _CustomFields = null;
        }

        /// <summary>
        /// Lazily builds the row from _CustomFields, which may be null, for this company and class,
        /// then drops the bytes so there is a single source of truth. The setter replaces the row
        /// without touching the bytes.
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
        #endregion userfields

        public InvPriceListLine()
        {
        }

        /// <summary>
        /// The setter only takes effect while the company id is still 0; SetMaster and loadFields
        /// assign the field directly and so bypass this guard.
        /// </summary>
        public int CompanyId
        {
            get
            {
                return _CompanyId;
            }
            set
            {
                if (_CompanyId == 0)
                    _CompanyId = value;
            }
        }

        public int RowId
        {
            get
            {
                return _RowId;
            }
            set
            {
                _RowId = value;
            }
        }
    }
}
