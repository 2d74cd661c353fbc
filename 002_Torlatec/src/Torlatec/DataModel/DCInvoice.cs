/*
 * Holds the header of a debtor or creditor invoice and streams it to and from a compact binary
 * format. saveFields and loadFields must visit the fields in exactly the same order. First comes a
 * 64-bit presence mask, plus an optional second int mask, and then only the values whose bits are
 * set. From version 12, consecutive records share the writer's or reader's clientParm2 slot, so
 * each record is delta-coded against the one before it: repeated reference fields are left out and
 * ids are sent as differences. User-defined fields live either as packed bytes or as an unpacked
 * row, and UserField switches between the two on demand, while computed properties derive
 * discount, VAT, withholding, totals and margin from the stored amounts and the flag word.
 */
using System;
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.Common.Utility;
using static Torlatec.Script.parser;

namespace Torlatec.DataModel
{
    public abstract class DCInvoice : TorlatecBaseEntity, TorlatecStreamableEntity, IRowId, ITableFieldData
    {
        /// <summary>
        /// Carried only as bit 32 of the save mask, with no value of its own in the stream;
        /// loadFields sets it straight from that bit.
        /// </summary>
        public bool _Simulation;
        /// <summary>
        /// Written only when nonzero, under bit 281474976710656; loadFields resets it to 0 before
        /// reading, so a clear bit reads back as 0.
        /// </summary>
        public int _Prospect;

        /// <summary>
        /// Unpacked user-field row. While it is non-null it is the live copy and saveFields packs
        /// it instead of writing _CustomFields; UserField builds it from _CustomFields on first
        /// use.
        /// </summary>
        TableFieldDataRow userFields;

        /// <summary>
        /// Type code of this base class. __DCType returns it unless a subclass overrides that
        /// method, and the result selects the class id, the user-field table and whether keys are
        /// read as debtor or creditor types.
        /// </summary>
        const byte _DCType = 0;
        protected int _CompanyId;
        /// <summary>
        /// Record id that Equals and GetHashCode rely on; the stream sends it as a difference from
        /// the previous record.
        /// </summary>
        int _RowId;

        /// <summary>
        /// Every field here except _Remark is a delta field: when a previous record exists,
        /// saveFields writes it only if it changed, and loadFields copies it from that record when
        /// its bit is clear.
        /// </summary>
        public string _DCAccount, _YourRef, _Payment, _OurRef, _Remark, _DeliveryAddress1, _DeliveryAddress2, _DeliveryAddress3, _LayoutGroup;
        /// <summary>
        /// Written only when nonzero (bit 1), and then as a difference from the previous record's
        /// order number.
        /// </summary>
        public int _OrderNumber;
        /// <summary>
        /// Sent as a difference from the previous record; saveFields may fill it from the digits of
        /// _InvoiceAN when it is 0.
        /// </summary>
        public Int64 _InvoiceNumber;
        public string _Vat, _Vat2, _Vat3, _Requisition;
        public DateTime _Date, _DueDate, _OrderCreated, _SendTime, _CashDiscountDate, _DeliveryDate, _SendTimeOIO;
        public string _Employee, _PrCategory, _Project;
        /// <summary>
        /// Written only when Streaming.HasValue reports a value, which sets bit 2.
        /// </summary>
        public int _VoidInvoice;
        public int _Offer, _Voucher;
        public string _Shipment, _DeliveryAccount;
        public double _LineTotal, _Cartons, _Volume, _Weight;
        public double _CostValue, _VatBase, _VatBase2, _VatBase3, _VatPct, _VatPct2, _VatPct3, _WithholdingPct, _EndDiscountPct, _NoEndDiscountAmount, _CashDiscount;
        /// <summary>
        /// Written as a float only when _Currency is above zero, so it keeps single precision in
        /// the stream; loadFields leaves it untouched when _Currency is zero.
        /// </summary>
        public double _ExchangeRate;
        public string _DeliveryTerm, _Installation;
        public Currencies _Currency;
        public byte _VatZone;
        public int _PackNote;
        public string _OrderGroup, _NumberSerie;

        public string _DeliveryName;
        public string _DeliveryZipCode;
        public string _DeliveryCity;
        public CountryCode _DeliveryCountry;

        /// <summary>
        /// Sent together with _ContactName under bit 8796093022208; when the bit is clear,
        /// loadFields copies both from the previous record.
        /// </summary>
        public int _ContactRef;
        public string _ContactName;

        public string _CustomsNo;
        public string _ReferenceNumber;
        /// <summary>
        /// Alphanumeric invoice number; when set, InvoiceNum shows it in preference to
        /// _InvoiceNumber.
        /// </summary>
        public string _InvoiceAN;
        /// <summary>
        /// Sent as a difference from the previous record, like _RowId and _Voucher.
        /// </summary>
        public int _JournalPostedId;

        public string _Approver;

        // Dimensions
        public string _WorkSpace;
        /// <summary>
        /// Each dimension is a delta field whose key is read back against its own GLDimType class.
        /// </summary>
        public string _Dim1;
        public string _Dim2;
        public string _Dim3;
        public string _Dim4;
        public string _Dim5;

        /// <summary>
        /// Not written by saveFields or read by loadFields.
        /// </summary>
        public string _EAN;

        /// Integer for Flag field
        /// 0:Deleted, 1:CostRestated, 2:PricesInclVat, 3:RoundTo100, 4:Attachment, 5:NoItemUpdate, 6:DeliveryIsInvoiceAddress
        /// 7:CashPayment, 8:ErrorEmail, 9:ErrorOIO, 
        short _Flags;

        /// <summary>
        /// Packed user-field bytes as read from or written to the stream. UserField sets this to
        /// null when it unpacks the row.
        /// </summary>
        byte[] _CustomFields;

        /// <summary>
        /// Copies the company id from the master and, when the master is a DCAccount, also its
        /// account number. A null master leaves the invoice unchanged. _CompanyId is assigned
        /// directly here, so the set-once rule of the CompanyId setter does not apply.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            if (MasterEntity == null) return;

            _CompanyId = MasterEntity.CompanyId;

            var dc = MasterEntity as DCAccount;
            if (dc != null) _DCAccount = dc._Account;
        }

        /// <summary>
        /// Virtual, so a subclass can report a different base type.
        /// </summary>
        public virtual Type BaseEntityType() { return typeof(DCInvoice); }

        /// <summary>
        /// Casts the raw byte; a byte with no matching VatZones member comes back as that bare
        /// number.
        /// </summary>
        public VatZones VatZoneEnum
        {
            get { return (VatZones)_VatZone; }
        }

        /// <summary>
        /// Subclasses override this to supply their type code. The base returns 0, which ClassId
        /// sends to its default case.
        /// </summary>
        public virtual byte __DCType()
        {
            return _DCType;
        }

        /// <summary>
        /// Read-only flag views test single bits of _Flags; they change only through SetFlags or
        /// loadFields.
        /// </summary>
        public bool _Deleted { get { return (_Flags & 1) != 0; } }
        public bool _CostRestated { get { return (_Flags & 2) != 0; } }
        public bool _PricesInclVat
        {
            get { return (_Flags & 4) != 0; }
            // Clears bit 4 and then ORs it back in when value is true, so other flags survive;
            // with _Flags 1 and value true the result is 5.
            set { _Flags = (short)((_Flags & ~4) | (value ? 4 : 0)); }
        }
        public bool _RoundTo100 { get { return (_Flags & 8) != 0; } }
        public bool _Attachment { get { return (_Flags & 16) != 0; } }
        public bool _NoItemUpdate { get { return (_Flags & 32) != 0; } }
        public bool _DeliveryIsInvoiceAddress
        {
            get { return (_Flags & 64) != 0; }
            // Same clear-then-set pattern on bit 64, so bit 64 changes alone.
            set { _Flags = (short)((_Flags & ~64) | (value ? 64 : 0)); }
        }
        public bool _CashPayment
        {
            get { return (_Flags & 128) != 0; }
            set { _Flags = (short)((_Flags & ~128) | (value ? 128 : 0)); }
        }
        public bool _ErrorEmail
        {
            get { return (_Flags & 256) != 0; }
            set { _Flags = (short)((_Flags & ~256) | (value ? 256 : 0)); }
        }
        public bool _ErrorOIO
        {
            get { return (_Flags & 512) != 0; }
            set { _Flags = (short)((_Flags & ~512) | (value ? 512 : 0)); }
        }


        /// <summary>
        /// When either invoice has a row id, two invoices are equal exactly when their row ids
        /// match. Two unsaved invoices, both with id 0, are equal only if they are the same
        /// instance. An argument that is not a DCInvoice is never equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var entity = obj as DCInvoice;
            if (entity != null && (entity._RowId != 0 || _RowId != 0))
                return _RowId == entity._RowId;

            return this == (DCInvoice)entity;
        }

        /// <summary>
        /// Returns the row id, so every unsaved invoice hashes to 0, and changing _RowId while the
        /// object is a dictionary key or set member changes its hash.
        /// </summary>
        public override int GetHashCode()
        {
            return _RowId;
        }

        /// <summary>
        /// Maps a client API version to the stream version: below 81 gives 11, 81 to 85 give 12, 86
        /// gives 13, 87 gives 14, and 88 or higher gives 15. loadFields accepts 11 to 15.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            return ClientAPIVersion < 81 ? 11 :
                ClientAPIVersion < 86 ? 12 :
                ClientAPIVersion < 87 ? 13 :
                ClientAPIVersion < 88 ? 14 : 15;
        }

        /// <summary>
        /// Type codes 1 and 8 give 77, 2 and 9 give 78, and 12 gives 79; every other code,
        /// including the base 0, falls back to 77.
        /// </summary>
        public int ClassId()
        {
            switch (__DCType())
            {
                case 1:
                case 8:
                    return 77;
                case 2:
                case 9:
                    return 78;
                case 12:
                    return 79;
                default:
                    return 77;
            }
        }

        /// <summary>
        /// Writes one record. The same SaveVersion must later reach loadFields, and records must be
        /// read back in the order they were written, because the delta base is whatever record sits
        /// in w.clientParm2.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // set is the 64-bit presence mask. set2 holds extra bits (1 _Offer, 2 _SendTimeOIO, 4
            // _WorkSpace) and is written only when one of them is set.
            long set;
            int set2 = 0;
            var prev = w.clientParm2 as DCInvoice;

            // Fields in this group are sent only when they hold a value, whatever the previous
            // record held; the reader resets them beforehand, so an absent bit reads back as the
            // default.
            set = 0;
            if (_OrderNumber != 0) set |= 1;
            if (Streaming.HasValue(_VoidInvoice)) set |= 2;
            // _Remark and _Requisition are sent whenever non-null, even when unchanged from the
            // previous record.
            if (_Remark != null) set |= 16;
            if (_Simulation) set |= 32;
            if (_Requisition != null) set |= 64;
            if (Streaming.HasValue(_DeliveryDate)) set |= 128;
            if (Streaming.HasValue(_VatBase)) set |= 32768;
            if (Streaming.HasValue(_VatBase2)) set |= 65536;
            if (Streaming.HasValue(_VatBase3)) set |= 131072;
            if (Streaming.HasValue(_CashDiscount)) set |= 4194304;
            if (Streaming.HasValue(_SendTime)) set |= 8388608;
            if (Streaming.HasValue(_Cartons)) set |= 16777216;
            if (Streaming.HasValue(_OrderCreated)) set |= 35184372088832;
            if (Streaming.HasValue(_NoEndDiscountAmount)) set |= 70368744177664;
            if (_Prospect != 0) set |= 281474976710656;
            if (_CustomsNo != null) set |= 562949953421312;
            if (Streaming.HasValue(_PackNote)) set |= 1125899906842624;
            if (_ReferenceNumber != null) set |= 2251799813685248;
            if (Streaming.HasValue(_Volume)) set |= 9007199254740992;
            if (Streaming.HasValue(_Weight)) set |= 18014398509481984;
            // When only the alphanumeric number is given, its digits become _InvoiceNumber before
            // writing, so saving can change this object.
            if (_InvoiceAN != null)
            {
                set |= 144115188075855872;
                if (_InvoiceNumber == 0 && _InvoiceAN.Length > 0)
                    _InvoiceNumber = NumberConvert.GetOnlyNumbers(_InvoiceAN);
            }

            // Delta mode: these fields are sent only when they differ from the previous record's,
            // because the reader copies the old value when the bit is clear. C# string != compares
            // by value, so equal text counts as unchanged.
            if (prev != null)
            {
                if (_YourRef != prev._YourRef) set |= 4;
                if (_OurRef != prev._OurRef) set |= 8;
                if (_DeliveryAddress1 != prev._DeliveryAddress1) set |= 256;
                if (_DeliveryAddress2 != prev._DeliveryAddress2) set |= 512;
                if (_DeliveryAddress3 != prev._DeliveryAddress3) set |= 1024;
                if (_VatZone != prev._VatZone) set |= 2048;
                if (_DCAccount != prev._DCAccount) set |= 4096;
                if (_DeliveryCountry != prev._DeliveryCountry) set |= 8192;
                if (_Currency != prev._Currency) set |= 16384;
                if (_VatPct != prev._VatPct) set |= 262144;
                if (_VatPct2 != prev._VatPct2) set |= 524288;
                if (_VatPct3 != prev._VatPct3) set |= 1048576;
                if (_EndDiscountPct != prev._EndDiscountPct) set |= 2097152;
                if (_LayoutGroup != prev._LayoutGroup) set |= 33554432;
                if (_DeliveryAccount != prev._DeliveryAccount) set |= 67108864;
                if (_Vat != prev._Vat) set |= 134217728;
                if (_Vat2 != prev._Vat2) set |= 268435456;
                if (_Vat3 != prev._Vat3) set |= 536870912;
                if (_Dim1 != prev._Dim1) set |= 1073741824;
                if (_Dim2 != prev._Dim2) set |= 2147483648;
                if (_Dim3 != prev._Dim3) set |= 4294967296;
                if (_Dim4 != prev._Dim4) set |= 8589934592;
                if (_Dim5 != prev._Dim5) set |= 17179869184;
                if (_Employee != prev._Employee) set |= 34359738368;
                if (_Project != prev._Project) set |= 68719476736;
                if (_PrCategory != prev._PrCategory) set |= 137438953472;
                if (_Shipment != prev._Shipment) set |= 274877906944;
                if (_WithholdingPct != prev._WithholdingPct) set |= 549755813888;
                if (_DeliveryName != prev._DeliveryName) set |= 1099511627776;
                if (_DeliveryZipCode != prev._DeliveryZipCode) set |= 2199023255552;
                if (_DeliveryCity != prev._DeliveryCity) set |= 4398046511104;
                if (_ContactRef != prev._ContactRef) set |= 8796093022208;
                if (_DeliveryTerm != prev._DeliveryTerm) set |= 17592186044416;
                if (_Installation != prev._Installation) set |= 140737488355328;
                if (_OrderGroup != prev._OrderGroup) set |= 4503599627370496;
                if (_Payment != prev._Payment) set |= 36028797018963968;
                if (_NumberSerie != prev._NumberSerie) set |= 72057594037927936;
                if (_Approver != prev._Approver) set |= 288230376151711744;
                if (_WorkSpace != prev._WorkSpace) set2 |= 4;

            }
            else
            {
                // This constant is the sum of the DCAccount bit (4096) and the Payment and
                // NumberSerie bits. Without a previous record those three are therefore always
                // written, even when null, and loadFields forces the same bits for streams older
                // than version 12.
                set |= 108086391056896000;
                // Without a previous record, each delta field is sent when it is non-null or
                // nonzero. A clear bit makes the reader copy the value from a blank instance,
                // which yields the default.
                if (_YourRef != null) set |= 4;
                if (_OurRef != null) set |= 8;
                if (_DeliveryAddress1 != null) set |= 256;
                if (_DeliveryAddress2 != null) set |= 512;
                if (_DeliveryAddress3 != null) set |= 1024;
                if (_VatZone != 0) set |= 2048;
                if (_DeliveryCountry != 0) set |= 8192;
                if (_Currency != 0) set |= 16384;
                if (Streaming.HasValue(_VatPct)) set |= 262144;
                if (Streaming.HasValue(_VatPct2)) set |= 524288;
                if (Streaming.HasValue(_VatPct3)) set |= 1048576;
                if (Streaming.HasValue(_EndDiscountPct)) set |= 2097152;
                if (_LayoutGroup != null) set |= 33554432;
                if (_DeliveryAccount != null) set |= 67108864;
                if (_Vat != null) set |= 134217728;
                if (_Vat2 != null) set |= 268435456;
                if (_Vat3 != null) set |= 536870912;
                if (_Dim1 != null) set |= 1073741824;
                if (_Dim2 != null) set |= 2147483648;
                if (_Dim3 != null) set |= 4294967296;
                if (_Dim4 != null) set |= 8589934592;
                if (_Dim5 != null) set |= 17179869184;
                if (_Employee != null) set |= 34359738368;
                if (_Project != null) set |= 68719476736;
                if (_PrCategory != null) set |= 137438953472;
                if (_Shipment != null) set |= 274877906944;
                if (Streaming.HasValue(_WithholdingPct)) set |= 549755813888;
                if (_DeliveryName != null) set |= 1099511627776;
                if (_DeliveryZipCode != null) set |= 2199023255552;
                if (_DeliveryCity != null) set |= 4398046511104;
                if (Streaming.HasValue(_ContactRef)) set |= 8796093022208;
                if (_DeliveryTerm != null) set |= 17592186044416;
                if (_Installation != null) set |= 140737488355328;
                if (_OrderGroup != null) set |= 4503599627370496;
                if (_Approver != null) set |= 288230376151711744;
                if (_WorkSpace != null) set2 |= 4;
            }

            // _Offer needs version 13 and _SendTimeOIO version 14, since readers of older versions
            // have no slot for them.
            if (SaveVersion >= 13)
            {
                if (Streaming.HasValue(_Offer)) set2 |= 1;
                if (Streaming.HasValue(_SendTimeOIO) && SaveVersion >= 14) set2 |= 2;
            }

            // Bit 59 tells the reader that a second mask follows.
            if (set2 != 0)
                set |= 1L << 59;

            w.writeNum(set);

            if (set2 != 0)
                w.writeNum(set2);

            // Ids are sent as differences so that sequential rows stay small. For example, row ids
            // 1001 then 1002 write 1001 and then 1, and the reader adds each value back onto its
            // own previous record or onto a blank one.
            if (prev != null)
            {
                w.writeNum(_RowId - prev._RowId);
                w.writeNum(_InvoiceNumber - prev._InvoiceNumber);
                if ((set & 1) != 0)
                    w.writeNum(_OrderNumber - prev._OrderNumber);
                w.writeNum(_Voucher - prev._Voucher);
                w.writeNum(_JournalPostedId - prev._JournalPostedId);
            }
            else
            {
                w.writeNum(_RowId);
                w.writeNum(_InvoiceNumber);
                if ((set & 1) != 0)
                    w.writeNum(_OrderNumber);
                w.writeNum(_Voucher);
                w.writeNum(_JournalPostedId);
            }

            // Values follow in a fixed order that loadFields mirrors step by step; adding,
            // removing or moving a write here without the same change there misaligns every later
            // read.
            Streaming.writeSmallDate(_Date, w);
            if ((set & 2) != 0) Streaming.writeNum(_VoidInvoice, w);
            if ((set & 4) != 0) Streaming.writeString(_YourRef, w);
            if ((set & 8) != 0) Streaming.writeString(_OurRef, w);
            if ((set & 16) != 0) Streaming.writeString(_Remark, w);
            if ((set & 64) != 0) Streaming.writeString(_Requisition, w);
            if ((set & 128) != 0) Streaming.writeSmallDate(_DeliveryDate, w);
            if ((set & 35184372088832) != 0) Streaming.writeSmallDate(_OrderCreated, w);
            if ((set & 256) != 0) Streaming.writeString(_DeliveryAddress1, w);
            if ((set & 512) != 0) Streaming.writeString(_DeliveryAddress2, w);
            if ((set & 1024) != 0) Streaming.writeString(_DeliveryAddress3, w);
            if ((set & 1099511627776) != 0) Streaming.writeString(_DeliveryName, w);
            if ((set & 2199023255552) != 0) Streaming.writeString(_DeliveryZipCode, w);
            if ((set & 4398046511104) != 0) Streaming.writeString(_DeliveryCity, w);
            if ((set & 562949953421312) != 0) w.writeNotNullStr(_CustomsNo);
            if ((set & 1125899906842624) != 0) w.writeNum(_PackNote);
            if ((set & 2251799813685248) != 0) w.writeNotNullStr(_ReferenceNumber);
            if ((set & 144115188075855872) != 0) w.writeNotNullStr(_InvoiceAN);

            if ((set2 & 1) != 0) w.writeNum(_Offer);
            if ((set2 & 2) != 0) Streaming.writeSmallDate(_SendTimeOIO, w);
            if ((set & 281474976710656) != 0) w.writeNum(_Prospect);
            // From version 14 the full flag word is written. Older versions keep only the low
            // byte, which drops the bits above it: _ErrorEmail (256) and _ErrorOIO (512).
            if (SaveVersion >= 14)
                w.writeNum(_Flags);
            else
                w.writeByte((byte)_Flags);
            // The hex masks are the same bits as the decimal ones above: 0x800 is the VatZone bit
            // 2048 and 0x4000 the Currency bit 16384.
            if ((set & 0x00000800) != 0) w.writeByte(_VatZone);
            if ((set & 0x00004000) != 0) w.writeByte((byte)_Currency);

            // Line total and cost value, like the date and due date, are written on every record
            // without a mask bit.
            Streaming.writeMoney(_LineTotal, w);
            Streaming.writeMoney(_CostValue, w);
            if ((set & 32768) != 0) Streaming.writeMoney(_VatBase, w);
            if ((set & 65536) != 0) Streaming.writeMoney(_VatBase2, w);
            if ((set & 131072) != 0) Streaming.writeMoney(_VatBase3, w);
            if ((set & 70368744177664) != 0) Streaming.writeMoneyNotNull(_NoEndDiscountAmount, w);
            // From version 15 VAT percentages are stored as whole numbers of half-hundredths, older
            // versions use hundredths. Example: 25% becomes 5000 and 12.5% becomes 2500.
            if ((set & 0x00040000) != 0) w.writeNum(NumberConvert.ToLong(_VatPct * (SaveVersion >= 15 ? 200 : 100)));
            if ((set & 0x00080000) != 0) w.writeNum(NumberConvert.ToLong(_VatPct2 * (SaveVersion >= 15 ? 200 : 100)));
            if ((set & 0x00100000) != 0) w.writeNum(NumberConvert.ToLong(_VatPct3 * (SaveVersion >= 15 ? 200 : 100)));
            if ((set & 0x00200000) != 0) Streaming.writeMoney(_EndDiscountPct, w);
            if ((set & 4194304) != 0) Streaming.writeMoney(_CashDiscount, w);
            Streaming.writeSmallDate(_DueDate, w);
            if ((set & 8388608) != 0) Streaming.writeSmallDate(_SendTime, w);
            if ((set & 16777216) != 0) Streaming.writeMoney(_Cartons, w);
            if ((set & 9007199254740992) != 0) Streaming.writeMoneyNotNull(_Volume, w);
            // Bit 4194304 covers both _CashDiscount and _CashDiscountDate, so the date is written
            // only when the discount has a value.
            if ((set & 4194304) != 0) Streaming.writeSmallDate(_CashDiscountDate, w);
            if ((set & 0x00002000) != 0) w.write((byte)_DeliveryCountry);
            if ((set & 0x00001000) != 0) Streaming.writeString(_DCAccount, w);
            if ((set & 67108864) != 0) Streaming.writeString(_DeliveryAccount, w);
            if ((set & 134217728) != 0) Streaming.writeString(_Vat, w);
            if ((set & 268435456) != 0) Streaming.writeString(_Vat2, w);
            if ((set & 536870912) != 0) Streaming.writeString(_Vat3, w);
            if ((set & 72057594037927936) != 0) Streaming.writeString(_NumberSerie, w);
            if ((set & 36028797018963968) != 0) Streaming.writeString(_Payment, w);
            if ((set & 1073741824) != 0) Streaming.writeString(_Dim1, w);
            if ((set & 2147483648) != 0) Streaming.writeString(_Dim2, w);
            if ((set & 4294967296) != 0) Streaming.writeString(_Dim3, w);
            if ((set & 8589934592) != 0) Streaming.writeString(_Dim4, w);
            if ((set & 17179869184) != 0) Streaming.writeString(_Dim5, w);
            if ((set & 34359738368) != 0) Streaming.writeString(_Employee, w);
            if ((set & 288230376151711744) != 0) Streaming.writeString(_Approver, w);
            if ((set & 68719476736) != 0) Streaming.writeString(_Project, w);
            if ((set & 137438953472) != 0) Streaming.writeString(_PrCategory, w);
            if ((set & 274877906944) != 0) Streaming.writeString(_Shipment, w);
            if ((set & 17592186044416) != 0) Streaming.writeString(_DeliveryTerm, w);
            if ((set & 140737488355328) != 0) Streaming.writeString(_Installation, w);
            if ((set2 & 4) != 0) Streaming.writeString(_WorkSpace, w);
            // The exchange rate has no mask bit. The reader decides from _Currency, which it has
            // already read or copied by this point, so the currency write must stay ahead of this
            // one.
            if (_Currency > 0) w.write((float)_ExchangeRate);
            if ((set & 33554432) != 0) Streaming.writeString(_LayoutGroup, w);
            if ((set & 4503599627370496) != 0) Streaming.writeString(_OrderGroup, w);

            if ((set & 8796093022208) != 0)
            {
                StreamingManager.writeNum(_ContactRef, w);
                Streaming.writeString(_ContactName, w);
            }
            // Weight is sent as whole thousandths. The 0.1 added before the cast to long makes a
            // product that lands just below a whole number, such as 2344.9999999, still truncate
            // to 2345.
            if ((set & 18014398509481984) != 0) StreamingManager.writeNum((long)(_Weight * 1000 + 0.1), w);
            if ((set & 549755813888) != 0) Streaming.writeMoney(_WithholdingPct, w);

            _CompanyId = w.CompanyId;     // save for use in the Master-detail
            // A live row is packed with the current field definitions; otherwise the raw bytes
            // kept from loading are written back as they are.
            byte[] cData = userFields != null ? userFields.PackFields(UserFieldDef()) : _CustomFields;
            Streaming.writeBytes(cData, w);

            // Only from version 12 does this record become the delta base for the next one; below
            // that, w.clientParm2 is left as it was.
            if (SaveVersion >= 12)
                w.clientParm2 = this;
        }

        /// <summary>
        /// Reads one record written by saveFields with the same version. A record read earlier into
        /// r.clientParm2 supplies the values of omitted delta fields and the base for id
        /// differences.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Versions outside 11 to 15 are rejected through VersionException.Exit before anything
            // is read.
            if (SavedWithVersion < 11 || SavedWithVersion > 15)
                VersionException.Exit(this, SavedWithVersion);

            long set;
            int set2;
            // With no previous record, a fresh instance of the concrete type becomes the base, so
            // every copied field takes its default and every id difference is added to 0. The
            // concrete type therefore needs a parameterless constructor.
            var prev = (r.clientParm2 as DCInvoice) ?? ((DCInvoice)Activator.CreateInstance(GetType()));

            set = r.readNum();
            // Streams older than version 12 carry DCAccount, Payment and NumberSerie
            // unconditionally, so their bits are forced on to keep the read order aligned.
            if (SavedWithVersion < 12)
                set |= 108086391056896000;

            // Bit 59 announces the second mask that saveFields writes when set2 is nonzero.
            if ((set & (1L << 59)) != 0)
                set2 = (int)r.readNum();
            else
                set2 = 0;

            // Fields that are written only when they hold a value are cleared first. This instance
            // may be reused, and a clear bit must leave the default rather than the old contents.
            _OrderNumber = 0;
            _VoidInvoice = 0;
            _Remark = null;
            _Requisition = null;
            _CustomsNo = null;
            _InvoiceAN = null;
            _Prospect = 0;
            _Offer = 0;
            _VatBase = _VatBase2 = _VatBase3 = 0;
            _Cartons = 0;
            _Volume = 0;
            _Weight = 0;
            _CashDiscount = 0;
            _DeliveryDate = _OrderCreated = _DueDate = _SendTime = _SendTimeOIO = DateTime.MinValue;
            _Simulation = (set & 32) != 0;

            // Ids arrive as differences; a previous row of 1001 and a read value of 1 give row
            // 1002.
            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum() + prev._RowId;
            _InvoiceNumber = r.readNum() + prev._InvoiceNumber;
            if ((set & 1) != 0) _OrderNumber = (int)r.readNum() + prev._OrderNumber;
            _Voucher = (int)r.readNum() + prev._Voucher;
            _JournalPostedId = (int)r.readNum() + prev._JournalPostedId;

            _Date = Streaming.readSmallDate(r);
            if ((set & 2) != 0) _VoidInvoice = Streaming.readNum32Null(r);
            if ((set & 4) != 0) _YourRef = r.readString(); else _YourRef = prev._YourRef;
            if ((set & 8) != 0) _OurRef = r.readString(); else _OurRef = prev._OurRef;
            if ((set & 16) != 0) _Remark = r.readString();
            if ((set & 64) != 0) _Requisition = r.readString();
            if ((set & 128) != 0) _DeliveryDate = Streaming.readSmallDateNull(r);
            if ((set & 35184372088832) != 0) _OrderCreated = Streaming.readSmallDateNull(r);
            if ((set & 256) != 0) _DeliveryAddress1 = r.readString(); else _DeliveryAddress1 = prev._DeliveryAddress1;
            if ((set & 512) != 0) _DeliveryAddress2 = r.readString(); else _DeliveryAddress2 = prev._DeliveryAddress2;
            if ((set & 1024) != 0) _DeliveryAddress3 = r.readString(); else _DeliveryAddress3 = prev._DeliveryAddress3;
            if ((set & 1099511627776) != 0) _DeliveryName = r.readString(); else _DeliveryName = prev._DeliveryName;
            if ((set & 2199023255552) != 0) _DeliveryZipCode = r.readString(); else _DeliveryZipCode = prev._DeliveryZipCode;
            if ((set & 4398046511104) != 0) _DeliveryCity = r.readString(); else _DeliveryCity = prev._DeliveryCity;
            if ((set & 562949953421312) != 0) _CustomsNo = r.readString();
            if ((set & 1125899906842624) != 0) _PackNote = (int)r.readNum();
            if ((set & 2251799813685248) != 0) _ReferenceNumber = r.readString();
            if ((set & 144115188075855872) != 0) _InvoiceAN = r.readString();

            if ((set2 & 1) != 0) _Offer = (int)r.readNum();
            if ((set2 & 2) != 0) _SendTimeOIO = Streaming.readSmallDateNull(r);

            if ((set & 281474976710656) != 0) _Prospect = (int)r.readNum();
            if (SavedWithVersion >= 14)
                _Flags = (short)r.readNum();
            else
                _Flags = r.readByte();
            // A clear bit copies the value from prev, which is what lets the writer leave out
            // unchanged delta fields.
            if ((set & 0x00000800) != 0) _VatZone = r.readByte(); else _VatZone = prev._VatZone;
            if ((set & 0x00004000) != 0) _Currency = (Currencies)r.readByte(); else _Currency = prev._Currency;

            _LineTotal = Streaming.readMoney(r);
            _CostValue = Streaming.readMoney(r);

            if ((set & 32768) != 0) _VatBase = Streaming.readMoney(r);
            if ((set & 65536) != 0) _VatBase2 = Streaming.readMoneyNull(r);
            if ((set & 131072) != 0) _VatBase3 = Streaming.readMoneyNull(r);
            if ((set & 70368744177664) != 0) _NoEndDiscountAmount = Streaming.readMoney32Null(r);
            if ((set & 0x00040000) != 0) _VatPct = ((SavedWithVersion >= 15) ? (r.readNum() / 200d) : (r.readNum() / 100d)); else _VatPct = prev._VatPct;
            if ((set & 0x00080000) != 0) _VatPct2 = ((SavedWithVersion >= 15) ? (r.readNum() / 200d) : (r.readNum() / 100d)); else _VatPct2 = prev._VatPct2;
            if ((set & 0x00100000) != 0) _VatPct3 = ((SavedWithVersion >= 15) ? (r.readNum() / 200d) : (r.readNum() / 100d)); else _VatPct3 = prev._VatPct3;
            if ((set & 0x00200000) != 0) _EndDiscountPct = Streaming.readMoney16Null(r); else _EndDiscountPct = prev._EndDiscountPct;
            if ((set & 4194304) != 0) _CashDiscount = Streaming.readMoney16Null(r);
            // Date and due date are read unconditionally, matching the writer.
            _DueDate = Streaming.readSmallDate(r);
            if ((set & 8388608) != 0) _SendTime = Streaming.readSmallDateNull(r);
            if ((set & 16777216) != 0) _Cartons = Streaming.readMoney32Null(r);
            if ((set & 9007199254740992) != 0) _Volume = Streaming.readMoneyNull(r);
            // The type code picks debtor or creditor key types for the account, delivery account,
            // layout group and order group keys below: codes 1 and 8 read as debtor, every other
            // code as creditor.
            byte dctype = __DCType();
            if ((set & 4194304) != 0) _CashDiscountDate = Streaming.readSmallDate(r);
            if ((set & 0x00002000) != 0) _DeliveryCountry = (CountryCode)r.readByte(); else _DeliveryCountry = prev._DeliveryCountry;
            if ((set & 0x00001000) != 0) _DCAccount = Streaming.ReadKeyStr(r, dctype == 1 || dctype == 8 ? typeof(Debtor) : typeof(Creditor)); else _DCAccount = prev._DCAccount;
            if ((set & 67108864) != 0) _DeliveryAccount = Streaming.ReadKeyStr(r, dctype == 1 || dctype == 8 ? typeof(Debtor) : typeof(Creditor)); else _DeliveryAccount = prev._DeliveryAccount;
            if ((set & 134217728) != 0) _Vat = Streaming.ReadKeyStr(r, typeof(GLVat)); else _Vat = prev._Vat;
            if ((set & 268435456) != 0) _Vat2 = Streaming.ReadKeyStr(r, typeof(GLVat)); else _Vat2 = prev._Vat2;
            if ((set & 536870912) != 0) _Vat3 = Streaming.ReadKeyStr(r, typeof(GLVat)); else _Vat3 = prev._Vat3;
            if ((set & 72057594037927936) != 0) _NumberSerie = Streaming.ReadKeyStr(r, typeof(NumberSerie)); else _NumberSerie = prev._NumberSerie;
            if ((set & 36028797018963968) != 0) _Payment = Streaming.ReadKeyStr(r, typeof(PaymentTerm)); else _Payment = prev._Payment;
            if ((set & 1073741824) != 0) _Dim1 = Streaming.ReadKeyStr(r, typeof(GLDimType1)); else _Dim1 = prev._Dim1;
            if ((set & 2147483648) != 0) _Dim2 = Streaming.ReadKeyStr(r, typeof(GLDimType2)); else _Dim2 = prev._Dim2;
            if ((set & 4294967296) != 0) _Dim3 = Streaming.ReadKeyStr(r, typeof(GLDimType3)); else _Dim3 = prev._Dim3;
            if ((set & 8589934592) != 0) _Dim4 = Streaming.ReadKeyStr(r, typeof(GLDimType4)); else _Dim4 = prev._Dim4;
            if ((set & 17179869184) != 0) _Dim5 = Streaming.ReadKeyStr(r, typeof(GLDimType5)); else _Dim5 = prev._Dim5;
            if ((set & 34359738368) != 0) _Employee = Streaming.ReadKeyStr(r, typeof(Employee)); else _Employee = prev._Employee;
            if ((set & 288230376151711744) != 0) _Approver = Streaming.ReadKeyStr(r, typeof(Employee)); else _Approver = prev._Approver;
            if ((set & 68719476736) != 0) _Project = Streaming.ReadKeyStr(r, typeof(Project)); else _Project = prev._Project;
            if ((set & 137438953472) != 0) _PrCategory = Streaming.ReadKeyStr(r, typeof(PrCategory)); else _PrCategory = prev._PrCategory;
            if ((set & 274877906944) != 0) _Shipment = Streaming.ReadKeyStr(r, typeof(ShipmentType)); else _Shipment = prev._Shipment;
            if ((set & 17592186044416) != 0) _DeliveryTerm = Streaming.ReadKeyStr(r, typeof(DeliveryTerm)); else _DeliveryTerm = prev._DeliveryTerm;
            if ((set & 140737488355328) != 0) _Installation = Streaming.ReadKeyStr(r, typeof(WorkInstallation)); else _Installation = prev._Installation;
            if ((set2 & 4) != 0) _WorkSpace = Streaming.ReadKeyStr(r, typeof(PrWorkSpace)); else _WorkSpace = prev._WorkSpace;
            // Relies on _Currency having been read or copied above; a zero currency leaves
            // _ExchangeRate as it was.
            if (_Currency > 0) _ExchangeRate = NumberConvert.ToDouble(r.readSingle());
            if ((set & 33554432) != 0) _LayoutGroup = Streaming.ReadKeyStr(r, dctype == 1 || dctype == 8 ? typeof(DebtorLayoutGroup) : typeof(CreditorLayoutGroup)); else _LayoutGroup = prev._LayoutGroup;
            if ((set & 4503599627370496) != 0) _OrderGroup = Streaming.ReadKeyStr(r, dctype == 1 || dctype == 8 ? typeof(DebtorOrderGroup) : typeof(CreditorOrderGroup)); else _OrderGroup = prev._OrderGroup;

            if ((set & 8796093022208) != 0)
            {
                _ContactRef = (int)r.readNum();
                _ContactName = r.readString();
            }
            else
            {
                _ContactRef = prev._ContactRef;
                _ContactName = prev._ContactName;
            }

            // Reverses the thousandths encoding from saveFields: 2345 reads back as 2.345.
            if ((set & 18014398509481984) != 0) _Weight = (r.readNum() / 1000d);
            if ((set & 549755813888) != 0) _WithholdingPct = Streaming.readMoney16Null(r); else _WithholdingPct = prev._WithholdingPct;

            // From version 12 this record becomes the base for the next read; for older versions
            // prev is passed on unchanged.
            r.clientParm2 = SavedWithVersion >= 12 ? this : prev;

            // The raw bytes are kept; the unpacked row is dropped for internal readers or when the
            // bytes changed, so UserField rebuilds it from these bytes on demand.
            _CustomFields = Streaming.readBytes(_CustomFields, r, out bool same);
            if (r.InternalUse || !same)
                this.userFields = null;
        }

        /// <summary>
        /// Reads from the live row if one exists. Otherwise it unpacks the bytes only when there
        /// are some, and with neither it returns null without creating a row.
        /// </summary>
        public Object GetUserFieldIdx(int index)
        {
            if (userFields != null)
                return userFields[index];
            if (_CustomFields != null)
                return UserField[index];
            return null;
        }

        public Int64 GetUserFieldInt64(int index)
        {
            // Picks the live row, else the row unpacked from the bytes, else null, and leaves the
            // typed conversion and the null case to TableFieldDataRowBase; the other typed getters
            // follow the same pattern.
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

        public float GetUserFieldSingle(int index)
        {
            return TableFieldDataRowBase._getSingle(userFields ?? (_CustomFields == null ? null : UserField), index);
        }

        public Boolean GetUserFieldBoolean(int index)
        {
            return TableFieldDataRowBase._getBoolean(userFields ?? (_CustomFields == null ? null : UserField), index);
        }

        public string GetUserFieldString(int index)
        {
            return TableFieldDataRowBase._getString(userFields ?? (_CustomFields == null ? null : UserField), index);
        }

        /// <summary>
        /// Name-based overloads resolve the index through GetUserFieldIndex for this company and
        /// order class, so _CompanyId must be set before use.
        /// </summary>
        public Int64 GetUserFieldInt64(string Name)
        {
            var index = GetUserFieldIndex(Name);
            return GetUserFieldInt64(index);
        }
        public DateTime GetUserFieldDateTime(string Name)
        {
            var index = GetUserFieldIndex(Name);
            return GetUserFieldDateTime(index);
        }
        public DateTime? GetUserFieldDateTimeNull(string Name)
        {
            var index = GetUserFieldIndex(Name);
            return GetUserFieldDateTimeNull(index);
        }
        public Double GetUserFieldDouble(string Name)
        {
            var index = GetUserFieldIndex(Name);
            return GetUserFieldDouble(index);
        }
        public float GetUserFieldSingle(string Name)
        {
            var index = GetUserFieldIndex(Name);
            return GetUserFieldSingle(index);
        }
        public Boolean GetUserFieldBoolean(string Name)
        {
            var index = GetUserFieldIndex(Name);
            return GetUserFieldBoolean(index);
        }
        public string GetUserFieldString(string Name)
        {
            var index = GetUserFieldIndex(Name);
            return GetUserFieldString(index);
        }

        /// <summary>
        /// Same name-to-index resolution as the getters, followed by the index-based setter.
        /// </summary>
        public void SetUserFieldInt64(string Name, Int64 value)
        {
            var index = GetUserFieldIndex(Name);
            SetUserFieldInt64(index, value);
        }
        public void SetUserFieldDateTime(string Name, DateTime value)
        {
            var index = GetUserFieldIndex(Name);
            SetUserFieldDateTime(index, value);
        }
        public void SetUserFieldDateTimeNull(string Name, DateTime? value)
        {
            var index = GetUserFieldIndex(Name);
            SetUserFieldDateTimeNull(index, value);
        }
        public void SetUserFieldDouble(string Name, Double value)
        {
            var index = GetUserFieldIndex(Name);
            SetUserFieldDouble(index, value);
        }
        public void SetUserFieldSingle(string Name, float value)
        {
            var index = GetUserFieldIndex(Name);
            SetUserFieldSingle(index, value);
        }
        public void SetUserFieldBoolean(string Name, Boolean value)
        {
            var index = GetUserFieldIndex(Name);
            SetUserFieldBoolean(index, value);
        }
        public void SetUserFieldString(string Name, string value)
        {
            var index = GetUserFieldIndex(Name);
            SetUserFieldString(index, value);
        }

        /// <summary>
        /// Without a row or bytes, a default value is ignored instead of creating an empty row.
        /// SetUserFieldInt64(2, 0) on an invoice with no custom data changes nothing, while a value
        /// of 5 creates the row through UserField and stores it there.
        /// </summary>
        public void SetUserFieldInt64(int index, Int64 value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else
                if (value != 0 || _CustomFields != null)
                UserField.setValue(index, value);
        }

        /// <summary>
        /// Same rule, with DateTime.MinValue as the default that does not create a row.
        /// </summary>
        public void SetUserFieldDateTime(int index, DateTime value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else
                if (value != DateTime.MinValue || _CustomFields != null)
                UserField.setValue(index, value);
        }

        /// <summary>
        /// Same rule, with null as the default.
        /// </summary>
        public void SetUserFieldDateTimeNull(int index, DateTime? value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else
                if (value != null || _CustomFields != null)
                UserField.setValue(index, value);
        }

        /// <summary>
        /// Same rule, with 0 as the default.
        /// </summary>
        public void SetUserFieldDouble(int index, Double value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else
                if (value != 0d || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public void SetUserFieldSingle(int index, float value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else
                if (value != 0 || _CustomFields != null)
                UserField.setValue(index, value);
        }

        /// <summary>
        /// Same rule, with false as the default.
        /// </summary>
        public void SetUserFieldBoolean(int index, Boolean value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else
                if (value || _CustomFields != null)
                UserField.setValue(index, value);
        }

        /// <summary>
        /// Same rule, with null and the empty string both treated as default.
        /// </summary>
        public void SetUserFieldString(int index, string value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else
                if (!string.IsNullOrEmpty(value) || _CustomFields != null)
                UserField.setValue(index, value);
        }
        /// <summary>
        /// Uses DCOrder.OrderClassId of the type code rather than ClassId, so user fields are
        /// looked up under the order class.
        /// </summary>
        public int UserFieldTableId()
        {
            return DCOrder.OrderClassId(__DCType());
        }

        /// <summary>
        /// Field definitions are fetched per company and order class; saveFields passes them to
        /// PackFields when a live row exists.
        /// </summary>
        public TableField[] UserFieldDef()
        {
            return TableFieldDataRow.GetFieldDef(_CompanyId, DCOrder.OrderClassId(__DCType()));
        }

        public int GetUserFieldIndex(string Name)
        {
            return TableField.GetUserFieldIndex(_CompanyId, DCOrder.OrderClassId(__DCType()), Name);
        }

        /// <summary>
        /// Goes through UserField, so even a read unpacks the bytes into a row.
        /// </summary>
        public object GetUserField(string Name)
        {
            return TableField.GetUserField(_CompanyId, DCOrder.OrderClassId(__DCType()), UserField, Name);
        }

        /// <summary>
        /// Also forces the row into existence; the boolean result comes from
        /// TableField.SetUserField.
        /// </summary>
        public bool SetUserField(string Name, object value)
        {
            return TableField.SetUserField(_CompanyId, DCOrder.OrderClassId(__DCType()), UserField, Name, value);
        }

        /// <summary>
        /// Assigns through UserField without the default-value check the typed setters make, so it
        /// always creates the row.
        /// </summary>
        public void SetUserFieldIdx(int index, object value)
        {
            UserField[index] = value;
        }

        /// <summary>
        /// Enumerates the field definitions, not the values.
        /// </summary>
        public IEnumerable<UserDefinedField> UserFields { get { return UserFieldDef(); } }
        /// <summary>
        /// Replaces both stores: the new row becomes the live copy and the packed bytes are
        /// dropped, so the next save packs these values.
        /// </summary>
        public void SetUserFields(Object[] Values)
        {
            userFields = new TableFieldDataRow(Values);
            _CustomFields = null;
        }

        /// <summary>
        /// On first access, unpacks _CustomFields into a row and then nulls the bytes, so
        /// afterwards only the row holds the data. The setter installs a row without touching
        /// _CustomFields, and saveFields still prefers the row.
        /// </summary>
        public TableFieldDataRow UserField
        {
            get
            {
                if (userFields == null)
                {
                    userFields = new TableFieldDataRow(_CustomFields, _CompanyId, DCOrder.OrderClassId(__DCType()));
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
        /// Calculate EndDiscount based on a given amount
        /// </summary>
        public double _CalcEndDiscount(double sum)
        {
            // A zero percentage returns 0 without rounding. Otherwise sum times percent over 100
            // is rounded by GLVat.Round with the RoundTo100 flag (bit 8); a sum of 1000 at 2.5%
            // gives 25.
            if (_EndDiscountPct == 0) return 0;
            return GLVat.Round(sum * _EndDiscountPct / 100d, (_Flags & (1 << 3)) != 0);
        }
        /// <summary>
        /// Endiscount for the order
        /// </summary>
        public double _EndDiscount
        {
            // Amounts marked as not discountable are excluded: a line total of 1200 with 200
            // excluded, at 10%, gives 100.
            get { return _CalcEndDiscount(_LineTotal - _NoEndDiscountAmount); }
        }

        /// <summary>
        /// Vat total of this invoice
        /// </summary>
        public double _VatTotal
        {
            // A VatBase of 1000 at 25% gives 250, rounded with the RoundTo100 flag like the other
            // amounts.
            get { return GLVat.Round(_VatBase * _VatPct / 100d, (_Flags & (1 << 3)) != 0); }
        }
        /// <summary>
        /// Vat total of second vat of this invoice
        /// </summary>
        public double _VatTotal2
        {
            get { return GLVat.Round(_VatBase2 * _VatPct2 / 100d, (_Flags & (1 << 3)) != 0); }
        }
        /// <summary>
        /// Vat total of third vat of this invoice
        /// </summary>
        public double _VatTotal3
        {
            get { return GLVat.Round(_VatBase3 * _VatPct3 / 100d, (_Flags & (1 << 3)) != 0); }
        }
        /// <summary>
        /// Withholding
        /// </summary>
        public double _Withholding
        {
            // Based on _NetAmount, which depends on the end discount and, when prices include VAT,
            // also on the VAT totals.
            get { return GLVat.Round(_WithholdingPct * _NetAmount / 100d, (_Flags & (1 << 3)) != 0); }
        }

        public double _NetAmountCur
        {
            get
            {
                // A zero exchange rate counts as 1, so the net amount comes back unchanged apart
                // from rounding to two decimals; 100 at a rate of 7.45 gives 745.
                var cur = _ExchangeRate != 0 ? _ExchangeRate : 1d;
                return Math.Round(_NetAmount * cur, 2);
            }
        }

        /// <summary>
        /// Gross profit.
        /// Notice, only makes sens if costvalue are set
        /// </summary>
        public double _Margin
        {
            get
            {
                // Subtracts _CostValue from the net amount after conversion by the exchange rate.
                return _NetAmountCur - _CostValue;

            }
        }

        public double _Total
        {
            get
            {
                // Bit 4 is PricesInclVat. When it is clear, VAT is added on top: a line total of
                // 1000 with VAT 250 and no discount or withholding gives 1250. When it is set, the
                // line total already includes VAT, so only the discount and withholding are
                // subtracted.
                if ((_Flags & (1 << 2)) == 0)
                    return _LineTotal + _VatTotal + _VatTotal2 + _VatTotal3 - _EndDiscount - _Withholding;
                else
                    return _LineTotal - _EndDiscount - _Withholding;
            }
        }

        public double _NetAmount
        {
            get
            {
                // The reverse view: with prices including VAT, the three VAT totals are taken out,
                // so a line total of 1250 with VAT 250 nets 1000.
                if ((_Flags & (1 << 2)) == 0)
                    return _LineTotal - _EndDiscount;
                else
                    return _LineTotal - _EndDiscount - _VatTotal - _VatTotal2 - _VatTotal3;
            }
        }

        public DCInvoice() { }

        /// <summary>
        /// The setter takes effect only while the id is still 0. SetMaster, loadFields and
        /// saveFields write _CompanyId directly and can overwrite it.
        /// </summary>
        public int CompanyId
        {
            get { return _CompanyId; }
            set { if (_CompanyId == 0) _CompanyId = value; }
        }
        public int RowId { get { return _RowId; } set { _RowId = value; } }
        internal byte[] CustomFields
        {
            get { return _CustomFields; }
        }

        /// <summary>
        /// Replaces the whole flag word, including the read-only flags that have no setter of their
        /// own.
        /// </summary>
        public void SetFlags(short flags)
        {
            _Flags = flags;
        }

        /// <summary>
        /// Checks the code against the three VAT slots in order and returns the percentage of the
        /// first match; a null code or no match gives 0.
        /// </summary>
        public double GetVatPct(string vat)
        {
            if (vat != null)
            {
                if (vat == _Vat)
                    return _VatPct;
                if (vat == _Vat2)
                    return _VatPct2;
                if (vat == _Vat3)
                    return _VatPct3;
            }

            return 0;
        }

        /// <summary>
        /// Prefers the alphanumeric number; otherwise formats _InvoiceNumber with
        /// NumberConvert.ToStringNull.
        /// </summary>
        public string InvoiceNum { get { return _InvoiceAN ?? NumberConvert.ToStringNull(_InvoiceNumber); } }

        /// <summary>
        /// Stores the numeric part in _InvoiceNumber. The original text is kept in _InvoiceAN only
        /// when GetOnlyNumbers sets keepText; otherwise _InvoiceAN is cleared, so InvoiceNum falls
        /// back to the number.
        /// </summary>
        public void SetInvoice(string Invoice)
        {
            _InvoiceNumber = NumberConvert.GetOnlyNumbers(Invoice, out bool keepText);
            if (keepText)
            {
                _InvoiceAN = Invoice;
                return;
            }
            _InvoiceAN = null;
        }
    }
}
