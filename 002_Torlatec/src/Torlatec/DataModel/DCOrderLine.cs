/*
 * Base type for order lines of several order kinds; each subclass's __DCType selects ClassId for
 * streaming and OrderLineClassId for user-field tables. SetMaster copies order ids, date, currency
 * and the rounding bit from a parent order or sibling line. saveFields builds a 64-bit presence
 * mask, writes it, then writes only flagged fields in a fixed order that loadFields reads back,
 * resetting absent fields to defaults. Currency and rate are written only when they change from
 * the previous line on the same writer, so lines must be read in write order. _Amount and
 * _SalesValue derive totals.
 */
namespace Torlatec.DataModel
{
    using System;
    using Torlatec.Common;
    using Torlatec.Common.Attributes;
    using DataAnnotations = System.ComponentModel.DataAnnotations;
    using Serialization = System.Xml.Serialization;
    using static Torlatec.Script.parser;
    using System.Collections.Generic;

    public abstract class DCOrderLine: ITableFieldData, TorlatecStreamableEntity, ObjectWithUserDefinedFields
    {
        private TableFieldDataRow userFields;
        /// <summary>
        /// Copied from the parent order in SetMaster and written for every line, just before the
        /// user fields.
        /// </summary>
        public int _OrderNumber;
        public StorageRegister StorageMove;
        private const byte _DCType = 0;
        private int _CompanyId;
        /// <summary>
        /// _RowId identifies the line within its order, _OrderRowId. Together with _CompanyId,
        /// these are what Equals compares for saved lines, and _MarkingId packs the two row ids
        /// into one value.
        /// </summary>
        protected internal int _RowId;
        protected internal int _OrderRowId;
        public byte _Week;
        public DateTime _Date;
        public DateTime _ExpectedDate;
        public DateTime _UpdatedAt;
        /// <summary>
        /// Bit layout: 1 for _DoInvoice, 2 for _OnAccountInvoice, 4 for _Subtotal, 8 for
        /// _RoundTo100, 16 for _IgnoreBlocked, 32 for _ReportAsFinished, 64 for
        /// _ReportAsFinishedDeep and 128 for _SerieBatchMarked. The whole byte is streamed for
        /// every line.
        /// </summary>
        public byte _Flags;
        /// <summary>
        /// ItemUnit.None is not written, and loadFields restores None when the unit bit is clear.
        /// </summary>
        public ItemUnit _Unit;

        public string _Item;
        /// <summary>
        /// Whole values are streamed as integers from version 10. A fractional value saved with
        /// version 9 is narrowed to float.
        /// </summary>
        public double _LineNumber;
        public double _Qty;
        public double _QtyNow;
        public double _QtyDelivered;
        public double _QtyInvoiced;
        public double _Price;
        public double _CostPrice;
        public double _AmountEntered;
        public double _DiscountPct;
        public double _Discount;
        public double _SalesPrice;
        public string _Text;
        public string _EAN;
        public string _SerieBatch;
        public string _ReferenceNumber;
        public string _Note;
        /// <summary>
        /// Streamed scaled by 1,000,000 and truncated, so six decimals survive; for example,
        /// 7.45678912 is stored as 7456789 and reads back as 7.456789.
        /// </summary>
        public double _ExchangeRate;
        
        public string _Vat;
        public string _Project;
        public string _PrCategory;
        public string _Employee;

        public string _PostingAccount;
        public string _Task;
        public string _PurchaseAccount;
        public string _WorkSpace;

        public string _Variant1;
        public string _Variant2;
        public string _Variant3;
        public string _Variant4;
        public string _Variant5;
        public string _Warehouse;
        public string _Location;
        /// <summary>
        /// Written as one byte for every line, whatever the mask holds.
        /// </summary>
        public StorageRegister _Storage;

        public string _Dim1;
        public string _Dim2;
        public string _Dim3;
        public string _Dim4;
        public string _Dim5;

        /// <summary>
        /// Both references are streamed only from version 12.
        /// </summary>
        internal long _OrderRefLine;
        internal long _CostRefTrans;

        /// <summary>
        /// Set from the master in SetMaster. It is streamed only when it differs from the currency
        /// of the previous line written.
        /// </summary>
        public Currencies _Currency;
        /// <summary>
        /// Packed user-field bytes. UserField clears them once it unpacks them, and SetUserFields
        /// clears them when it replaces the row.
        /// </summary>
        private byte[] _CustomFields;

        /// <summary>
        /// True once either the order row id or the order number is non-zero, as SetMaster leaves
        /// them for a DCOrder master.
        /// </summary>
        public bool MasterIsSet()
        { 
            return (_OrderRowId != 0 || _OrderNumber != 0);
        }

        /// <summary>
        /// MasterEntity must not be null, because CompanyId is read before any type check. A master
        /// that is neither a DCOrder nor a DCOrderLine contributes only its company.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            if (MasterEntity is DCOrder)
            {
                var or = (DCOrder)MasterEntity;
                _OrderRowId = or.RowId;
                // Zeroing _RowId makes the line count as unsaved in Equals and GetHashCode.
                _RowId = 0;
                // The order's delivery date is only a default, and a date already set on the line
                // is kept.
                if (_Date == System.DateTime.MinValue)
                    _Date = or._DeliveryDate;
                _OrderNumber = or._OrderNumber;
                _Currency = or._Currency;
                // Bit 8 feeds the rounding in _Amount. It is set for a currency without decimals,
                // or, when the order has no currency, if the company rounds to 100. A missing
                // company clears it.
                if (_Currency != 0)
                {
                    if (CurrencyUtil.HasDecimals((byte)_Currency))
                        _Flags &= unchecked((byte)~8);
                    else
                        _Flags |= 8;
                }
                else
                {
                    var comp = Company.Get(_CompanyId);
                    if (comp != null && comp.RoundTo100)
                        _Flags |= 8;
                    else
                        _Flags &= unchecked((byte)~8);
                }
            }
            else if (MasterEntity is DCOrderLine)
            {
                // A sibling line passes on its order ids, its date (only if this line has none),
                // its currency and its rounding bit. Unlike the DCOrder case, _RowId is kept.
                var l = (DCOrderLine)MasterEntity;
                _OrderRowId = l._OrderRowId;
                _OrderNumber = l._OrderNumber;
                if (!Streaming.HasValue(_Date))
                    _Date = l._Date;
                _Currency = l._Currency;
                if ((l._Flags & 8) != 0)
                    _Flags |= 8;
                else
                    _Flags &= unchecked((byte)~8);
            }
        }

        /// <summary>
        /// Order row id in the high 32 bits and line row id in the low bits; for example, order row
        /// 3 and line row 7 give (3 &lt;&lt; 32) + 7 = 12884901895.
        /// </summary>
        public long _MarkingId
        {
            get
            {
                return ((long)_OrderRowId << 32) + _RowId;
            }
        }

        public bool _DoInvoice
        {
            get
            {
                return (_Flags & 1) != 0;
            }
            set
            {
                // The flag setters OR the bit in and clear it with XOR only when it is set, which
                // has the same effect as masking it out. No other bit changes.
                if (value) _Flags |= 1;
                else if ((_Flags & 1) != 0) _Flags ^= 1;
            }
        }

        public bool _OnAccountInvoice
        {
            get
            {
                return (_Flags & 2) != 0;
            }
            set
            {
                if (value) _Flags |= 2;
                else if ((_Flags & 2) != 0) _Flags ^= 2;
            }
        }

        public bool _Subtotal
        {
            get
            {
                return (_Flags & 4) != 0;
            }
            set
            {
                if (value) _Flags |= 4;
                else if ((_Flags & 4) != 0) _Flags ^= 4;
            }
        }

        /// <summary>
        /// Read-only here; only SetMaster changes bit 8.
        /// </summary>
        public bool _RoundTo100
        {
            get
            {
                return (_Flags & 8) != 0;
            }
        }

        public bool _IgnoreBlocked
        {
            get
            {
                return (_Flags & 16) != 0;
            }
            set
            {
                if (value) _Flags |= 16;
                else if ((_Flags & 16) != 0) _Flags ^= 16;
            }
        }

        public bool _ReportAsFinished
        {
            get
            {
                return (_Flags & 32) != 0;
            }
            set
            {
                if (value) _Flags |= 32;
                else if ((_Flags & 32) != 0) _Flags ^= 32;
            }
        }

        public bool _ReportAsFinishedDeep
        {
            get
            {
                return (_Flags & 64) != 0;
            }
            set
            {
                if (value) _Flags |= 64;
                else if ((_Flags & 64) != 0) _Flags ^= 64;
            }
        }

        public bool _SerieBatchMarked
        {
            get
            {
                return (_Flags & 128) != 0;
            }
            set
            {
                if (value) _Flags |= 128;
                else if ((_Flags & 128) != 0) _Flags ^= 128;
            }
        }

        /// <summary>
        /// The base returns 0, and each concrete line type overrides it. ClassId and
        /// OrderLineClassId both switch on this value.
        /// </summary>
        public virtual byte __DCType()
        {
            return _DCType;
        }

        public OrderType Ordertype
        {
            // The type code is cast straight to OrderType, with no mapping in between.
            get { return (OrderType)__DCType(); }
        }

        public override bool Equals(object obj)
        {
            var b = obj as DCOrderLine;
            if (b != null)
            {
                // When either line has a row id, equality is row id, order row id and company
                // alone, whatever the other fields hold. An argument that is not a DCOrderLine is
                // never equal.
                if (b._RowId != 0 || _RowId != 0)
                    return (b._RowId == _RowId && b._OrderRowId == _OrderRowId && b._CompanyId == _CompanyId);

                return (_LineNumber == b._LineNumber && _Flags == b._Flags && _Qty == b._Qty && _Price == b._Price && _QtyNow == b._QtyNow && _DiscountPct == b._DiscountPct && _Discount == b._Discount
                        && _CompanyId == b._CompanyId && _Item == b._Item && _Warehouse == b._Warehouse && _Location == b._Location && _Employee == b._Employee && _PrCategory == b._PrCategory
                        && _Variant1 == b._Variant1 && _Variant2 == b._Variant2 && _Variant3 == b._Variant3 && _Variant4 == b._Variant4 && _Variant5 == b._Variant5 && _Text == b._Text
                        && base.Equals(obj));
            }
            return false;
        }

        /// <summary>
        /// For example, order row 4, row 2 and company 10 give (4 + 1) * 2 * 10 = 100. Every line
        /// with row id 0 hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            return (_OrderRowId + 1) * _RowId * _CompanyId;
        }

        /// <summary>
        /// Maps the client API level to a stream format. Below 58 gives 9, 58 gives 10, 59 to 66
        /// gives 11, 67 to 69 gives 12, 70 to 76 gives 13, 77 to 80 gives 14, and 81 or above gives
        /// 15.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 81)
            {
                if (ClientAPIVersion < 77)
                {
                    if (ClientAPIVersion < 70)
                    {
                        if (ClientAPIVersion < 67)
                        {
                            if (ClientAPIVersion < 59)
                            {
                                if (ClientAPIVersion < 58)
                                    return 9;
                                return 10;
                            }
                            return 11;
                        }
                        return 12;
                    }
                    return 13;
                }
                return 14;
            }
            return 15;
        }

        /// <summary>
        /// Stream class id per line kind. Codes 4 and 8 share 206, and any code not listed,
        /// including 0, falls back to 74.
        /// </summary>
        public int ClassId()
        {
            switch (__DCType())
            {
                case 1: return 74;
                case 2: return 75;
                case 3: return 76;
                case 4:
                case 8: return 206;
                case 6: return 209;
                default: return 74;
            }
        }

        /// <summary>
        /// Table id for user-field definitions. It differs from ClassId for codes 3 and 6, which
        /// share 74 with code 1 here, and an unknown code gives 0 instead of 74. For example, a
        /// DebtorOfferLine streams as 76 but takes its user fields from table 74.
        /// </summary>
        public static int OrderLineClassId(byte DCType)
        {
            switch (DCType)
            {
                case 1: 
                case 3: return 74;
                case 2: return 75;
                case 4:
                case 8: return 206;
                case 6: return 74;
                default: return 0;
            }
        }

        /// <summary>
        /// A first pass sets one mask bit for each field that has a value. A second pass writes the
        /// mask, a fixed header, then each flagged field in the order loadFields expects.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            long mask = 0;
            long currencyExchangeRateMask = 0;
            // From version 11, quantity, cost price and price each have two bits: one for a
            // fractional value and one for a whole value. For example, Price 12.5 sets 0x20000000
            // and is written as money 12500, while Price 12 sets 0x04 and is written as 12.
            if (SaveVersion >= 11)
            {
                if (_Qty != 0d)
                {
                    if (StreamingManager.HasDecimals(_Qty)) mask |= 0x00000001;
                    else mask |= 0x80000000;
                }

                if (Streaming.HasValue(_CostPrice))
                {
                    if (StreamingManager.HasDecimals(_CostPrice)) mask |= 0x40000000;
                    else mask |= 0x02;
                }

                if (_Price != 0d)
                {
                    if (StreamingManager.HasDecimals(_Price)) mask |= 0x20000000;
                    else mask |= 0x04;
                }
            }
            else
            {
                if (_Qty != 0d) mask |= 0x01;
                if (Streaming.HasValue(_CostPrice)) mask |= 0x02;
                if (_Price != 0d) mask |= 0x04;
            }

            if (Streaming.HasValue(_DiscountPct))
                mask |= 0x08;
            if (!string.IsNullOrEmpty(_Warehouse))
                mask |= 0x10;
            // Variants are streamed only for a line that has an item. Otherwise none are written,
            // and loadFields sets all five to null.
            if (_Variant1 != null || _Variant2 != null || _Variant3 != null || _Variant4 != null || _Variant5 != null)
            {
                if (!string.IsNullOrEmpty(_Item))
                    mask |= 0x20;
            }
            if (Streaming.HasValue(_QtyNow))
                mask |= 0x40;

            // Either an unpacked row or raw bytes counts as having user fields.
            if (userFields != null || _CustomFields != null)
                mask |= 0x80;
            if (Streaming.HasValue(_AmountEntered))
                mask |= 0x100;
            if (_Project != null)
                mask |= 0x200;
            if (_PrCategory != null)
                mask |= 0x400;
            if (_Vat != null)
                mask |= 0x800;
            if (_Unit != ItemUnit.None)
                mask |= 0x1000;
            // The writer's i1 holds the currency of the previous line written. Only a change sets
            // 0x2000 and stores the new currency there; the rate is scaled and truncated, so
            // 7.4567 becomes 7456700.
            if ((byte)_Currency != w.i1)
            {
                w.i1 = (byte)_Currency;
                currencyExchangeRateMask = (long)(_ExchangeRate * 1000000);
                mask |= 0x2000;
            }
            if (_PostingAccount != null)
                mask |= 0x4000;
            if (Streaming.HasValue(_Date))
                mask |= 0x8000;
            if (Streaming.HasValue(_Week))
                mask |= 0x10000;
            if (_Employee != null)
                mask |= 0x20000;
            if (_EAN != null)
                mask |= 0x40000;
            if (_SerieBatch != null)
                mask |= 0x80000;
            if (_Dim1 != null)
                mask |= 0x100000;
            if (_Dim2 != null)
                mask |= 0x200000;
            if (_Dim3 != null)
                mask |= 0x400000;
            if (_Dim4 != null)
                mask |= 0x800000;
            if (_Dim5 != null)
                mask |= 0x1000000;
            if (_Note != null)
                mask |= 0x2000000;
            if (Streaming.HasValue(_QtyDelivered))
                mask |= 0x4000000;
            if (Streaming.HasValue(_ExpectedDate))
                mask |= 0x8000000;
            // A whole line number such as 10 is flagged for integer storage, but only from version
            // 10 on.
            if (!StreamingManager.HasDecimals(_LineNumber) && SaveVersion >= 10)
            {
                mask |= 0x10000000;
            }


            // Bits from 0x100000000 upward exist only from version 12, and the discount and task
            // bits also need version 14.
            if (SaveVersion >= 12)
            {
                if (Streaming.HasValue(_QtyInvoiced))
                    mask |= 0x100000000;

                if (_ReferenceNumber != null)
                    mask |= 0x200000000;
                if (Streaming.HasValue(_OrderRefLine))
                    mask |= 0x400000000;

                if (Streaming.HasValue(_CostRefTrans))
                    mask |= 0x800000000;

                if (Streaming.HasValue(_Discount) && SaveVersion >= 14)
                    mask |= 0x1000000000;

                // The task bit also needs a project, because the task is written inside the
                // project block.
                if (_Project != null && _Task != null && SaveVersion >= 14)
                    mask |= 0x2000000000;

                if (_PurchaseAccount != null)
                    mask |= 0x4000000000;

                if (Streaming.HasValue(_SalesPrice))
                    mask |= 0x8000000000;

                if (_WorkSpace != null)
                    mask |= 0x10000000000;
            }
            // The order row id, row id, UpdatedAt (version 15 on) and flags follow the mask for
            // every line.
            w.writeNum(mask);
            w.writeNum(_OrderRowId);
            w.writeNum(_RowId);
            if (SaveVersion >= 15)
                Streaming.writeSmallDateTime(_UpdatedAt, w);
            w.writeByte(_Flags);

            // Line number form: an integer if flagged, otherwise a double chosen by version. That
            // is a StreamingManager double from 14, a plain double from 10, and a float before 10.
            if ((mask & 0x10000000) != 0)
            {
                w.writeNum((long)_LineNumber);
            }
            else if (SaveVersion >= 14)
                StreamingManager.writeDouble(_LineNumber, w);
            else if (SaveVersion >= 10)
                w.write(_LineNumber);
            else
                w.write((float)_LineNumber);

            // With neither quantity bit set nothing is written, and loadFields restores 0.
            if ((mask & 0x01) != 0)
            {
                w.write(_Qty);
            }
            else if ((mask & 0x80000000) != 0)
            {
                w.writeNum((long)_Qty);
            }

            if ((mask & 0x04) != 0)
            {
                Streaming.writeMoney(_Price, w);
            }
            else if ((mask & 0x20000000) != 0)
            {
                Streaming.writeMoney(_Price * 1000, w);
            }

            if ((mask & 0x02) != 0)
            {
                Streaming.writeMoney(_CostPrice, w);
            }
            else if ((mask & 0x40000000) != 0)
            {
                Streaming.writeMoney(_CostPrice * 1000, w);
            }

            // Text, and further on Item, Storage and OrderNumber, are written for every line
            // regardless of the mask.
            w.write(_Text);

            if ((mask & 0x40000) != 0)
                w.writeNotNullStr(_EAN);

            if ((mask & 0x80000) != 0)
                w.writeNotNullStr(_SerieBatch);

            if ((mask & 0x2000000) != 0)
                w.writeNotNullStr(_Note);

            if ((mask & 0x200000000) != 0)
                w.writeNotNullStr(_ReferenceNumber);

            if ((mask & 0x400000000) != 0)
                w.writeNum(_OrderRefLine);

            if ((mask & 0x800000000) != 0)
                w.writeNum(_CostRefTrans);

            if ((mask & 0x08) != 0)
            {
                Streaming.writeMoneyNotNull(_DiscountPct, w);
            }

            if ((mask & 0x100) != 0)
            {
                Streaming.writeMoneyNotNull(_AmountEntered, w);
            }

            if ((mask & 0x1000000000) != 0)
            {
                Streaming.writeMoneyNotNull(_Discount, w);
            }

            if ((mask & 0x8000000000) != 0)
            {
                Streaming.writeMoneyNotNull(_SalesPrice, w);
            }

            if ((mask & 0x8000) != 0)
            {
                Streaming.writeSmallDate(_Date, w);
            }

            if ((mask & 0x8000000) != 0)
            {
                Streaming.writeSmallDate(_ExpectedDate, w);
            }

            if ((mask & 0x10000) != 0)
            {
                w.writeByte(_Week);
            }

            if ((mask & 0x1000) != 0)
            {
                w.writeByte((byte)_Unit);
            }

            if ((mask & 0x40) != 0)
                w.write(_QtyNow);

            if ((mask & 0x4000000) != 0)
                w.write(_QtyDelivered);

            if ((mask & 0x100000000) != 0)
                w.write(_QtyInvoiced);

            w.write(_Item);

            // Warehouse and location travel together, so a location on a line without a non-empty
            // warehouse is not saved.
            if ((mask & 0x10) != 0)
            {
                w.write(_Warehouse);
                w.write(_Location);
            }

            w.writeByte((byte)_Storage);

            // Only the variants up to the last non-null one are written, preceded by their count.
            // For example, with only _Variant1 and _Variant3 set, the count is 3, and _Variant2 is
            // written as null in between. Before version 14 exactly two variants are written, with
            // no count.
            if ((mask & 0x20) != 0)
            {
                int c;
                if (_Variant5 != null) c = 5;
                else if (_Variant4 != null) c = 4;
                else if (_Variant3 != null) c = 3;
                else if (_Variant2 != null) c = 2;
                else if (_Variant1 != null) c = 1;
                else c = 0;
                if (SaveVersion < 14)
                    c = 2;
                else
                    w.writeByte(((byte)c));
                if (c >= 1)
                {
                    Streaming.writeString(_Variant1, w);
                    if (c >= 2)
                    {
                        Streaming.writeString(_Variant2, w);
                        if (c >= 3)
                        {
                            Streaming.writeString(_Variant3, w);
                            if (c >= 4)
                            {
                                Streaming.writeString(_Variant4, w);
                                if (c >= 5)
                                {
                                    Streaming.writeString(_Variant5, w);
                                }
                            }
                        }
                    }
                }
            }

            if ((mask & 0x200) != 0)
            {
                // The task is written only after the project it is nested under.
                w.writeNotNullStr(_Project);
                if ((mask & 0x2000000000) != 0)
                    w.writeNotNullStr(_Task);
            }

            if ((mask & 0x4000000000) != 0)
                w.writeNotNullStr(_PurchaseAccount);

            if ((mask & 0x400) != 0)
            {
                w.writeNotNullStr(_PrCategory);
            }

            if ((mask & 0x800) != 0)
            {
                w.writeNotNullStr(_Vat);
            }

            if ((mask & 0x4000) != 0)
                w.writeNotNullStr(_PostingAccount);

            if ((mask & 0x20000) != 0)
                w.writeNotNullStr(_Employee);

            if ((mask & 0x100000) != 0)
                w.writeNotNullStr(_Dim1);

            if ((mask & 0x200000) != 0)
                w.writeNotNullStr(_Dim2);

            if ((mask & 0x400000) != 0)
                w.writeNotNullStr(_Dim3);

            if ((mask & 0x800000) != 0)
                w.writeNotNullStr(_Dim4);

            if ((mask & 0x1000000) != 0)
                w.writeNotNullStr(_Dim5);

            if ((mask & 0x10000000000) != 0)
                w.writeNotNullStr(_WorkSpace);

            // The currency byte and the scaled rate appear only when the currency changes.
            // loadFields copies them into the reader's i1 and r1 for this line and the lines that
            // follow.
            if ((mask & 0x2000) != 0)
            {
                w.writeByte((byte)_Currency);
                StreamingManager.writeNum(currencyExchangeRateMask, w);
            }

            w.writeNum(_OrderNumber);

            if ((mask & 0x80) != 0)
            {
                if (userFields != null)
                {
                    // The company is taken from the writer before packing, so the definitions come
                    // from the writer's company.
                    _CompanyId = w.CompanyId;
                    var sm = userFields.PackFieldsInStreamingManager(UserFieldDef());
                    if (sm != null)
                    {
                        w.writeBytes(sm);
                        sm.Release();
                    }
                    else
                        w.writeByte0();
                }
                else
                    Streaming.writeBytes(_CustomFields, w);
            }
        }

        /// <summary>
        /// Reads exactly the sequence saveFields writes. Versions outside 9 to 15 go to
        /// VersionException.Exit first.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            const int MinSupported = 9;
            const int MaxSupported = 15;
            if ((SavedWithVersion < MinSupported) || (SavedWithVersion > MaxSupported))
            {
                VersionException.Exit(this, SavedWithVersion);
            }


            var mask = r.readNum();
            // The company comes from the reader, not from the stream.
            _CompanyId = r.CompanyId;
            _OrderRowId = (int)r.readNum();
            _RowId = (int)r.readNum();
            if (SavedWithVersion >= 15)
                _UpdatedAt = Streaming.readSmallDateTime(r);
            _Flags = r.readByte();

            // Uses the same line-number forms as saveFields, chosen by the mask bit and then by
            // the saved version.
            if ((mask & 0x10000000) != 0)
            {
                _LineNumber = (double)r.readNum();
            }
            else if (SavedWithVersion >= 14)
                _LineNumber = StreamingManager.readDouble(r);
            else if (SavedWithVersion >= 10)
                _LineNumber = r.readDouble();
            else
                _LineNumber = r.readSingle();

            if ((mask & 0x01) != 0)
            {
                _Qty = r.readDouble();
            }
            else if ((mask & 0x80000000) != 0)
            {
                _Qty = (double)r.readNum();
            }
            else
            {
                _Qty = 0d;
            }

            if ((mask & 0x04) != 0)
            {
                _Price = Streaming.readMoney(r);
            }
            else if ((mask & 0x20000000) != 0)
            {
                _Price = Streaming.readMoney(r, 1000);
            }
            else
            {
                _Price = 0d;
            }

            if ((mask & 0x02) != 0)
            {
                _CostPrice = Streaming.readMoney(r);
            }
            else if ((mask & 0x40000000) != 0)
            {
                _CostPrice = Streaming.readMoney(r, 1000);
            }
            else
            {
                _CostPrice = 0d;
            }

            // Optional fields are reset to defaults before reading. A clear bit leaves nothing in
            // the stream, so without this reset a reused object would keep its old values.
            _EAN = null;
            _SerieBatch = null;
            _Note = null;
            _ReferenceNumber = null;
            _OrderRefLine = 0;
            _CostRefTrans = 0;
            _DiscountPct = 0d;
            _AmountEntered = 0d;
            _Discount = 0d;
            _SalesPrice = 0d;
            _Date = DateTime.MinValue;
            _ExpectedDate = DateTime.MinValue;
            _Week = 0;

            // Text is always present in the stream.
            _Text = Streaming.readStringClientOrg(r, _Text, 1000);

            if ((mask & 0x40000) != 0)
                _EAN = Streaming.readStringClientOrg(r, _EAN, 20);

            if ((mask & 0x80000) != 0)
                _SerieBatch = Streaming.readStringClientOrg(r, _SerieBatch, 40);

            if ((mask & 0x2000000) != 0)
                _Note = Streaming.readStringClientOrg(r, _Note, 1000);

            if ((mask & 0x200000000) != 0)
                _ReferenceNumber = Streaming.readStringClientOrg(r, _ReferenceNumber, 20);

            if ((mask & 0x400000000) != 0)
                _OrderRefLine = r.readNum();

            if ((mask & 0x800000000) != 0)
                _CostRefTrans = r.readNum();

            if ((mask & 0x08) != 0)
            {
                _DiscountPct = Streaming.readMoney16(r);
            }

            if ((mask & 0x100) != 0)
            {
                _AmountEntered = Streaming.readMoney(r);
            }

            if ((mask & 0x1000000000) != 0)
            {
                _Discount = Streaming.readMoney32(r);
            }

            if ((mask & 0x8000000000) != 0)
            {
                _SalesPrice = Streaming.readMoney32(r);
            }

            if ((mask & 0x8000) != 0)
            {
                _Date = Streaming.readSmallDate(r);
            }

            if ((mask & 0x8000000) != 0)
            {
                _ExpectedDate = Streaming.readSmallDate(r);
            }

            if ((mask & 0x10000) != 0)
            {
                _Week = r.readByte();
            }

            if ((mask & 0x1000) != 0)
            {
                _Unit = (ItemUnit)r.readByte();
            }
            else
            {
                _Unit = ItemUnit.None;
            }

            if ((mask & 0x40) != 0)
                _QtyNow = r.readDouble();
            else
                _QtyNow = 0d;

            if ((mask & 0x4000000) != 0)
                _QtyDelivered = r.readDouble();
            else
                _QtyDelivered = 0d;

            if ((mask & 0x100000000) != 0)
                _QtyInvoiced = r.readDouble();
            else
                _QtyInvoiced = 0d;

            // The item key is read for every line. A null warehouse key also clears the location.
            _Item = Streaming.ReadKeyStr(r, typeof(InvItem));
            if ((mask & 0x10) != 0)
            {
                _Warehouse = Streaming.ReadKeyStr(r, typeof(InvWarehouse));
                _Location = r.readString(_Location);
                if (_Warehouse == null)
                    _Location = null;
            }
            else
                _Warehouse = _Location = null;

            // Storage is always present, as one byte.
            _Storage = (StorageRegister)r.readByte();


            if ((mask & 0x20) != 0)
            {
                int c;
                // Version 14 streams carry the variant count, and older ones always hold two.
                // Variants beyond the count are set to null.
                if (SavedWithVersion >= 14)
                    c = r.readByte();
                else
                    c = 2;
                if (c >= 1)
                {
                    _Variant1 = Streaming.ReadKeyStr(r, typeof(InvVariant1));
                }
                else _Variant1 = null;
                if (c >= 2)
                {
                    _Variant2 = Streaming.ReadKeyStr(r, typeof(InvVariant2));
                }
                else _Variant2 = null;
                if (c >= 3)
                {
                    _Variant3 = Streaming.ReadKeyStr(r, typeof(InvVariant3));
                }
                else _Variant3 = null;
                if (c >= 4)
                {
                    _Variant4 = Streaming.ReadKeyStr(r, typeof(InvVariant4));
                }
                else _Variant4 = null;
                if (c >= 5)
                {
                    _Variant5 = Streaming.ReadKeyStr(r, typeof(InvVariant5));
                }
                else _Variant5 = null;
            }
            else _Variant1 = _Variant2 = _Variant3 = _Variant4 = _Variant5 = null;


            // The task is read only inside a project block, so without a project both are null.
            if ((mask & 0x200) != 0)
            {
                _Project = Streaming.ReadKeyStr(r, typeof(Project));
                if ((mask & 0x2000000000) != 0)
                    _Task = Streaming.readStringClientOrg(r, _Task, 20);
                else
                    _Task = null;
            }
            else
                _Project = _Task = null;

            if ((mask & 0x4000000000) != 0)
                _PurchaseAccount = Streaming.ReadKeyStr(r, typeof(Creditor));
            else
                _PurchaseAccount = null;

            if ((mask & 0x400) != 0)
            {
                _PrCategory = Streaming.ReadKeyStr(r, typeof(PrCategory));
            }
            else _PrCategory = null;

            if ((mask & 0x800) != 0)
            {
                _Vat = Streaming.ReadKeyStr(r, typeof(GLVat));
            }
            else _Vat = null;

            if ((mask & 0x4000) != 0)
                _PostingAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
            else
                _PostingAccount = null;

            if ((mask & 0x20000) != 0)
                _Employee = Streaming.ReadKeyStr(r, typeof(Employee));
            else
                _Employee = null;

            if ((mask & 0x100000) != 0)
                _Dim1 = Streaming.ReadKeyStr(r, typeof(GLDimType1));
            else
                _Dim1 = null;

            if ((mask & 0x200000) != 0)
                _Dim2 = Streaming.ReadKeyStr(r, typeof(GLDimType2));
            else
                _Dim2 = null;

            if ((mask & 0x400000) != 0)
                _Dim3 = Streaming.ReadKeyStr(r, typeof(GLDimType3));
            else
                _Dim3 = null;

            if ((mask & 0x800000) != 0)
                _Dim4 = Streaming.ReadKeyStr(r, typeof(GLDimType4));
            else
                _Dim4 = null;

            if ((mask & 0x1000000) != 0)
                _Dim5 = Streaming.ReadKeyStr(r, typeof(GLDimType5));
            else
                _Dim5 = null;

            if ((mask & 0x10000000000) != 0)
                _WorkSpace = Streaming.ReadKeyStr(r, typeof(PrWorkSpace));
            else
                _WorkSpace = null;

            // A currency change updates the reader's running currency and rate, with the rate
            // unscaled, so 7456700 becomes 7.4567.
            if ((mask & 0x2000) != 0)
            {
                r.i1 = r.readByte();
                r.r1 = (double)StreamingManager.readNum(r) / 1000000d;
            }

            // Without bit 0x2000 the line takes the reader's current values, those of the last
            // line that carried a currency. Lines must therefore be read in the order they were
            // written.
            _Currency = (Currencies)r.i1;
            _ExchangeRate = r.r1;
            _OrderNumber = (int)r.readNum();
            // The raw user-field bytes are kept. A row that was already unpacked is discarded
            // unless the bytes are unchanged on a non-internal stream. In that case the
            // previously unpacked values remain.
            if ((mask & 0x80) != 0)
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

        /// <summary>
        /// Reading through UserField unpacks the raw bytes and clears _CustomFields as a side
        /// effect. With neither bytes nor a row it returns null.
        /// </summary>
        public object GetUserFieldIdx(int index)
        {
            if (userFields != null)
                return userFields[index];
            else if (_CustomFields != null)
                return UserField[index];
            else
                return null;
        }

        /// <summary>
        /// Each typed getter passes the helper null when there are no user fields, so a plain read
        /// never creates a row.
        /// </summary>
        public long GetUserFieldInt64(int index)
        {
            return TableFieldDataRowBase._getInt64(userFields ?? ((_CustomFields != null) ? UserField : null), index);
        }

        public DateTime GetUserFieldDateTime(int index)
        {
            return TableFieldDataRowBase._getDateTime(userFields ?? ((_CustomFields != null) ? UserField : null), index);
        }

        public DateTime? GetUserFieldDateTimeNull(int index)
        {
            return TableFieldDataRowBase._getDateTimeNull(userFields ?? ((_CustomFields != null) ? UserField : null), index);
        }

        public double GetUserFieldDouble(int index)
        {
            return TableFieldDataRowBase._getDouble(userFields ?? ((_CustomFields != null) ? UserField : null), index);
        }

        public float GetUserFieldSingle(int index)
        {
            return TableFieldDataRowBase._getSingle(userFields ?? ((_CustomFields != null) ? UserField : null), index);
        }

        public bool GetUserFieldBoolean(int index)
        {
            return TableFieldDataRowBase._getBoolean(userFields ?? ((_CustomFields != null) ? UserField : null), index);
        }

        public string GetUserFieldString(int index)
        {
            return TableFieldDataRowBase._getString(userFields ?? ((_CustomFields != null) ? UserField : null), index);
        }

        /// <summary>
        /// The name overloads, both getters and setters, resolve the index through
        /// GetUserFieldIndex, which uses OrderLineClassId, then call the index overload.
        /// </summary>
        public long GetUserFieldInt64(string Name)
        { return GetUserFieldInt64(GetUserFieldIndex(Name)); }

        public DateTime GetUserFieldDateTime(string Name)
        { return GetUserFieldDateTime(GetUserFieldIndex(Name)); }

        public DateTime? GetUserFieldDateTimeNull(string Name)
        { return GetUserFieldDateTimeNull(GetUserFieldIndex(Name)); }

        public double GetUserFieldDouble(string Name)
        { return GetUserFieldDouble(GetUserFieldIndex(Name)); }

        public float GetUserFieldSingle(string Name)
        { return GetUserFieldSingle(GetUserFieldIndex(Name)); }

        public bool GetUserFieldBoolean(string Name)
        { return GetUserFieldBoolean(GetUserFieldIndex(Name)); }

        public string GetUserFieldString(string Name)
        { return GetUserFieldString(GetUserFieldIndex(Name)); }

        public void SetUserFieldInt64(string Name, long value)
        { SetUserFieldInt64(GetUserFieldIndex(Name), value); }

        public void SetUserFieldDateTime(string Name, DateTime value)
        { SetUserFieldDateTime(GetUserFieldIndex(Name), value); }

        public void SetUserFieldDateTimeNull(string Name, DateTime? value)
        { SetUserFieldDateTimeNull(GetUserFieldIndex(Name), value); }

        public void SetUserFieldDouble(string Name, double value)
        { SetUserFieldDouble(GetUserFieldIndex(Name), value); }

        public void SetUserFieldSingle(string Name, float value)
        { SetUserFieldSingle(GetUserFieldIndex(Name), value); }

        public void SetUserFieldBoolean(string Name, bool value)
        { SetUserFieldBoolean(GetUserFieldIndex(Name), value); }

        public void SetUserFieldString(string Name, string value)
        { SetUserFieldString(GetUserFieldIndex(Name), value); }

        /// <summary>
        /// With no row and no raw bytes, a default value (0, DateTime.MinValue, null, 0d, 0f, false
        /// or an empty string in these overloads) is dropped rather than creating a row.
        /// </summary>
        public void SetUserFieldInt64(int index, long value)
        {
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
            else if (value.HasValue || _CustomFields != null)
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

        /// <summary>
        /// User-field lookups here use OrderLineClassId, not ClassId, so several line kinds share
        /// one definition table.
        /// </summary>
        public int UserFieldTableId()
        {
            return DCOrderLine.OrderLineClassId(__DCType());
        }

        public TableField[] UserFieldDef()
        {
            return TableFieldDataRow.GetFieldDef(_CompanyId, DCOrderLine.OrderLineClassId(__DCType()));
        }

        public int GetUserFieldIndex(string Name)
        {
            return TableField.GetUserFieldIndex(_CompanyId, DCOrderLine.OrderLineClassId(__DCType()), Name);
        }

        public object GetUserField(string Name)
        {
            // GetUserField, SetUserField and SetUserFieldIdx always go through UserField, which
            // unpacks or creates the row.
            return TableField.GetUserField(_CompanyId, DCOrderLine.OrderLineClassId(__DCType()), UserField, Name);
        }

        public bool SetUserField(string Name, object value)
        {
            return TableField.SetUserField(_CompanyId, DCOrderLine.OrderLineClassId(__DCType()), UserField, Name, value);
        }

        public void SetUserFieldIdx(int index, object value)
        {
            UserField[index] = value;
        }

        public IEnumerable<UserDefinedField> UserFields { get { return UserFieldDef(); } }

        /// <summary>
        /// Replacing the row drops the raw bytes, so the next save packs the new values.
        /// </summary>
        public void SetUserFields(Object[] Values)
        {
            userFields = new TableFieldDataRow(Values);
            _CustomFields = null;
        }

        public TableFieldDataRow UserField
        {
            get
            {
                // The row is built once from the raw bytes, and the bytes are then cleared,
                // leaving the row as the only copy.
                if (userFields == null)
                {
                    userFields = new TableFieldDataRow(_CustomFields, _CompanyId, DCOrderLine.OrderLineClassId(__DCType()));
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
        /// For example, Price 100, Discount 10, Qty 2 and DiscountPct 5 give (100 - 10) * 2 = 180,
        /// then 180 * 95 / 100 = 171 before GLVat.Round applies bit 8.
        /// </summary>
        public double _Amount
        {
            get
            {
                var sum = (_Price - _Discount) * _Qty;
                // A zero product, from no quantity, no price, or a price equal to the discount,
                // falls back to the amount entered.
                if (sum != 0d)
                    return GLVat.Round(sum * (100 - _DiscountPct) / 100d, (_Flags & 8) != 0);
                return _AmountEntered;
            }
        }

        public double _SalesValue
        {
            get
            {
                // For example, an amount of 171 at rate 7.5 gives 22.8. With a rate of 0, the
                // amount is returned unchanged.
                return _ExchangeRate != 0 ? System.Math.Round(_Amount / _ExchangeRate, 2) : _Amount;
            }
        }

        protected DCOrderLine()
        {
            // New lines start with bit 1 set.
            _DoInvoice = true;
        }

        public int CompanyId
        {
            get
            {
                return _CompanyId;
            }

            set
            {
                // Only the first non-zero company id is kept.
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

        /// <summary>
        /// Read-only; SetMaster and loadFields set it.
        /// </summary>
        public int OrderRowId
        {
            get
            {
                return _OrderRowId;
            }
        }
    }
}
