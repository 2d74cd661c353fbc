/*
 * Holds one project record as public fields tied to a debtor account, and moves it to and from a
 * binary stream through saveFields and loadFields. Both methods must handle the same fields in the
 * same order, guided by a 64-bit presence mask whose bits depend on the stream version. Several
 * boolean settings are packed into the _Flags and AttachmentFlags bytes. On load, the row already
 * in the company cache is passed to the string reads, and its custom field data, categories and
 * tasks can be carried over to the new instance. Custom fields stay as raw bytes until first used,
 * and categories and tasks are loaded on demand through a QueryAPI, with one pending load shared
 * among concurrent callers.
 */
using System;
#nullable enable
using System.Collections.Generic;
using System.Threading.Tasks;
using ZenmeTor.DebtorCreditor;
using ZenmeTor.GeneralLedger;
using ZenmeTor.Inventory;
using ZenmeTor.Service;
using ZenmeTor.System;
using Torlatec.Common;
using Torlatec.ClientTools.DataModel;
using Newtonsoft.Json;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Identified by its Number string through KeyStr. Projects compare by _RowId once either side
    /// has one.
    /// </summary>
    public class Project : TorlatecChildEntity, ITableFieldData, IdKey, IRowId, IdKeyName
    {
         /// <summary>
         /// Bit 1 holds HasNotes and bit 2 holds HasDocs. The byte is streamed only when nonzero,
         /// under mask bit 134217728, and loadFields sets it back to 0 when that bit is clear.
         /// </summary>
         byte AttachmentFlags;
         /// <summary>
         /// Returned by ClassId and also used as the table id for the user field definitions, the
         /// field index lookup and the parsed custom field row.
         /// </summary>
         public const int CLASSID = 91;
         /// <summary>
         /// Parsed form of _CustomFields. It is built lazily by UserField, replaced by
         /// SetUserFields, or taken from the cached row on load. When it is set, saveFields packs
         /// it instead of writing _CustomFields.
         /// </summary>
         TableFieldDataRow? userFields;

        /// <summary>
        /// Filled from the master entity, the reader or the writer. The public CompanyId setter
        /// only changes it while it is still 0.
        /// </summary>
        int _CompanyId;
        /// <summary>
        /// Written first by saveFields and read first by loadFields. It drives Equals, GetHashCode
        /// and the cache lookup on load.
        /// </summary>
        int _RowId;
        /// <summary>
        /// DCAccount of type DCAccount
        /// </summary>
        public string _DCAccount = null!;
        /// <summary>
        /// Currency of type Currencies
        /// </summary>
        public Currencies _Currency;
        /// <summary>
        /// WorkAddress1
        /// <br/>Max. Length is 40 characters
        /// </summary>
        public string? _WorkAddress1;
        /// <summary>
        /// WorkAddress2
        /// <br/>Max. Length is 40 characters
        /// </summary>
        public string? _WorkAddress2;
        /// <summary>
        /// WorkAddress3
        /// <br/>Max. Length is 40 characters
        /// </summary>
        public string? _WorkAddress3;
        /// <summary>
        /// Description
        /// <br/>Max. Length is 500 characters
        /// </summary>
        public string? _Description;
        /// <summary>
        /// City
        /// <br/>Max. Length is 30 characters
        /// </summary>
        public string? _City;
        /// <summary>
        /// WorkCountry of type CountryCode
        /// </summary>
        public CountryCode _WorkCountry;
        /// <summary>
        /// ZipCode
        /// <br/>Max. Length is 12 characters
        /// </summary>
        public string? _ZipCode;
        /// <summary>
        /// Number
        /// <br/>Maximum Length is 40 characters
        /// </summary>
        public string? _Number;
        /// <summary>
        /// Name
        /// <br/>Max. Length is 60 characters
        /// </summary>
        public string? _Name;
        /// <summary>
        /// Group of type ProjectGroup
        /// </summary>
        public string? _Group;
        /// <summary>
        /// Your reference
        /// <br/>Max. Length is 60 characters
        /// </summary>
        public string? _YourRef;
        /// <summary>
        /// Requisition
        /// <br/>Max. Length is 30 characters
        /// </summary>
        public string? _Requisition;
        /// <summary>
        /// Our reference
        /// <br/>Max. Length is 30 characters
        /// </summary>
        public string? _OurRef;
        /// <summary>
        /// Email
        /// <br/>Max. Length is 60 characters
        /// </summary>
        public string? _Email;
        /// <summary>
        /// Mobil
        /// <br/>Max. Length is 20 characters
        /// </summary>
        public string? _Mobil;
        /// <summary>
        /// Payment of type PaymentTerm
        /// </summary>
        public string? _Payment;
        /// <summary>
        /// PrStandard of type PrStandard
        /// </summary>
        public string? _PrStandard;
        /// <summary>
        /// Vat of type GLVat
        /// </summary>
        public string? _Vat;
        /// <summary>
        /// PersonInCharge of type Employee
        /// </summary>
        public string? _PersonInCharge;
        /// <summary>
        /// Purchaser of type Employee
        /// </summary>
        public string? _Purchaser;
        /// <summary>
        /// MasterProject of type Project
        /// </summary>
        public string? _MasterProject;
        /// <summary>
        /// PrType of type PrType
        /// </summary>
        public string? _PrType;
        /// <summary>
        /// Installation of type WorkInstallation
        /// </summary>
        public string? _Installation;
        /// <summary>
        /// RootProject of type Project
        /// </summary>
        public string? _RootProject;
        /// <summary>
        /// Holds _Blocked (1), _DeleteOrder (2), _InvoiceOnMaster (4) and an inverted _InvoiceAble
        /// (8). saveFields writes the whole byte unconditionally, whatever the mask says.
        /// </summary>
        public byte _Flags;

        /// <summary>
        /// Phase of type ProjectPhase
        /// </summary>
        public ProjectPhase _Phase;
        /// <summary>
        /// StartDate
        /// </summary>
        public DateTime _StartDate;
        /// <summary>
        /// EndDate
        /// </summary>
        public DateTime _EndDate;
        /// <summary>
        /// EndDiscountPct
        /// </summary>
        public double _EndDiscountPct;
        /// <summary>
        /// FixedPrice
        /// </summary>
        public double _FixedPrice;
        /// <summary>
        /// Completion
        /// </summary>
        public double _Completion;
        /// <summary>
        /// SalesPrice
        /// </summary>
        public double _SalesPrice;
        /// <summary>
        /// Dim1 of type GLDimType1
        /// </summary>
        public string? _Dim1;
        /// <summary>
        /// Dim2 of type GLDimType2
        /// </summary>
        public string? _Dim2;
        /// <summary>
        /// Dim3 of type GLDimType3
        /// </summary>
        public string? _Dim3;
        /// <summary>
        /// Dim4 of type GLDimType4
        /// </summary>
        public string? _Dim4;
        /// <summary>
        /// Dim5 of type GLDimType5
        /// </summary>
        public string? _Dim5;
        /// <summary>
        /// Revenue
        /// </summary>
        public double _Revenue;
        /// <summary>
        /// OnAccountSales
        /// </summary>
        public double _OnAccountSales;
        /// <summary>
        /// MaterialsCost
        /// </summary>
        public double _MaterialsCost;
        /// <summary>
        /// ExternalWorkCost
        /// </summary>
        public double _ExternalWorkCost;
        /// <summary>
        /// LabourCost
        /// </summary>
        public double _LabourCost;
        /// <summary>
        /// ExpensesCost
        /// </summary>
        public double _ExpensesCost;
        /// <summary>
        /// MiscellaneousCost
        /// </summary>
        public double _MiscellaneousCost;
        /// <summary>
        /// OtherCost
        /// </summary>
        public double _OtherCost;
        /// <summary>
        /// MaterialsSales
        /// </summary>
        public double _MaterialsSales;
        /// <summary>
        /// ExternalWorkSales
        /// </summary>
        public double _ExternalWorkSales;
        /// <summary>
        /// LabourSales
        /// </summary>
        public double _LabourSales;
        /// <summary>
        /// ExpensesSales
        /// </summary>
        public double _ExpensesSales;
        /// <summary>
        /// MiscellaneousSales
        /// </summary>
        public double _MiscellaneousSales;
        /// <summary>
        /// OtherSales
        /// </summary>
        public double _OtherSales;
        /// <summary>
        /// AdjustmentSales
        /// </summary>
        public double _AdjustmentSales;
        /// <summary>
        /// AdjustmentCost
        /// </summary>
        public double _AdjustmentCost;

        /// <summary>
        /// Raw custom field bytes as read from the stream. They are parsed into userFields only
        /// when a user field is accessed through UserField.
        /// </summary>
        byte[]? _CustomFields;

        /// <summary>
        /// The project counts as attached to a master once _DCAccount has a value, as judged by
        /// Streaming.HasValue.
        /// </summary>
        public bool MasterIsSet()
        {
            return Streaming.HasValue(_DCAccount);
        }
        /// <summary>
        /// Reports Debtor as the master type. This matches the key type loadFields passes when
        /// reading _DCAccount.
        /// </summary>
        public Type GetMaster()
        {
            return typeof(Debtor);
        }
        /// <summary>
        /// Always copies the master's company id, then copies further defaults depending on the
        /// master's runtime type. A master that is neither a DCAccount nor a DCOrder changes only
        /// _CompanyId.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            // A DCAccount master supplies the account key, currency, end discount and all five
            // dimensions. These overwrite whatever the project already held, including null
            // dimensions replacing set ones.
            var dcAcc = MasterEntity as DCAccount;
            if (dcAcc != null)
            {
                _DCAccount = dcAcc._Account;
                _Currency = dcAcc._Currency;
                _EndDiscountPct = dcAcc._EndDiscountPct;
                _Dim1 = dcAcc._Dim1;
                _Dim2 = dcAcc._Dim2;
                _Dim3 = dcAcc._Dim3;
                _Dim4 = dcAcc._Dim4;
                _Dim5 = dcAcc._Dim5;
            }
            else
            {
                // An order master supplies only its account key and currency. The discount and
                // dimension fields keep their current values.
                var order = MasterEntity as DCOrder;
                if (order != null)
                {
                    _DCAccount = order._DCAccount;
                    _Currency = order._Currency;
                }
            }
        }
        /// <summary>
        /// The key string is the project Number, and PropertyOfKeyStr names that same field for
        /// callers that need it by property name.
        /// </summary>
        public string KeyStr { 
            get {
                return _Number;
            }
            set
            { 
               _Number = value;
            }
        }
         /// <summary>
         /// Read-only display name taken from _Name. It is null when the stream carried no name
         /// bit.
         /// </summary>
         public string KeyName { 
            get {
                return _Name;
            }
        }
        public string PropertyOfKeyStr => "Number";

        /// <summary>
        /// Neither written by saveFields nor read by loadFields, so it does not travel with the
        /// streamed record.
        /// </summary>
        public DateTime UpdatedAt { get; set; }

        public bool HasNotes
        {
            // Tests only bit 1 of AttachmentFlags.
            get { return 0 != (AttachmentFlags & 1); }
            // Clears bit 1 and then ORs in the new value, so the HasDocs bit is untouched. For
            // example, AttachmentFlags 3 with HasNotes set to false gives 2.
            set { AttachmentFlags = (byte)((AttachmentFlags & ~1) | (value ? 1 : 0)); }
        }

        public bool HasDocs
        {
            get { return 0 != (AttachmentFlags & 2); }
            // Same masking as HasNotes but on bit 2. For example, AttachmentFlags 1 with HasDocs
            // set to true gives 3.
            set { AttachmentFlags = (byte)((AttachmentFlags & ~2) | (value ? 2 : 0)); }
        }
        /// <summary>
        /// Not part of the stream; saveFields records only AttachmentFlags.
        /// </summary>
        public object? Attachment { get; set; }

        /// <summary>
        /// Blocked
        /// </summary>
        public bool _Blocked
        {
            // Bit 1 of _Flags. The setter masks out only its own bit, so the other three flags
            // keep their values.
            get { return 0 != (_Flags & 1); }
            set { _Flags = (byte)((_Flags & ~1) | (value ? 1 : 0)); }
        }
        /// <summary>
        /// DeleteOrder
        /// </summary>
        public bool _DeleteOrder
        {
            // Bit 2 of _Flags, updated the same way as _Blocked.
            get { return 0 != (_Flags & 2); }
            set { _Flags = (byte)((_Flags & ~2) | (value ? 2 : 0)); }
        }
        /// <summary>
        /// InvoiceOnMaster
        /// </summary>
        public bool _InvoiceOnMaster
        {
            // Bit 4 of _Flags, updated the same way as _Blocked.
            get { return 0 != (_Flags & 4); }
            set { _Flags = (byte)((_Flags & ~4) | (value ? 4 : 0)); }
        }
        /// <summary>
        /// InvoiceAble
        /// </summary>
        public bool _InvoiceAble
        {
            // Stored inverted: bit 8 set means not invoiceable, so a _Flags value of 0 reads as
            // invoiceable. For example, setting false on _Flags 1 gives 9, and setting true on 9
            // gives 1 again.
            get { return 0 == (_Flags & 8); }
            set { _Flags = (byte)((_Flags & ~8) | (value ? 0 : 8)); }
        }

        /// <summary>
        /// Reports Project itself as the entity type.
        /// </summary>
        public Type BaseEntityType()
        {
            return typeof(Project);
        }

        public override bool Equals(object? obj) 
        {
            var row = obj as Project;
            if (row != null)
            {
                // Once either project has a row id, the ids alone decide equality, so an unsaved
                // project (0) never equals a saved one.
                if (row._RowId != 0 || _RowId != 0)
                    return _RowId == row._RowId;
            }
            // Reached when both ids are 0 or obj is not a Project. Only the same instance matches,
            // and a null or non-Project obj gives false.
            return object.ReferenceEquals(this, row);
        }
        
        public override int GetHashCode() 
        {
            // Agrees with Equals for saved rows. All unsaved rows share hash 0.
            return _RowId;
        }

        public int Version(int ClientAPIVersion) 
        {
            // Maps a client API version to the stream version handed to saveFields. For example,
            // 70 fails < 60 but passes < 76 and gives 5, while 85 or more gives 8. loadFields
            // accepts 4 through 8, which covers every result here.
            return ClientAPIVersion switch
            {
                < 60 => 4,
                < 76 => 5,
                < 81 => 6,
                < 85 => 7,
                _ => 8
            };
        }

        public int ClassId() { return CLASSID; }

        /// <summary>
        /// Writes the row id and Number, then the presence mask, then each field whose bit is set.
        /// loadFields reads in exactly this order, so moving a write or changing a bit on one side
        /// shifts every field read after it.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_RowId);
            w.write(_Number);
            // save booleans
            long bools = 0;
            // A string gets a bit only when it is non-null. An empty string still gets its bit and
            // is written, while null gets none and loadFields sets the field back to null.
            if (_Name != null) bools |= 1;
            if (_YourRef != null) bools |= 2;
            if (_Email != null) bools |= 4;
            if (_Mobil != null) bools |= 8;
            if (_WorkAddress1 != null) bools |= 16;
            if (_WorkAddress2 != null) bools |= 32;
            if (_WorkAddress3 != null) bools |= 64;
            if (_ZipCode != null) bools |= 128;
            if (_City != null) bools |= 256;
            if (_Description != null) bools |= 512;
            // Dates and amounts are flagged through Streaming.HasValue. When no bit is set,
            // loadFields restores DateTime.MinValue for the dates and 0 for the amounts.
            if (Streaming.HasValue(_StartDate)) bools |= 1024;
            if (Streaming.HasValue(_EndDate)) bools |= 2048;
            // Enums are flagged when nonzero. Bit values do not follow field order (4096 currency,
            // 8192 discount, 16384 country), but each write checks its own bit, so bit order and
            // write order need not match.
            if (_Currency != 0) bools |= 4096;
            if (_WorkCountry != 0) bools |= 16384;
            if (Streaming.HasValue(_EndDiscountPct)) bools |= 8192;
            if (_MasterProject != null) bools |= 32768;
            if (_Group != null) bools |= 65536;
            if (_PrStandard != null) bools |= 131072;
            if (_Vat != null) bools |= 262144;
            if (_PersonInCharge != null) bools |= 524288;
            if (_Purchaser != null) bools |= 1048576;
            if (_Payment != null) bools |= 2097152;
            if (_Dim1 != null) bools |= 4194304;
            if (_Dim2 != null) bools |= 8388608;
            if (_Dim3 != null) bools |= 16777216;
            if (_Dim4 != null) bools |= 33554432;
            if (_Dim5 != null) bools |= 67108864;
            // Attachment flags are sent only when at least one of them is set.
            if (AttachmentFlags != 0) bools |= 134217728;
            // Bits from 268435456 up are set only for version 5 and later. A version 4 stream
            // therefore carries no project type, fixed price, installation, completion or
            // requisition.
            if (SaveVersion >= 5)
            {
                if (_PrType != null) bools |= 268435456;
                if (Streaming.HasValue(_FixedPrice)) bools |= 536870912;
                if (_Installation != null) bools |= 1073741824;
                // 2147483648 is bit 31. Because bools is a long, this value and the masks above it
                // fit without touching the sign.
                if (Streaming.HasValue(_Completion)) bools |= 2147483648;
                if (_Requisition != null) bools |= 0x4_00000000;
                // Version 6 adds the sales and cost blocks, _OurRef, _RootProject and _SalesPrice.
                if (SaveVersion >= 6)
                {
                    // One bit covers the whole sales block, so the writer sends every sales value
                    // when any of them is nonzero.
                    if (_Revenue != 0d || _OnAccountSales != 0d || _MaterialsSales != 0d ||
                        _ExternalWorkSales != 0d || _LabourSales != 0d || _ExpensesSales != 0d ||
                        _MiscellaneousSales != 0d || _OtherSales != 0d || _AdjustmentSales != 0d) bools |= 0x1_00000000;
                    // Likewise, one bit covers all seven cost values, so one nonzero cost sends
                    // the whole cost block.
                    if (_MaterialsCost != 0d || _ExternalWorkCost != 0d || _LabourCost != 0d ||
                        _ExpensesCost != 0d || _MiscellaneousCost != 0d || _OtherCost != 0d || _AdjustmentCost != 0d)
                        bools |= 0x2_00000000;
                    if (_OurRef != null) bools |= 0x4_00000000;
                    if (_RootProject != null) bools |= 0x8_00000000;
                    // SalesPrice is tested with HasValue rather than != 0, matching the other
                    // single amounts.
                    if (Streaming.HasValue(_SalesPrice)) bools |= 0x10_00000000;
                }
            }
            // The mask goes out before any optional field, so the reader knows which fields
            // follow.
            w.writeNum(bools);

            // writeNotNullStr is safe here because the bit was set only for a non-null string.
            if ((bools & 1L) != 0)
                w.writeNotNullStr(_Name!);
            if ((bools & 2L) != 0)
                w.writeNotNullStr(_YourRef!);
            // _OurRef is written right after _YourRef only for version 6 and above, and
            // loadFields likewise reads it only for records saved at version 6 or later.
            if ((bools & 0x4_00000000L) != 0 && SaveVersion >= 6)
                w.write(_OurRef);
            if ((bools & 4L) != 0)
                w.writeNotNullStr(_Email!);
            if ((bools & 8L) != 0)
                w.writeNotNullStr(_Mobil!);
            if ((bools & 16L) != 0)
                w.writeNotNullStr(_WorkAddress1!);
            if ((bools & 32L) != 0)
                w.writeNotNullStr(_WorkAddress2!);
            if ((bools & 64L) != 0)
                w.writeNotNullStr(_WorkAddress3!);
            if ((bools & 128L) != 0)
                w.writeNotNullStr(_ZipCode!);
            if ((bools & 256L) != 0)
                w.writeNotNullStr(_City!);
            if ((bools & 512L) != 0)
                w.writeNotNullStr(_Description!);
            if ((bools & 1024L) != 0)
                Streaming.writeSmallDate(_StartDate, w);
            if ((bools & 2048L) != 0)
                Streaming.writeSmallDate(_EndDate, w);
            if ((bools & 0x4_00000000L) != 0)
                w.write(_Requisition);
            // _Flags and _Phase are written for every record, so loadFields reads both bytes
            // regardless of the mask.
            w.writeByte(_Flags);
            // FixedPrice uses writeMoney while the next three amounts use writeMoneyNotNull.
            // loadFields reads all four with readMoney.
            if ((bools & 536870912L) != 0)
                Streaming.writeMoney(_FixedPrice, w);
            if ((bools & 134217728L) != 0)
                w.writeByte(AttachmentFlags);
            // Currency, phase and country are each cast to one byte, so their enum values must lie
            // in 0 to 255 to survive the round trip.
            if ((bools & 4096L) != 0)
                w.writeByte((byte)_Currency);
            w.writeByte((byte)_Phase);
            // EndDiscountPct, Completion and SalesPrice go through writeMoneyNotNull, since their
            // bits are set only when HasValue is true.
            if ((bools & 8192L) != 0)
                Streaming.writeMoneyNotNull(_EndDiscountPct, w);
            if ((bools & 2147483648L) != 0)
                Streaming.writeMoneyNotNull(_Completion, w);
            if ((bools & 0x10_00000000L) != 0)
                Streaming.writeMoneyNotNull(_SalesPrice, w);
            // The number of sales values written depends on the version. Version 6 writes seven
            // (Revenue through OtherSales), 7 adds OnAccountSales for eight, and 8 adds
            // AdjustmentSales for nine. loadFields reads the same counts.
            if ((bools & 0x1_00000000L) != 0)
            {
                Streaming.writeMoney(_Revenue, w);
                Streaming.writeMoney(_MaterialsSales, w);
                Streaming.writeMoney(_ExternalWorkSales, w);
                Streaming.writeMoney(_LabourSales, w);
                Streaming.writeMoney(_ExpensesSales, w);
                Streaming.writeMoney(_MiscellaneousSales, w);
                Streaming.writeMoney(_OtherSales, w);
                if (SaveVersion >= 8)
                {
                    Streaming.writeMoney(_OnAccountSales, w);
                    Streaming.writeMoney(_AdjustmentSales, w);
                }
                else if (SaveVersion >= 7)
                    Streaming.writeMoney(_OnAccountSales, w);
            }
            // The cost block writes six values for versions 6 and 7, and a seventh,
            // AdjustmentCost, from version 8.
            if ((bools & 0x2_00000000L) != 0)
            {
                Streaming.writeMoney(_MaterialsCost, w);
                Streaming.writeMoney(_ExternalWorkCost, w);
                Streaming.writeMoney(_LabourCost, w);
                Streaming.writeMoney(_ExpensesCost, w);
                Streaming.writeMoney(_MiscellaneousCost, w);
                Streaming.writeMoney(_OtherCost, w);
                if (SaveVersion >= 8)
                    Streaming.writeMoney(_AdjustmentCost, w);
            }
            if ((bools & 16384L) != 0)
                w.writeByte((byte)_WorkCountry);
            if ((bools & 32768L) != 0)
                w.write(_MasterProject);
            // The account key has no bit and is written between master project and group, matching
            // the unconditional read in loadFields.
            w.write(_DCAccount);
            if ((bools & 65536L) != 0)
                w.write(_Group);
            if ((bools & 131072L) != 0)
                w.write(_PrStandard);
            if ((bools & 262144L) != 0)
                w.write(_Vat);
            if ((bools & 524288L) != 0)
                w.write(_PersonInCharge);
            if ((bools & 1048576L) != 0)
                w.write(_Purchaser);
            if ((bools & 2097152L) != 0)
                w.write(_Payment);
            if ((bools & 4194304L) != 0)
                w.write(_Dim1);
            if ((bools & 8388608L) != 0)
                w.write(_Dim2);
            if ((bools & 16777216L) != 0)
                w.write(_Dim3);
            if ((bools & 33554432L) != 0)
                w.write(_Dim4);
            if ((bools & 67108864L) != 0)
                w.write(_Dim5);
            if ((bools & 268435456L) != 0)
                w.write(_PrType);
            if ((bools & 1073741824L) != 0)
                w.write(_Installation);
            if ((bools & 0x8_00000000L) != 0)
                w.write(_RootProject);

            // The writer's company id is stored before the user field definition lookup, which is
            // keyed by _CompanyId.
            _CompanyId = w.CompanyId;
            // A parsed row is repacked against the current field definitions, and if packing
            // yields null, writeByte0 is written in its place. An unparsed row passes its raw
            // _CustomFields bytes through unchanged.
            if (userFields != null)
            {
                var packed = userFields.PackFieldsInStreamingManager(UserFieldDef());
                if (packed != null)
                {
                    w.writeBytes(packed);
                    // The packed buffer is released right after being written and is not used
                    // again.
                    packed.Release();
                }
                else
                    w.writeByte0();
            }
            else
                Streaming.writeBytes(_CustomFields, w);
        }

        /// <summary>
        /// Reads a record in the same order saveFields wrote it for that version. Most fields whose
        /// bit is clear are set back to null, 0 or an enum default rather than keeping an earlier
        /// value.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Versions outside 4 through 8 go to VersionException.Exit before any field is read.
            if (SavedWithVersion < 4 || SavedWithVersion > 8)
                VersionException.Exit(this, SavedWithVersion);

            // The company id comes from the reader, and both the cache lookup and the user field
            // definitions depend on it.
            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            // Fetches the cached copy of this row, or uses this instance if none is cached. Its
            // values are passed to each readString, and its custom field bytes, parsed fields,
            // categories and tasks may be reused below.
            var __orgRow = (Project)Company.GetRecordFromCache(_CompanyId, typeof(Project), _RowId) ?? this;
            // Dates are preset because they are read only when their bit is set.
            _StartDate = DateTime.MinValue;
            _EndDate = DateTime.MinValue;
            // Number has no presence bit and is read for every record, with the 40 limit its field
            // documents.
            _Number = Streaming.readString(r, __orgRow._Number, 40)!;
            // The mask must be read before any optional field, exactly where saveFields wrote it.
            var bools = r.readNum();
            if ((bools & 1L) != 0)
                _Name = Streaming.readString(r, __orgRow._Name, 60);
            else
                _Name = null;
            if ((bools & 2L) != 0)
                _YourRef = Streaming.readString(r, __orgRow._YourRef, 60);
            else
                _YourRef = null;
            if ((bools & 0x4_00000000L) != 0 && SavedWithVersion >= 6)
                _OurRef = Streaming.readString(r, __orgRow._OurRef, 30);
            else
                _OurRef = null;

            if ((bools & 4L) != 0)
                _Email = Streaming.readString(r, __orgRow._Email, 60);
            else
                _Email = null;
            if ((bools & 8L) != 0)
                _Mobil = Streaming.readString(r, __orgRow._Mobil, 20);
            else
                _Mobil = null;
            if ((bools & 16L) != 0)
                _WorkAddress1 = Streaming.readString(r, __orgRow._WorkAddress1, 40);
            else
                _WorkAddress1 = null;
            if ((bools & 32L) != 0)
                _WorkAddress2 = Streaming.readString(r, __orgRow._WorkAddress2, 40);
            else
                _WorkAddress2 = null;
            if ((bools & 64L) != 0)
                _WorkAddress3 = Streaming.readString(r, __orgRow._WorkAddress3, 40);
            else
                _WorkAddress3 = null;
            if ((bools & 128L) != 0)
                _ZipCode = Streaming.readString(r, __orgRow._ZipCode, 12);
            else
                _ZipCode = null;
            if ((bools & 256L) != 0)
                _City = Streaming.readString(r, __orgRow._City, 30);
            else
                _City = null;
            if ((bools & 512L) != 0)
                _Description = Streaming.readString(r, __orgRow._Description, 500);
            else
                _Description = null;
            // Dates use the small date form that saveFields wrote. An absent date stays at the
            // MinValue set above.
            if ((bools & 1024L) != 0)
                _StartDate = Streaming.readSmallDate(r);
            if ((bools & 2048L) != 0)
                _EndDate = Streaming.readSmallDate(r);
            // The same shared bit drives both this read and the _OurRef read above; for a
            // record saved at version 5 only this read applies.
            if ((bools & 0x4_00000000L) != 0)
                _Requisition = Streaming.readString(r, __orgRow._Requisition, 30);
            else
                _Requisition = null;

            // The flags byte is read unconditionally, just after the requisition string, mirroring
            // its unconditional write.
            _Flags = r.readByte();
            if ((bools & 536870912L) != 0)
                _FixedPrice = Streaming.readMoney(r);
            else
                _FixedPrice = 0d;

            // Absent attachment flags mean no notes and no documents.
            if ((bools & 134217728L) != 0)
                AttachmentFlags = r.readByte();
            else
                AttachmentFlags = 0;

            // An absent currency becomes Currencies.XXX, and an absent country (below) becomes
            // CountryCode.Unknown.
            if ((bools & 4096L) != 0)
                _Currency = (Torlatec.Common.Currencies)r.readByte();
            else
                _Currency = Torlatec.Common.Currencies.XXX;
            // Phase is read for every record, as it was written unconditionally.
            _Phase = (ProjectPhase)r.readByte();
            if ((bools & 8192L) != 0)
                _EndDiscountPct = Streaming.readMoney(r);
            else
                _EndDiscountPct = 0d;
            if ((bools & 2147483648L) != 0)
                _Completion = Streaming.readMoney(r);
            else
                _Completion = 0d;
            if ((bools & 0x10_00000000L) != 0)
                _SalesPrice = Streaming.readMoney(r);
            else
                _SalesPrice = 0d;
            // Reads the same count saveFields wrote. For example, a record saved at version 7 with
            // the sales bit yields seven values plus OnAccountSales, leaving AdjustmentSales
            // untouched by this branch.
            if ((bools & 0x1_00000000L) != 0)
            {
                _Revenue = Streaming.readMoney(r);
                _MaterialsSales = Streaming.readMoney(r);
                _ExternalWorkSales = Streaming.readMoney(r);
                _LabourSales = Streaming.readMoney(r);
                _ExpensesSales = Streaming.readMoney(r);
                _MiscellaneousSales = Streaming.readMoney(r);
                _OtherSales = Streaming.readMoney(r);
                if (SavedWithVersion >= 8)
                {
                    _OnAccountSales = Streaming.readMoney(r);
                    _AdjustmentSales = Streaming.readMoney(r);
                }
                else if (SavedWithVersion >= 7)
                    _OnAccountSales = Streaming.readMoney(r);
            }
            else
            {
                // With no sales bit, all nine sales figures are zeroed, because saveFields left
                // the bit clear only when every one of them was 0.
                _Revenue = 0d;
                _MaterialsSales = 0d;
                _ExternalWorkSales = 0d;
                _LabourSales = 0d;
                _ExpensesSales = 0d;
                _MiscellaneousSales = 0d;
                _OtherSales = 0d;
                _OnAccountSales = 0d;
                _AdjustmentSales = 0d;
            }
            // Six cost values, plus AdjustmentCost for records saved at version 8.
            if ((bools & 0x2_00000000L) != 0)
            {
                _MaterialsCost = Streaming.readMoney(r);
                _ExternalWorkCost = Streaming.readMoney(r);
                _LabourCost = Streaming.readMoney(r);
                _ExpensesCost = Streaming.readMoney(r);
                _MiscellaneousCost = Streaming.readMoney(r);
                _OtherCost = Streaming.readMoney(r);
                if (SavedWithVersion >= 8)
                    _AdjustmentCost = Streaming.readMoney(r);
            }
            else
            {
                // With no cost bit, all seven cost figures are zeroed.
                _MaterialsCost = 0d;
                _ExternalWorkCost = 0d;
                _LabourCost = 0d;
                _ExpensesCost = 0d;
                _MiscellaneousCost = 0d;
                _OtherCost = 0d;
                _AdjustmentCost = 0d;
            }
            if ((bools & 16384L) != 0)
                _WorkCountry = (Torlatec.Common.CountryCode)r.readByte();
            else
                _WorkCountry = Torlatec.Common.CountryCode.Unknown;
            // Reference fields are read as key strings of the stated entity type, in the same
            // order saveFields wrote them.
            if ((bools & 32768L) != 0)
                _MasterProject = Streaming.ReadKeyStr(r, typeof(Project));
            else
                _MasterProject = null;

            // The account key is read for every record as a Debtor key, matching GetMaster.
            _DCAccount = Streaming.ReadKeyStr(r, typeof(Debtor))!;
            if ((bools & 65536L) != 0)
                _Group = Streaming.ReadKeyStr(r, typeof(ProjectGroup));
            else
                _Group = null;
            if ((bools & 131072L) != 0)
                _PrStandard = Streaming.ReadKeyStr(r, typeof(PrStandard));
            else
                _PrStandard = null;
            if ((bools & 262144L) != 0)
                _Vat = Streaming.ReadKeyStr(r, typeof(GLVat));
            else
                _Vat = null;
            if ((bools & 524288L) != 0)
                _PersonInCharge = Streaming.ReadKeyStr(r, typeof(Employee));
            else
                _PersonInCharge = null;
            if ((bools & 1048576L) != 0)
                _Purchaser = Streaming.ReadKeyStr(r, typeof(Employee));
            else
                _Purchaser = null;
            if ((bools & 2097152L) != 0)
                _Payment = Streaming.ReadKeyStr(r, typeof(PaymentTerm));
            else
                _Payment = null;
            if ((bools & 4194304L) != 0)
                _Dim1 = Streaming.ReadKeyStr(r, typeof(GLDimType1));
            else
                _Dim1 = null;
            if ((bools & 8388608L) != 0)
                _Dim2 = Streaming.ReadKeyStr(r, typeof(GLDimType2));
            else
                _Dim2 = null;
            if ((bools & 16777216L) != 0)
                _Dim3 = Streaming.ReadKeyStr(r, typeof(GLDimType3));
            else
                _Dim3 = null;
            if ((bools & 33554432L) != 0)
                _Dim4 = Streaming.ReadKeyStr(r, typeof(GLDimType4));
            else
                _Dim4 = null;
            if ((bools & 67108864L) != 0)
                _Dim5 = Streaming.ReadKeyStr(r, typeof(GLDimType5));
            else
                _Dim5 = null;
            if ((bools & 268435456L) != 0)
                _PrType = Streaming.ReadKeyStr(r, typeof(PrType));
            else
                _PrType = null;
            if ((bools & 1073741824L) != 0)
                _Installation = Streaming.ReadKeyStr(r, typeof(WorkInstallation));
            else
                _Installation = null;
            if ((bools & 0x8_00000000L) != 0)
                _RootProject = Streaming.ReadKeyStr(r, typeof(Project));
            else
                _RootProject = null;

            // The custom field bytes read may equal those already held by the cached row. The parsed
            // userFields are shared with that row only in that case and only outside internal use;
            // otherwise they are rebuilt lazily from the bytes.
            _CustomFields = Streaming.readBytes(__orgRow._CustomFields, r, out var same);
            // Parsed fields are shared only when the bytes match the cached row's and the reader
            // is not for internal use. Otherwise they are dropped so UserField reparses on demand.
            if (same && !r.InternalUse)
                userFields = __orgRow.userFields;
            else
                userFields = null;

            // Runs last, so the categories and tasks already loaded on the cached row carry over
            // to this instance.
            OnLoad(__orgRow);
        }

        public object? GetUserFieldIdx(int index)
        {
            // Prefers the parsed row. Without it, UserField parses only when bytes exist, so a row
            // with no custom data returns null instead of building an empty row.
            return userFields != null ? userFields[index] : _CustomFields != null ? UserField[index] : null;
        }
        public long GetUserFieldInt64(int index)
        {
            // The typed getters pass null when there is neither a parsed row nor bytes, leaving
            // the default value to the shared TableFieldDataRowBase helper.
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
        public string GetUserFieldString(int index)
        {
            return TableFieldDataRowBase._getString(userFields ?? (_CustomFields != null ? UserField : null), index);
        }
        /// <summary>
        /// Name-based accessors resolve the name to an index through this company's field
        /// definitions for the table, then call the index-based version.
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
        /// Writing the default value (0 here) to a row with no custom data is skipped, so no
        /// TableFieldDataRow is built just to hold defaults. Any other value builds it through
        /// UserField.
        /// </summary>
        public void SetUserFieldInt64(int index, long value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0L || _CustomFields != null)
                UserField.setValue(index, value);
        }
        /// <summary>
        /// DateTime.MinValue counts as the default, so it is not stored on a row with no custom
        /// data.
        /// </summary>
        public void SetUserFieldDateTime(int index, DateTime value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != DateTime.MinValue || _CustomFields != null)
                UserField.setValue(index, value);
        }
        /// <summary>
        /// null counts as the default for the nullable date.
        /// </summary>
        public void SetUserFieldDateTimeNull(int index, DateTime? value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != null || _CustomFields != null)
                UserField.setValue(index, value);
        }
        /// <summary>
        /// 0 counts as the default for doubles.
        /// </summary>
        public void SetUserFieldDouble(int index, double value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0d || _CustomFields != null)
                UserField.setValue(index, value);
        }
        /// <summary>
        /// 0 counts as the default for singles.
        /// </summary>
        public void SetUserFieldSingle(int index, float value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0f || _CustomFields != null)
                UserField.setValue(index, value);
        }
        /// <summary>
        /// false counts as the default, so only true forces the parsed row into existence.
        /// </summary>
        public void SetUserFieldBoolean(int index, bool value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value || _CustomFields != null)
                UserField.setValue(index, value);
        }
        /// <summary>
        /// Both null and empty strings count as the default.
        /// </summary>
        public void SetUserFieldString(int index, string value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (!string.IsNullOrEmpty(value) || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public int UserFieldTableId() { return Project.CLASSID; }
        /// <summary>
        /// Field definitions are looked up by company and table id, so _CompanyId must be set
        /// first, or the lookup uses company 0.
        /// </summary>
        public TableField[] UserFieldDef() { return TableFieldDataRow.GetFieldDef(_CompanyId, Project.CLASSID); }
        public int GetUserFieldIndex(string Name) { return TableField.GetUserFieldIndex(_CompanyId, Project.CLASSID, Name); }
        /// <summary>
        /// GetUserField, SetUserField and SetUserFieldIdx go through UserField, which builds the
        /// parsed row even when no bytes exist.
        /// </summary>
        public object? GetUserField(string Name) { return TableField.GetUserField(_CompanyId, Project.CLASSID, UserField, Name); }
        public bool SetUserField(string Name, object? value) { return TableField.SetUserField(_CompanyId, Project.CLASSID, UserField, Name, value); }
        public void SetUserFieldIdx(int index, object? value) { UserField[index] = value; }
        /// <summary>
        /// Enumerates the same definitions UserFieldDef returns.
        /// </summary>
        public IEnumerable<Torlatec.Script.parser.UserDefinedField> UserFields { get { return UserFieldDef(); } }
        public void SetUserFields(object?[] Values)
        {
            // Replaces the parsed row with one built from the given values. _CustomFields keeps
            // its old bytes, but saveFields now packs these values instead.
            userFields = new TableFieldDataRow(Values);
        }
        public TableFieldDataRow UserField
        {
            get
            {
                // The first get parses _CustomFields for this company and table and caches the
                // result. Setting null makes the next get parse the bytes again.
                userFields ??= new TableFieldDataRow(_CustomFields, _CompanyId, Project.CLASSID);
                return userFields;
            }
            set
            {
                userFields = value;
            }
        }
        
        /// <summary>
        /// Only the first nonzero assignment takes effect; later sets are ignored while _CompanyId
        /// is nonzero.
        /// </summary>
        public int CompanyId { get {return _CompanyId;} set {if (_CompanyId == 0) _CompanyId = value;} }
        public int RowId { get {return _RowId;} set {_RowId = value;} }

        void OnLoad(Project Org)
        {
            // Shares the cached row's collections by reference. When no cached row existed, Org is
            // this instance and nothing changes.
            _Categories = Org._Categories;
            _Tasks = Org._Tasks;
        }

        IEnumerable<ProjectCategoryClient>? _Categories;
        public IEnumerable<ProjectCategoryClient>? Categories { 
            get { return _Categories; } 
            set { _Categories = value; }
        }

        /// <summary>
        /// Non-null only while a category query is running, and IsLoading reports exactly that.
        /// </summary>
        TaskCompletionSource<IEnumerable<ProjectCategoryClient>>? tcs;
        public bool IsLoading() { return tcs != null;}

        /// <summary>
        /// Concurrent callers share one pending task through tcs. tcs is cleared when the
        /// query completes; if the query faults or is canceled, the returned task does too.
        /// </summary>
        public Task<IEnumerable<ProjectCategoryClient>> LoadCategories (QueryAPI qapi)
        {
            // A load already in flight hands back its task, so callers do not start a second
            // query.
            var t = tcs; if (t != null) return t.Task;
            t = new TaskCompletionSource<IEnumerable<ProjectCategoryClient>>();
            // Categories already loaded complete the task at once without storing it in tcs, so
            // IsLoading stays false.
            if (_Categories != null) t.TrySetResult(_Categories);
            else
            {
                tcs = t;
                var task = qapi.Query<ProjectCategoryClient>(this);
                // Success stores _Categories before clearing tcs and completing the task. A caller
                // arriving after completion then finds the cached list rather than a cleared tcs
                // and an empty field.
                task.ContinueWith((result) =>
                {
                    // A faulted query passes on its inner exceptions, not the wrapping
                    // AggregateException.
                    if (result.IsFaulted) { tcs = null; t.TrySetException(result.Exception!.InnerExceptions); return; }
                    if (result.IsCanceled) { tcs = null; t.TrySetCanceled(); return; }
                    var arr = result.Result;
                    this._Categories = arr;
                    tcs = null;
                    t.TrySetResult(arr);
                });
            }
            return t.Task;
        }

        IEnumerable<ProjectTaskClient>? _Tasks;
        public IEnumerable<ProjectTaskClient>? Tasks
        {
            get { return _Tasks; }
            set { _Tasks = value; }
        }

        /// <summary>
        /// On first use, loads the tasks synchronously by blocking on the query with the global
        /// session. With no company or session, nothing is loaded and the result is null.
        /// </summary>
        public ProjectTaskClient? FindTask(string Id) 
        {
            if (_Tasks == null)
            {
                var _comp = Company.Get(_CompanyId);
                if (_comp != null && Session.GlobalSession != null)
                {
                    var client = _comp.CreateUserType<ProjectTaskClient>();
                    var qApi = new QueryAPI(Session.GlobalSession, _comp);
                    // Queries ProjectTaskClient rows filtered by this project, using a fresh
                    // ProjectTaskClient created by the company as the row type.
                    var _items = qApi.Query<ProjectTaskClient>(client, new Project[] { this }, null).GetAwaiter().GetResult();
                    _Tasks = _items;
                    if (_items != null)
                        Array.Sort(_items, Torlatec.Common.SQLCache.KeyStrSorter);
                }
            }
            // Only an IdKey array can be searched. If Tasks was set to another collection type,
            // the lookup returns null.
            var arr = _Tasks as Torlatec.Common.IdKey[];
            if (arr != null)
            {
                var found = Torlatec.Common.SQLCacheTemplate<Torlatec.Common.IdKey>.Find(Id, arr, arr.Length);
                // A negative index means no task carries that Id.
                if (found >= 0)
                    return (ProjectTaskClient)arr[found];
            }
            return null;
        }

        /// <summary>
        /// Non-null only while a task query is running, and IsLoadingTask reports exactly that.
        /// </summary>
        TaskCompletionSource<IEnumerable<ProjectTaskClient>>? tts;
        public bool IsLoadingTask() { return tts != null;}
        /// <summary>
        /// Uses the same sharing scheme as LoadCategories, but queries the tasks of this project
        /// and sorts them by key before storing them, so FindTask can search the stored array.
        /// </summary>
        public Task<IEnumerable<ProjectTaskClient>> LoadTasks (QueryAPI qapi)
        {
            var t = tts; if (t != null) return t.Task;
            t = new TaskCompletionSource<IEnumerable<ProjectTaskClient>>();
            if (_Tasks != null) t.TrySetResult(_Tasks);
            else
            {
                tts = t;
                var client = qapi.CompanyEntity.CreateUserType<ProjectTaskClient>();
                var task = qapi.Query<ProjectTaskClient>(client, new Project[] { this }, null);
                task.ContinueWith((result) =>
                {
                    if (result.IsFaulted) { tts = null; t.TrySetException(result.Exception!.InnerExceptions); return; }
                    if (result.IsCanceled) { tts = null; t.TrySetCanceled(); return; }
                    var arr = result.Result;
                    // A null result is stored as is, so a later FindTask or LoadTasks call queries
                    // again.
                    if (arr != null)
                        Array.Sort(arr, Torlatec.Common.SQLCache.KeyStrSorter);
                    // The sorted array is stored before tts is cleared, so a caller arriving after
                    // completion gets the cached tasks.
                    this._Tasks = arr;
                    tts = null;
                    t.TrySetResult(arr);
                });
            }
            return t.Task;
        }
    }
}
