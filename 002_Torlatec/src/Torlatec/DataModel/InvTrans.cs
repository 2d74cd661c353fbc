using System;
using System.Collections.Generic;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.Common.Utility;
using System.Linq;
#if !SILVERLIGHT
using static Torlatec.Script.parser;
#endif

namespace Torlatec.DataModel
{
    public class InvTrans : TorlatecBaseEntity, TorlatecStreamableEntity
    {
        public const int CLASS_ID = 24;
        TableFieldDataRow userFields;
        public List<string> _SerieBatchNumbers;

        public double _QtyOrdered, _QtyInvoiced;
        public string _UserItemNumber, _EAN;
        protected int _CompanyId;
        public string _Item, _DCAccount, _Vat;
        public DateTime _Date;
        public int _LineNumber;
        public short _Flags;
        public double _Qty;
        public Int64 _CostValueCent;
        public double _Price, _PriceCur, _PriceVatPart;
        public double _AmountEntered, _AmountEnteredCur;
        public byte _Week;
        public DateTime _DateOnOrder;
        public ItemUnit _Unit;
        public byte _Currency;
        public byte _MovementType;
        public double _DiscountPct, _Discount, _EndDiscountPct;
        public int _OrderNumber, _InvoiceNumber, _InvoiceRowId, _JournalPostedId, _InvJournalPostedId;
        public string _Text;

        public void SetMaster(TorlatecBaseEntity MasterEntity) { _CompanyId = MasterEntity.CompanyId; }

        public string _Variant1;
        public string _Variant2;
        public string _Variant3;
        public string _Variant4;
        public string _Variant5;
        public string _Warehouse;
        public string _Location;
        public string _Employee;
        public string _Project;
        public string _Task;
        public string _WorkSpace;
        public string _PrCategory;
        public string _Dim1;
        public string _Dim2;
        public string _Dim3;
        public string _Dim4;
        public string _Dim5;
        public DateTime _ExpectedDate;
        public double _Remaining;
        public string _Note;
        public string _ReferenceNumber;

        public Guid _WWWGuid, _PhotoGuid, _InvoiceGuid;

        byte[] _CustomFields;
        public InvSerieBatch[] InvoiceSerieBatchLst;

        public InvMovementType MovementTypeEnum { get { return (InvMovementType)_MovementType; } set { _MovementType = (byte)value; } }

        public bool _NoItemUpdate { get { return (_Flags & 1) != 0; } set { _Flags = (short)((_Flags & ~1) | (value ? 1 : 0)); } }
        public bool _Imported { get { return (_Flags & 2) != 0; } set { _Flags = (short)((_Flags & ~2) | (value ? 2 : 0)); } }
        public bool _CostRestated { get { return (_Flags & 4) != 0; } }
        public bool _PartOfBOM { get { return (_Flags & 8) != 0; } set { _Flags = (short)((_Flags & ~8) | (value ? 8 : 0)); } }
        public bool _ShowBOMPart { get { return (_Flags & 16) != 0; } set { _Flags = (short)((_Flags & ~16) | (value ? 16 : 0)); } }
        public bool _HasSeriaBatch { get { return (_Flags & 32) != 0; } set { _Flags = (short)((_Flags & ~32) | (value ? 32 : 0)); } }
        public bool _Subtotal { get { return (_Flags & 64) != 0; } set { _Flags = (short)((_Flags & ~64) | (value ? 64 : 0)); } }
        public bool _RoundTo100 { get { return (_Flags & 128) != 0; } set { _Flags = (short)((_Flags & ~128) | (value ? 128 : 0)); } }

        public bool _CostPosted { get { return (_Flags & 256) != 0; } set { _Flags = (short)((_Flags & ~256) | (value ? 256 : 0)); } }

        public bool _InvisibleBOM { get { return (_Flags & 24) == 8; } }

        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 77)
            {
                if (ClientAPIVersion < 68)
                {
                    if (ClientAPIVersion < 67)
                    {
                        if (ClientAPIVersion < 63)
                        {
                            if (ClientAPIVersion < 59)
                                return 7;
                            return 8;
                        }
                        return 9;
                    }
                    return 10;
                }
                return 11;
            }
            return 12;
        }
        public int ClassId() { return CLASS_ID; }

        public override bool Equals(object obj)
        { // this function need to be overrided, otherwise statements that are sending loaded class will not work (since they make a new object)
            var inv = obj as InvTrans;
            if (inv != null && (inv._LineNumber != 0 || this._LineNumber != 0))
                return (this._LineNumber == inv._LineNumber);
            return ((object)this == (object)inv);
        }

        public override int GetHashCode() { return _LineNumber; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            long m;
            var c = w.clientParm as InvTrans;
            if (c != null)
            {
                m = 0;
                if (this._Item != c._Item) m |= (1L << 0);
                if (this._DCAccount != c._DCAccount) m |= (1L << 1);
                if (this._Vat != c._Vat) m |= (1L << 2);
                if (this._Date != c._Date) m |= (1L << 3);
                if (this._OrderNumber != c._OrderNumber) m |= (1L << 4);
                if (this._InvoiceNumber != c._InvoiceNumber) m |= (1L << 5);
                if (this._InvoiceRowId != c._InvoiceRowId) m |= (1L << 6);
                if (!StreamingManager.equal(this._Text, c._Text)) m |= (1L << 7);
                if (this._DiscountPct != c._DiscountPct) m |= (1L << 10);
                if (this._Currency != c._Currency) m |= (1L << 11);
                if (this._MovementType != c._MovementType) m |= (1L << 12);
                if (this._EndDiscountPct != c._EndDiscountPct) m |= (1L << 13);
                if (this._Unit != c._Unit) m |= (1L << 21);
                m |= 49152L;
                if (this._Dim1 != c._Dim1) m |= (1L << 22);
                if (this._Dim2 != c._Dim2) m |= (1L << 23);
                if (this._Dim3 != c._Dim3) m |= (1L << 24);
                if (this._Dim4 != c._Dim4) m |= (1L << 25);
                if (this._Dim5 != c._Dim5) m |= (1L << 26);
                if (this._Employee != c._Employee) m |= (1L << 27);
                if (this._Project != c._Project) m |= (1L << 33);
                if (this._Flags != c._Flags && SaveVersion >= 9) m |= (1L << 36);
                if (this._Task != c._Task) m |= (1L << 44);
                if (this._WorkSpace != c._WorkSpace) m |= (1L << 46);
                if (this._PrCategory != c._PrCategory) m |= (1L << 50);
            }
            else
            {
                m = 132185343L;
                m |= (1 << 27);
                if (this._Project != null)
                {
                    m |= (1L << 33);
                    if (this._Task != null)
                        m |= (1L << 44);
                    if (this._WorkSpace != null)
                        m |= (1L << 46);
                    if (this._PrCategory != null)
                        m |= (1L << 50);
                }
                if (SaveVersion >= 9)
                    m |= (1L << 36);
                if (_MovementType == 0)
                    _MovementType = __DCType();
            }
            if (_Qty != 0)
            {
                if (!StreamingManager.HasDecimals(_Qty))
                    m |= (1L << 8);
                else
                    m |= (1L << 9);
            }
            if (Streaming.HasValue(_PriceVatPart)) m |= (1L << 16);
            if (Streaming.HasValue(_DateOnOrder)) m |= (1L << 17);
            if (Streaming.HasValue(_Week)) m |= (1L << 18);
            if (Streaming.HasValue(_AmountEntered)) m |= (1L << 19);
            if (Streaming.HasValue(_AmountEnteredCur)) m |= (1L << 20);

            if (_Note != null)
                m |= (1L << 28);
            if (Streaming.HasValue(_JournalPostedId)) m |= (1L << 30);
            if (Streaming.HasValue(_ExpectedDate)) m |= (1L << 31);

            if (InvoiceSerieBatchLst != null) m |= (1L << 29);
            if (_CustomFields != null || userFields != null)
                m |= (1L << 32);

            if (_Price != 0)
                m |= (1L << 34);
            if (_PriceCur != 0)
                m |= (1L << 35);
            if (Streaming.HasValue(_Remaining))
                m |= (1L << 37);

            if (_QtyOrdered != 0)
                m |= (1L << 38);
            if (_QtyInvoiced != 0)
                m |= (1L << 39);

            if (_UserItemNumber != null && SaveVersion >= 11)
                m |= (1L << 40);
            if (Streaming.HasValue(_InvJournalPostedId) && SaveVersion >= 11)
                m |= (1L << 41);
            if (_ReferenceNumber != null)
                m |= (1L << 42);
            if (Streaming.HasValue(_Discount))
                m |= (1L << 43);
            if (_EAN != null)
                m |= (1L << 45);

#if !SILVERLIGHT // SILVERLIGHT
            if (_Item != null)
            {
                if (_InvoiceGuid != System.Guid.Empty) m |= (1L << 47);
                if (_WWWGuid != System.Guid.Empty) m |= (1L << 48);
                if (_PhotoGuid != System.Guid.Empty) m |= (1L << 49);
            }
#endif
            w.writeNum(m);
            if ((m & 256) != 0)
                w.writeNum((Int64)_Qty);
            else if ((m & 512) != 0)
            {
                if (SaveVersion >= 12)
                    StreamingManager.writeDouble(_Qty, w);
                else
                    w.write(_Qty);
            }
            if ((m & (1 << 12)) != 0)
                w.writeByte(_MovementType);

            if (SaveVersion >= 9)
            {
                if ((m & (1L << 36)) != 0)
                    StreamingManager.writeShortId(_Flags, w);
            }
            else
                w.writeByte((byte)_Flags);

            if ((m & (1 << 11)) != 0)
                Streaming.writeNum(_Currency, w);
            if ((m & (1 << 10)) != 0)
                Streaming.writeMoney(_DiscountPct, w);
            if ((m & (1 << 13)) != 0)
                Streaming.writeMoney(_EndDiscountPct, w);
            if ((m & (1 << 16)) != 0)
                Streaming.writeMoneyNotNull(_PriceVatPart, w);
            if ((m & (1 << 17)) != 0)
                Streaming.writeSmallDate(_DateOnOrder, w);
            if ((m & (1 << 18)) != 0)
                w.writeByte(_Week);
            if ((m & (1 << 19)) != 0)
                Streaming.writeMoneyNotNull(_AmountEntered, w);
            if ((m & (1 << 20)) != 0)
                Streaming.writeMoneyNotNull(_AmountEnteredCur, w);

            if ((m & (1L << 43)) != 0)
                Streaming.writeMoneyNotNull(_Discount, w);

            if ((m & (1L << 45)) != 0)
                w.write(_EAN);

            if ((m & (1L << 47)) != 0)
                StreamingManager.write(_InvoiceGuid, w);
            if ((m & (1L << 48)) != 0)
                StreamingManager.write(_WWWGuid, w);
            if ((m & (1L << 49)) != 0)
                StreamingManager.write(_PhotoGuid, w);


            if (_Currency > 0)
            {
                if ((m & (1L << 35)) != 0)
                    Streaming.writeMoney(_PriceCur * 1000, w);
                else
                    Streaming.writeMoney(_PriceCur, w);
            }
            if ((m & 1) != 0)
                w.write(_Item);
            if ((m & (1 << 1)) != 0)
                w.write(_DCAccount);
            if ((m & (1 << 2)) != 0)
                w.write(_Vat);
            if ((m & (1 << 15)) != 0)
            {
                if (!string.IsNullOrEmpty(_Warehouse))
                {
                    w.write(_Warehouse);
                    w.write(_Location);
                }
                else
                    w.writeByte0();
            }
            if ((m & (1 << 14)) != 0)
            {
                int x;
                if (_Variant5 != null)
                    x = 5;
                else if (_Variant4 != null)
                    x = 4;
                else if (_Variant3 != null)
                    x = 3;
                else if (_Variant2 != null)
                    x = 2;
                else if (_Variant1 != null)
                    x = 1;
                else
                    x = 0;

                if (SaveVersion >= 12)
                    w.writeByte((byte)x);
                else
                    x = 2;
                if (x >= 1)
                {
                    w.write(_Variant1);
                    if (x >= 2)
                    {
                        w.write(_Variant2);
                        if (x >= 3)
                        {
                            w.write(_Variant3);
                            if (x >= 4)
                            {
                                w.write(_Variant4);
                                if (x >= 5)
                                    w.write(_Variant5);
                            }
                        }
                    }
                }
            }
            if ((m & (1L << 27)) != 0)
                w.write(_Employee);
            if ((m & (1 << 22)) != 0)
                w.write(_Dim1);
            if ((m & (1 << 23)) != 0)
                w.write(_Dim2);
            if ((m & (1 << 24)) != 0)
                w.write(_Dim3);
            if ((m & (1 << 25)) != 0)
                w.write(_Dim4);
            if ((m & (1 << 26)) != 0)
                w.write(_Dim5);
            if ((m & (1L << 33)) != 0)
                w.write(_Project);
            if ((m & (1L << 44)) != 0)
                w.write(_Task);
            if ((m & (1L << 46)) != 0)
                w.write(_WorkSpace);
            if ((m & (1L << 50)) != 0)
                w.write(_PrCategory);
            if ((m & (1 << 21)) != 0)
                w.writeByte((byte)_Unit);
            if ((m & (1 << 3)) != 0)
                Streaming.writeSmallDate(_Date, w);
            if ((m & (1 << 4)) != 0)
                Streaming.writeNum(_OrderNumber, w);
            if ((m & (1 << 5)) != 0)
                Streaming.writeNum(_InvoiceNumber, w);
            if ((m & (1 << 6)) != 0)
                Streaming.writeNum(_InvoiceRowId, w);
            if ((m & (1 << 7)) != 0)
                w.write(_Text);

            if ((m & (1 << 28)) != 0)
                w.writeNotNullStr(_Note);

            if ((m & (1 << 29)) != 0)
            {
                if (SaveVersion >= 10)
                    w.ToStream(this.InvoiceSerieBatchLst, false);
                w.writeNum(this.InvoiceSerieBatchLst.Count());
                foreach (var serieBatch in InvoiceSerieBatchLst)
                    w.write(serieBatch._Number);
            }
            if ((m & (1L << 30)) != 0)
                w.writeNum(_JournalPostedId);
            if ((m & (1L << 41)) != 0)
                w.writeNum(_InvJournalPostedId);
            if ((m & (1L << 31)) != 0)
                Streaming.writeSmallDate(_ExpectedDate, w);
            if ((m & (1L << 32)) != 0)
            {
                var cust = this.userFields?.PackFieldsInStreamingManager(UserFieldDef());
                if (cust != null)
                {
                    w.writeBytes(cust);
                    cust.Release();
                }
                else
                    Streaming.writeBytes(this._CustomFields, w);
            }

            w.writeNum(_LineNumber);
            w.writeNum(_CostValueCent);
            if ((m & (1L << 34)) != 0)
                Streaming.writeMoney(_Price * 1000, w);
            else
                Streaming.writeMoney(_Price, w);

            if ((m & (1L << 37)) != 0)
            {
                if (SaveVersion >= 12)
                    StreamingManager.writeDouble(_Remaining, w);
                else
                    w.write(_Remaining);
            }

            if ((m & (1L << 38)) != 0)
            {
                if (SaveVersion >= 12)
                    StreamingManager.writeDouble(_QtyOrdered, w);
                else
                    w.write(_QtyOrdered);
            }

            if ((m & (1L << 39)) != 0)
            {
                if (SaveVersion >= 12)
                    StreamingManager.writeDouble(_QtyInvoiced, w);
                else
                    w.write(_QtyInvoiced);
            }

            if ((m & (1L << 40)) != 0)
                w.writeNotNullStr(_UserItemNumber);

            if ((m & (1L << 42)) != 0)
                w.writeNotNullStr(_ReferenceNumber);

            w.clientParm = this;
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 7 || SavedWithVersion > 12)
                VersionException.Exit(this, SavedWithVersion);

            _CompanyId = r.CompanyId;

            var d = r.clientParm as InvTrans ?? this;

            long m = r.readNum();

            if ((m & 256) != 0)
            {
                _Qty = r.readNum();
            }
            else if ((m & 512) != 0)
            {
                if (SavedWithVersion >= 12)
                    _Qty = StreamingManager.readDouble(r);
                else
                    _Qty = r.readDouble();
            }
            else
                _Qty = 0;

            if ((m & 4096) != 0)
                _MovementType = r.readByte();
            else
                _MovementType = d._MovementType;

            if (SavedWithVersion >= 9)
            {
                if ((m & (1L << 36)) != 0)
                    _Flags = StreamingManager.readShortId(r);
                else
                    _Flags = d._Flags;
            }
            else
                _Flags = r.readByte();

            if ((m & (1 << 11)) != 0)
                _Currency = Streaming.readByteNull(r);
            else
                _Currency = d._Currency;
            if ((m & (1 << 10)) != 0)
                _DiscountPct = Streaming.readMoney16Null(r);
            else
                _DiscountPct = d._DiscountPct;
            if ((m & (1 << 13)) != 0)
                _EndDiscountPct = Streaming.readMoney16Null(r);
            else
                _EndDiscountPct = d._EndDiscountPct;
            if ((m & (1 << 16)) != 0)
                _PriceVatPart = Streaming.readMoney32Null(r);
            else
                _PriceVatPart = 0;
            if ((m & (1 << 17)) != 0)
                _DateOnOrder = Streaming.readSmallDateNull(r);
            else
                _DateOnOrder = DateTime.MinValue;
            if ((m & (1 << 18)) != 0)
                _Week = Streaming.readByteNull(r);
            else
                _Week = 0;
            if ((m & (1 << 19)) != 0)
                _AmountEntered = Streaming.readMoneyNull(r);
            else
                _AmountEntered = 0;
            if ((m & (1 << 20)) != 0)
                _AmountEnteredCur = Streaming.readMoneyNull(r);
            else
                _AmountEnteredCur = 0;

            if ((m & (1L << 43)) != 0)
                _Discount = Streaming.readMoney32Null(r);
            else
                _Discount = 0;
            if ((m & (1L << 45)) != 0)
                _EAN = r.readString();
            else
                _EAN = null;

            if ((m & (1L << 47)) != 0)
                this._InvoiceGuid = r.GetGuid();
            if ((m & (1L << 48)) != 0)
                this._WWWGuid = r.GetGuid();
            if ((m & (1L << 49)) != 0)
                this._PhotoGuid = r.GetGuid();

            if (_Currency > 0)
            {
                if ((m & (1L << 35)) != 0)
                    _PriceCur = Streaming.readMoney(r, 1000);
                else
                    _PriceCur = Streaming.readMoney(r);
            }
            else
                _PriceCur = 0;

            if ((m & 1) != 0)
                _Item = Streaming.ReadKeyStr(r, typeof(InvItem));
            else
                _Item = d._Item;

            if ((m & (1 << 1)) != 0)
            {
                if (_MovementType == 1)
                    _DCAccount = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.Debtor));
                else if (_MovementType == 2)
                    _DCAccount = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.Creditor));
                else
                    _DCAccount = r.readString();
            }
            else
                _DCAccount = d._DCAccount;

            if ((m & (1 << 2)) != 0)
                _Vat = Streaming.ReadKeyStr(r, typeof(GLVat));
            else
                _Vat = d._Vat;

            if ((m & (1 << 15)) != 0)
            {
                this._Warehouse = Streaming.ReadKeyStr(r, typeof(InvWarehouse));
                if (this._Warehouse != null)
                    this._Location = r.readString(this._Location);
                else
                    this._Location = null;
            }
            else
            {
                _Warehouse = d._Warehouse;
                _Location = d._Location;
            }

            if ((m & (1 << 14)) != 0)
            {
                this._Variant1 = this._Variant2 = this._Variant3 = this._Variant4 = this._Variant5 = null;
                int hasVariant;
                if (SavedWithVersion >= 12)
                    hasVariant = r.readByte();
                else
                    hasVariant = 2;

                if (hasVariant >= 1)
                {
                    this._Variant1 = Streaming.ReadKeyStr(r, typeof(InvVariant1));
                    if (hasVariant >= 2)
                    {
                        this._Variant2 = Streaming.ReadKeyStr(r, typeof(InvVariant2));
                        if (hasVariant >= 3)
                        {
                            this._Variant3 = Streaming.ReadKeyStr(r, typeof(InvVariant3));
                            if (hasVariant >= 4)
                            {
                                this._Variant4 = Streaming.ReadKeyStr(r, typeof(InvVariant4));
                                if (hasVariant >= 5)
                                    this._Variant5 = Streaming.ReadKeyStr(r, typeof(InvVariant5));
                            }
                        }
                    }
                }
            }
            else
            {
                _Variant1 = d._Variant1;
                _Variant2 = d._Variant2;
                _Variant3 = d._Variant3;
                _Variant4 = d._Variant4;
                _Variant5 = d._Variant5;
            }

            if ((m & (1L << 27)) != 0)
                _Employee = Streaming.ReadKeyStr(r, typeof(Employee));
            else
                _Employee = d._Employee;

            if ((m & (1 << 22)) != 0)
                _Dim1 = Streaming.ReadKeyStr(r, typeof(GLDimType1));
            else
                _Dim1 = d._Dim1;
            if ((m & (1 << 23)) != 0)
                _Dim2 = Streaming.ReadKeyStr(r, typeof(GLDimType2));
            else
                _Dim2 = d._Dim2;
            if ((m & (1 << 24)) != 0)
                _Dim3 = Streaming.ReadKeyStr(r, typeof(GLDimType3));
            else
                _Dim3 = d._Dim3;
            if ((m & (1 << 25)) != 0)
                _Dim4 = Streaming.ReadKeyStr(r, typeof(GLDimType4));
            else
                _Dim4 = d._Dim4;
            if ((m & (1 << 26)) != 0)
                _Dim5 = Streaming.ReadKeyStr(r, typeof(GLDimType5));
            else
                _Dim5 = d._Dim5;
            if ((m & (1L << 33)) != 0)
                _Project = Streaming.ReadKeyStr(r, typeof(Project));
            else
                _Project = d._Project;
            if ((m & (1L << 44)) != 0)
                _Task = r.readString();
            else
                _Task = d._Task;
            if ((m & (1L << 46)) != 0)
                _WorkSpace = Streaming.ReadKeyStr(r, typeof(PrWorkSpace));
            else
                _WorkSpace = d._WorkSpace;
            if ((m & (1L << 50)) != 0)
                _PrCategory = Streaming.ReadKeyStr(r, typeof(PrCategory));
            else
                _PrCategory = d._PrCategory;
            if ((m & (1 << 21)) != 0)
                _Unit = (ItemUnit)r.readByte();
            else
                _Unit = d._Unit;


            this.userFields = null;
            if ((m & (1 << 3)) != 0)
                _Date = Streaming.readSmallDate(r);
            else
                _Date = d._Date;
            if ((m & (1 << 4)) != 0)
                _OrderNumber = Streaming.readNum32Null(r);
            else
                _OrderNumber = d._OrderNumber;
            if ((m & (1 << 5)) != 0)
                _InvoiceNumber = Streaming.readNum32Null(r);
            else
                _InvoiceNumber = d._InvoiceNumber;
            if ((m & (1 << 6)) != 0)
                _InvoiceRowId = Streaming.readNum32Null(r);
            else
                _InvoiceRowId = d._InvoiceRowId;
            if ((m & (1 << 7)) != 0)
                _Text = r.readString();
            else
                _Text = d._Text;

            if ((m & (1 << 28)) != 0)
                _Note = r.readString();
            else
                _Note = null;

            if ((m & (1 << 29)) != 0)
            {
                if (SavedWithVersion >= 10)
                    this.InvoiceSerieBatchLst = (InvSerieBatch[])r.ToArray(typeof(InvSerieBatch));
                var n = (int)r.readNum();
                _SerieBatchNumbers = new List<string>(n);
                while (0 <= --n)
                    _SerieBatchNumbers.Add(r.readString());
            }
            else { InvoiceSerieBatchLst = null; _SerieBatchNumbers = null; }

            if ((m & (1L << 30)) != 0)
                _JournalPostedId = Streaming.readNum32Null(r);
            else
                _JournalPostedId = 0;
            if ((m & (1L << 41)) != 0)
                _InvJournalPostedId = Streaming.readNum32Null(r);
            else
                _InvJournalPostedId = 0;
            if ((m & (1L << 31)) != 0)
                _ExpectedDate = Streaming.readSmallDateNull(r);
            else
                _ExpectedDate = DateTime.MinValue;
            if ((m & (1L << 32)) != 0)
                _CustomFields = Streaming.readBytes(r);
            else
                _CustomFields = null;

            _LineNumber = (int)r.readNum();
            _CostValueCent = r.readNum();
            if ((m & (1L << 34)) != 0)
                _Price = Streaming.readMoney(r, 1000);
            else
                _Price = Streaming.readMoney(r);

            if ((m & (1L << 37)) != 0)
            {
                if (SavedWithVersion >= 12)
                    _Remaining = StreamingManager.readDouble(r);
                else
                    _Remaining = r.readDouble();
            }
            else
                _Remaining = 0;

            if ((m & (1L << 38)) != 0)
            {
                if (SavedWithVersion >= 12)
                    _QtyOrdered = StreamingManager.readDouble(r);
                else
                    _QtyOrdered = r.readDouble();
            }
            else
                _QtyOrdered = 0;

            if ((m & (1L << 39)) != 0)
            {
                if (SavedWithVersion >= 12)
                    _QtyInvoiced = StreamingManager.readDouble(r);
                else
                    _QtyInvoiced = r.readDouble();
            }
            else
                _QtyInvoiced = 0;

            if ((m & (1L << 40)) != 0)
                _UserItemNumber = r.readString();
            else
                _UserItemNumber = null;

            if ((m & (1L << 42)) != 0)
                _ReferenceNumber = r.readString();
            else
                _ReferenceNumber = null;

            r.clientParm = this;
        }
        public double _NetAmount()
        {
            double amount;
            if (_Discount != 0)
            {
                if (_PriceCur != 0)
                    amount = _Price * _Qty * (1 - _Discount / _PriceCur);
                else if (_PriceVatPart == 0)
                    amount = (_Price - _Discount) * _Qty;
                else
                    amount = _Price * _Qty * (1 - _Discount / (_Price + _PriceVatPart));
            }
            else
                amount = _Price * _Qty;
            if (amount != 0)
            {
                if (_DiscountPct != 0 || _EndDiscountPct != 0)
                    amount = (amount * (100 - _DiscountPct) * (100 - _EndDiscountPct)) / (100 * 100);
                return GLVat.Round(amount, (_Flags & 128) != 0);
            }

            if (_EndDiscountPct == 0)
                return _AmountEntered;
            return GLVat.Round((_AmountEntered * (100 - _EndDiscountPct)) / 100, (_Flags & 128) != 0);
        }

        public double _GrossAmount()
        {
            var val = _Price * _Qty;
            if (val != 0)
                return GLVat.Round(val, (_Flags & 128) != 0);
            return _AmountEntered;
        }

        public double _InvoiceAmount()
        {
            double inCurr;
            if (_Discount != 0)
            {
                if (_PriceCur != 0)
                    inCurr = _Price * _Qty * (1 - _Discount / _PriceCur);
                else
                    inCurr = (_Price - _Discount) * _Qty;
            }
            else
                inCurr = _Price * _Qty;
            if (inCurr != 0)
            {
                if (_PriceVatPart != 0)
                {
                    if (_PriceCur != 0)
                        inCurr = (_Price * (1 - _Discount / _PriceCur) + _PriceVatPart) * _Qty;
                    else
                        inCurr = (_Price + _PriceVatPart - _Discount) * _Qty;
                }
                if (_DiscountPct != 0)
                    inCurr = (inCurr * (100 - _DiscountPct)) / 100;
                return GLVat.Round(inCurr, (_Flags & 128) != 0);
            }
            return _AmountEntered + _PriceVatPart;
        }

        public double _InvoiceAmountCur()
        {
            if (_PriceCur != 0)
            {
                var inCurr = (_PriceCur - _Discount) * _Qty;
                if (inCurr != 0)
                {
                    if (_PriceVatPart != 0)
                        inCurr = (_PriceCur + _PriceVatPart - _Discount) * _Qty;
                    if (_DiscountPct != 0)
                        inCurr = (inCurr * (100 - _DiscountPct)) / 100;
                    return GLVat.Round(inCurr, (_Flags & 128) != 0);
                }
            }
            return _AmountEnteredCur + _PriceVatPart;
        }

        public double _Amount
        {
            get
            {
                double val;
                if (_Discount != 0) {
                    if (_PriceCur != 0)
                        val = _Price * _Qty * (1 - _Discount / _PriceCur);
                    else
                        val = (_Price - _Discount) * _Qty;
                }
                else
                    val = _Price * _Qty;
                if (val != 0)
                {
                    if (_DiscountPct != 0)
                        val = (val * (100 - _DiscountPct)) / 100;
#if !SILVERLIGHT
                    return GLVat.Round(val, (_Flags & 128) != 0);
#endif
                }
                else if (_Currency != 0)
                    return 0;

                return _AmountEntered;
            }
        }

        public double _AmountCur {
            get {
                if (_PriceCur != 0)
                {
                    var amountCur = (_PriceCur - _Discount) * _Qty;
                    if (amountCur != 0)
                    {
                        if (_DiscountPct != 0)
                            amountCur = (amountCur * (100 - _DiscountPct)) / 100;
                        return GLVat.Round(amountCur);
                    }
                }
                if (_Currency == 0)
                    return 0;

                return _AmountEnteredCur;
            }
        }

        public double _AmountNet
        {
            get
            {
                double amount;
                if (_Discount != 0)
                {
                    if (_PriceCur != 0) {
                        var d = ((_PriceCur / (_PriceCur + _PriceVatPart)) * _Discount);
                        amount = _Price * _Qty * (1 - d / _PriceCur);
                    }
                    else if (_Price != 0)
                        amount = (_Price - (_Price / (_Price + _PriceVatPart)) * _Discount) * _Qty;
                    else
                        amount = 0;
                }
                else
                    amount = _Price * _Qty;
                if (amount != 0)
                {
                    if (_DiscountPct != 0)
                        amount = (amount * (100 - _DiscountPct)) / 100;
                    if (_EndDiscountPct != 0)
                        amount = (amount * (100 - _EndDiscountPct)) / 100;
                    return GLVat.Round(amount, (_Flags & 128) != 0);
                }

                if (_Currency != 0)
                    amount = 0;
                else
                    amount = _AmountEntered;

                if (_EndDiscountPct != 0)
                    return GLVat.Round(((100 - _EndDiscountPct) * amount) / 100, (_Flags & 128) != 0);
                return amount;
            }
        }

        public double _AmountCurNet
        {
            get
            {
                if (_EndDiscountPct != 0)
                    return GLVat.Round(((100 - _EndDiscountPct) * _AmountCur) / 100);
                return _AmountCur;
            }
        }

        #region UserFields
        public object GetUserFieldIdx(int index)
        {
            if (this.userFields == null)
                return _CustomFields != null ? this.UserField[index] : null;
            return this.userFields[index];
        }

        public Int64 GetUserFieldInt64(int index) { return TableFieldDataRowBase._getInt64(this.userFields ?? (_CustomFields != null ? this.UserField : null), index); }
        public DateTime GetUserFieldDateTime(int index) { return TableFieldDataRowBase._getDateTime(this.userFields ?? (_CustomFields != null ? this.UserField : null), index); }
        public DateTime? GetUserFieldDateTimeNull(int index) { return TableFieldDataRowBase._getDateTimeNull(this.userFields ?? (_CustomFields != null ? this.UserField : null), index); }
        public double GetUserFieldDouble(int index) { return TableFieldDataRowBase._getDouble(this.userFields ?? (_CustomFields != null ? this.UserField : null), index); }
        public float GetUserFieldSingle(int index) { return TableFieldDataRowBase._getSingle(this.userFields ?? (_CustomFields != null ? this.UserField : null), index); }
        public Boolean GetUserFieldBoolean(int index) { return TableFieldDataRowBase._getBoolean(this.userFields ?? (_CustomFields != null ? this.UserField : null), index); }
        public string GetUserFieldString(int index) { return TableFieldDataRowBase._getString(this.userFields ?? (_CustomFields != null ? this.UserField : null), index); }
        public Int64 GetUserFieldInt64(string Name) { return GetUserFieldInt64(GetUserFieldIndex(Name)); }
        public DateTime GetUserFieldDateTime(string Name) { return GetUserFieldDateTime(GetUserFieldIndex(Name)); }
        public DateTime? GetUserFieldDateTimeNull(string Name) { return GetUserFieldDateTimeNull(GetUserFieldIndex(Name)); }
        public double GetUserFieldDouble(string Name) { return GetUserFieldDouble(GetUserFieldIndex(Name)); }
        public float GetUserFieldSingle(string Name) { return GetUserFieldSingle(GetUserFieldIndex(Name)); }
        public Boolean GetUserFieldBoolean(string Name) { return GetUserFieldBoolean(GetUserFieldIndex(Name)); }
        public string GetUserFieldString(string Name) { return GetUserFieldString(GetUserFieldIndex(Name)); }
        public void SetUserFieldInt64(string Name, Int64 value) { SetUserFieldInt64(GetUserFieldIndex(Name), value); }
        public void SetUserFieldDateTime(string Name, DateTime value) { SetUserFieldDateTime(GetUserFieldIndex(Name), value); }
        public void SetUserFieldDateTimeNull(string Name, DateTime? value) { SetUserFieldDateTimeNull(GetUserFieldIndex(Name), value); }
        public void SetUserFieldDouble(string Name, double value) { SetUserFieldDouble(GetUserFieldIndex(Name), value); }
        public void SetUserFieldSingle(string Name, float value) { SetUserFieldSingle(GetUserFieldIndex(Name), value); }
        public void SetUserFieldBoolean(string Name, Boolean value) { SetUserFieldBoolean(GetUserFieldIndex(Name), value); }
        public void SetUserFieldString(string Name, string value) { SetUserFieldString(GetUserFieldIndex(Name), value); }

        public void SetUserFieldInt64(int index, Int64 value)
        {
            if (this.userFields == null)
            {
                if (value != 0 || this._CustomFields != null)
                    this.UserField.setValue(index, value);
            }
            else
                this.userFields.setValue(index, value);
        }

        public void SetUserFieldDateTime(int index, DateTime value)
        {
            if (this.userFields == null)
            {
                if (value != DateTime.MinValue || this._CustomFields != null)
                    this.UserField.setValue(index, value);
            }
            else
                this.userFields.setValue(index, value);
        }

        public void SetUserFieldDateTimeNull(int index, DateTime? value)
        {
            if (this.userFields == null)
            {
                if (value != null || this._CustomFields != null)
                    this.UserField.setValue(index, value);
            }
            else
                this.userFields.setValue(index, value);
        }

        public void SetUserFieldDouble(int index, double value)
        {
            if (this.userFields == null)
            {
                if (value != 0 || this._CustomFields != null)
                    this.UserField.setValue(index, value);
            }
            else
                this.userFields.setValue(index, value);
        }

        public void SetUserFieldSingle(int index, float value)
        {
            if (this.userFields == null)
            {
                if (value != 0 || this._CustomFields != null)
                    this.UserField.setValue(index, value);
            }
            else
                this.userFields.setValue(index, value);
        }

        public void SetUserFieldBoolean(int index, Boolean value)
        {
            if (this.userFields == null)
            {
                if (value != false || this._CustomFields != null)
                    this.UserField.setValue(index, value);
            }
            else
                this.userFields.setValue(index, value);
        }

        public void SetUserFieldString(int index, string value)
        {
            if (this.userFields == null)
            {
                if ((value != null && value != "") || this._CustomFields != null)
                    this.UserField.setValue(index, value);
            }
            else
                this.userFields.setValue(index, value);
        }
        public int UserFieldTableId()
        {
            return DCOrderLine.OrderLineClassId(__DCType());
        }

        public TableField[] UserFieldDef()  { return TableFieldDataRow.GetFieldDef(this._CompanyId, DCOrderLine.OrderLineClassId(__DCType())); }
        public int GetUserFieldIndex(string Name) { return TableField.GetUserFieldIndex(this._CompanyId, DCOrderLine.OrderLineClassId(__DCType()), Name); }
        public Object GetUserField(string Name) { return TableField.GetUserField(this._CompanyId, DCOrderLine.OrderLineClassId(__DCType()), UserField, Name); }
        public bool SetUserField(string Name, Object value) { return TableField.SetUserField(this._CompanyId, DCOrderLine.OrderLineClassId(__DCType()), UserField, Name, value); }
        public void SetUserFieldIdx(int index, Object value) { UserField[index] = value; }

#if !SILVERLIGHT
        public IEnumerable<UserDefinedField> UserFields { get { return UserFieldDef(); } }
        public void SetUserFields(object[] Values) { userFields = new TableFieldDataRow(Values); _CustomFields = null; }
#endif
        public TableFieldDataRow UserField
        {
            get
            {
                if (userFields == null)
                {
                    var dcType = __DCType();
                    if (dcType == 1 || dcType == 2 || dcType == 8 || dcType == 9) // Order-Debtor-Quotation-Creditor
                        userFields = new TableFieldDataRow(_CustomFields, this._CompanyId, DCOrderLine.OrderLineClassId(dcType));
                    _CustomFields = null;
                }
                return userFields;
            }
            set
            {
                userFields = value;
            }
        }
        #endregion
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        #region ClassData Properties
        public virtual byte __DCType() => 0;
        public virtual Type BaseEntityType() => typeof(InvTrans);
        #endregion
        #region Constructor
        public InvTrans()
        {
        }
        #endregion
        #region Property
        public double _CostValue { get { return (_CostValueCent / 100d); } set { _CostValueCent = NumberConvert.ToLong(value * 100d); } }
        public Currencies? CurrencyEnum { get { return _Currency > 0 ? (Currencies)_Currency : (Currencies?)null; } }

        public long _MarkingId { get { return ((long)SmallDate.Pack(_Date) << 32) + _LineNumber; } }
        #endregion
    }
}
