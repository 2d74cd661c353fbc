using System;
using System.Linq;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    public abstract class DCTrans  : TorlatecStreamableEntity
    {
        #region Properties
        public System.Guid _InvoiceGuid;
        public long _MobilePay;
        private int _CompanyId;
        private int _RowId;
        public System.DateTime _Date;
        public System.DateTime _DueDate;
        public double _Amount;
        public double _ExchangeRegulated;
        public double _AmountCur;
        public byte _Currency;
        public int _Voucher;
        public long _Invoice;
        public string _TransType;
        public string _InvoiceAN;
        public string _NumberSerie;
        public int _JournalPostedId;
        public string _Account;
        public string _Project;
        public string _DeliveryAccount;
        public string _Text;
        public byte _PostType;
        private byte _Flags;
        public int _DocumentRef;
        public double _SettleAmount;
        public double _AmountOpen;
        public double _AmountOpenCur;
        #endregion

        public bool _Open { get { return (_Flags & 0x01) != 0; } set { _Flags = (byte)((_Flags & ~0x01) | (value ? 0x01 : 0)); } }
        public bool _Primo { get { return (_Flags & 0x02) != 0; } set { _Flags = (byte)((_Flags & ~0x02) | (value ? 0x02 : 0)); } }
        public bool _FromCreditor { get { return (_Flags & 0x04) != 0; } set { _Flags = (byte)((_Flags & ~0x04) | (value ? 0x04 : 0)); } }
        public bool _IsDCInvoice { get { return (_Flags & 0x08) != 0; } set { _Flags = (byte)((_Flags & ~0x08) | (value ? 0x08 : 0)); } }

        public override bool Equals(object obj)
        {
            var b = obj as DCTrans;
            if (b != null)
            {
                if (b._RowId != 0 || _RowId != 0)
                {
                    return _RowId == b._RowId && _Date == b._Date && _Account == b._Account;
                }
            }
            return ReferenceEquals(this, b);
        }

        public override int GetHashCode()
        {
            return _RowId;
        }

        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 87)
            {
                if (ClientAPIVersion < 84)
                {
                    if (ClientAPIVersion < 81)
                    {
                        if (ClientAPIVersion < 75)
                        {
                            if (ClientAPIVersion < 74)
                            {
                                if (ClientAPIVersion < 73)
                                {
                                    if (ClientAPIVersion < 64)
                                    {
                                        if (ClientAPIVersion < 53)
                                        {
                                            if (ClientAPIVersion < 52)
                                            {
                                                if (ClientAPIVersion < 51)
                                                {
                                                    if (ClientAPIVersion < 47)
                                                        return 3;
                                                    return 4;
                                                }
                                                return 5;
                                            }
                                            return 6;
                                        }
                                        return 7;
                                    }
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
                return 13;
            }
            return 14;
        }

        public int ClassId()
        {
            if (this.__DCType() == 2)
                return 56;
            else
                return 52;
        }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            int voucher, journalPostedId, packedDate;

            var other = w.clientParm as DCTrans;
            int mask = 0;
            if (other != null)
            {
                if (_Date == other._Date)
                    packedDate = 0;
                else
                {
                    packedDate = (int)(_Date - other._Date).TotalDays;
                    mask |= 0x0001;
                }
                journalPostedId = _JournalPostedId - other._JournalPostedId;
                if (journalPostedId != 0)
                    mask |= 0x02;
                if (SaveVersion >= 12)
                {
                    voucher = _Voucher - other._Voucher;
                }
                else
                {
                    voucher = _Voucher;
                    journalPostedId = _JournalPostedId;
                }

                if (_Account != other._Account)
                    mask |= 0x0004;
                if (_TransType != other._TransType)
                    mask |= 0x0008;
                if (_PostType != other._PostType)
                    mask |= 0x0010;
                if (_Flags != other._Flags)
                    mask |= 0x0020;
                if (_NumberSerie != other._NumberSerie)
                    mask |= 0x0040;
            }
            else
            {
                mask = 127;
                voucher = _Voucher;
                journalPostedId = _JournalPostedId;
                packedDate = SmallDate.Pack(_Date);
            }

            if (_Invoice != 0)
                mask |= 0x0100;
            if (_AmountCur != 0)
                mask |= 0x0200;
            if (_SettleAmount != 0)
                mask |= 0x0800;
            if (_DocumentRef != 0)
                mask |= 0x1000;
            if (_Text != null)
                mask |= 0x2000;
            if (_ExchangeRegulated != 0)
                mask |= 0x4000;
            if (_DueDate != System.DateTime.MinValue)
                mask |= 0x8000;

            if (SaveVersion >= 7)
            {
                if (_Project != null)
                    mask |= 0x10000;
                if (_DeliveryAccount != null)
                    mask |= 0x20000;

                if (_AmountOpen != 0 || _AmountOpenCur != 0)
                    mask |= 0x40000;

                if (_InvoiceAN != null && SaveVersion >= 13)
                {
                    mask |= 0x080000;
                    mask &= ~0x0100;
                }

                if (_InvoiceGuid != Guid.Empty)
                    mask |= 0x100000;

                w.writeNum(mask);
            }
            else
                w.write((ushort)mask);

            w.writeNum(_RowId);
            w.writeNum(voucher);
            Streaming.writeMoney(_Amount, w);

            if ((mask & 0x40000) != 0)
                Streaming.writeMoney(_AmountOpen, w);

            if ((mask & 0x0200) != 0)
            {
                Streaming.writeNum(_Currency, w);
                Streaming.writeMoney(_AmountCur, w);
                if ((mask & 0x40000) != 0)
                    Streaming.writeMoney(_AmountOpenCur, w);
            }
            if ((mask & 0x04) != 0)
            {
                if (SaveVersion < 9)
                    w.writeByte(__DCType());
                Streaming.writeString(_Account, w);
            }
            if ((mask & 0x08) != 0)
                Streaming.writeString(_TransType, w);
            if ((mask & 0x40) != 0)
                Streaming.writeString(_NumberSerie, w);

            if ((mask & 0x10000) != 0)
                Streaming.writeString(_Project, w);
            if ((mask & 0x20000) != 0)
                Streaming.writeString(_DeliveryAccount, w);

            if ((mask & 0x01) != 0)
            {
                if (SaveVersion >= 12)
                    w.writeNum(packedDate);
                else
                    Streaming.writeSmallDate(_Date, w);
            }
            if ((mask & 0x02) != 0)
                w.writeNum(journalPostedId);
            if ((mask & 0x10) != 0)
                w.writeByte(_PostType);
            if ((mask & 0x20) != 0)
                w.writeByte(_Flags);

            if ((mask & 0x100) != 0)
                w.writeNum(_Invoice);
            if ((mask & 0x800) != 0)
                Streaming.writeMoney(_SettleAmount, w);
            if ((mask & 0x1000) != 0)
                w.writeNum(_DocumentRef);
            if ((mask & 0x2000) != 0)
                w.write(_Text);
            if ((mask & 0x4000) != 0)
                Streaming.writeMoney(_ExchangeRegulated, w);
            if ((mask & 0x8000) != 0)
                Streaming.writeSmallDate(_DueDate, w);

            if ((mask & 0x080000) != 0)
                w.write(_InvoiceAN);

            if ((mask & 0x100000) != 0)
                StreamingManager.write(_InvoiceGuid, w);

            w.clientParm = this;
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 3 || SavedWithVersion > 14)
            {
                VersionException.Exit(this, SavedWithVersion);
            }

            var other = r.clientParm as DCTrans;
            int mask;
            if (SavedWithVersion >= 7)
                mask = (int)r.readNum();
            else
                mask = (int)r.readUInt16();

            _CompanyId = r.CompanyId;

            _AmountOpen = 0;
            _Currency = 0;
            _AmountCur = 0;
            _AmountOpenCur = 0;
            _Project = null;
            _DeliveryAccount = null;
            _SettleAmount = 0;
            _DocumentRef = 0;
            _Invoice = 0;
            _Text = null;
            _ExchangeRegulated = 0;
            _DueDate = DateTime.MinValue;
            _InvoiceAN = null;
            _InvoiceGuid = Guid.Empty;

            _RowId = (int)r.readNum();
            if (SavedWithVersion >= 12 && other != null)
                _Voucher = other._Voucher + (int)r.readNum();
            else
                _Voucher = (int)r.readNum();
            _Amount = Streaming.readMoney(r);
            if ((mask & 0x40000) != 0)
                _AmountOpen = Streaming.readMoney(r);
            if ((mask & 0x0200) != 0)
            {
                _Currency = r.readByte();
                _AmountCur = Streaming.readMoney(r);
                if ((mask & 0x40000) != 0)
                    _AmountOpenCur = Streaming.readMoney(r);
            }
            if ((mask & 0x04) != 0)
            {
                var dcType = this.__DCType();
                if (SavedWithVersion < 9)
                    dcType = r.readByte();

                if (dcType == 1)
                    _Account = Streaming.ReadKeyStr(r, typeof(Debtor));
                else if (dcType == 2)
                    _Account = Streaming.ReadKeyStr(r, typeof(Creditor));
                else
                    _Account = null;
            }
            else
                _Account = other._Account;
            if ((mask & 0x08) != 0)
                _TransType = Streaming.ReadKeyStr(r, typeof(GLTransType));
            else
                _TransType = other._TransType;
            if ((mask & 0x40) != 0)
                _NumberSerie = Streaming.ReadKeyStr(r, typeof(NumberSerie));
            else
                _NumberSerie = other._NumberSerie;

            if ((mask & 0x10000) != 0)
                _Project = Streaming.ReadKeyStr(r, typeof(Project));
            if ((mask & 0x20000) != 0)
                _DeliveryAccount = Streaming.ReadKeyStr(r, __DCType() == 1 ? typeof(Debtor) : typeof(Creditor));

            if ((mask & 0x01) != 0)
            {
                if (SavedWithVersion >= 12)
                {
                    if (other != null)
                        _Date = other._Date.AddDays(r.readNum());
                    else
                        _Date = SmallDate.Unpack((short)r.readNum());
                }
                else
                    _Date = Streaming.readSmallDate(r);
            }
            else
                _Date = other._Date;
            if ((mask & 0x02) != 0)
            {
                if (SavedWithVersion >= 12 && other != null)
                    _JournalPostedId = other._JournalPostedId + (int)r.readNum();
                else
                    _JournalPostedId = (int)r.readNum();
            }
            else
                _JournalPostedId = other._JournalPostedId;
            if ((mask & 0x10) != 0)
                _PostType = r.readByte();
            else
                _PostType = other._PostType;
            if ((mask & 0x20) != 0)
                _Flags = r.readByte();
            else
                _Flags = other._Flags;

            if ((mask & 0x100) != 0)
                _Invoice = r.readNum();
            if ((mask & 0x400) != 0)
                Streaming.readMoney(r);
            if ((mask & 0x800) != 0)
                _SettleAmount = Streaming.readMoney(r);
            if ((mask & 0x1000) != 0)
                _DocumentRef = (int)r.readNum();
            if ((mask & 0x2000) != 0)
                _Text = r.readString();
            if ((mask & 0x4000) != 0)
                _ExchangeRegulated = Streaming.readMoney32Null(r);
            if ((mask & 0x8000) != 0)
                _DueDate = Streaming.readSmallDate(r);

            if ((mask & 0x080000) != 0)
            {
                var invAN = r.readString();
                _Invoice = NumberConvert.GetOnlyNumbers(invAN, out var keepText);
                if (keepText)
                    _InvoiceAN = invAN;
                else
                    _InvoiceAN = null;
            }

            if ((mask & 0x100000) != 0)
                _InvoiceGuid = r.GetGuid();

            r.clientParm = this;
        }

        public DCTrans()
        {

        }

        #region Additionals

        public virtual byte __DCType()
        {
            return 0;
        }

        public int CompanyId
        {
            get { return _CompanyId; }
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
            set { _RowId = value; }
        }

        public void SetInvoice(string Invoice)
        {
            _Invoice = NumberConvert.GetOnlyNumbers(Invoice, out var keepText);
            if (keepText)
                _InvoiceAN = Invoice;
            else
                _InvoiceAN = null;
        }

        // LocOb is used to overwrite how the text is calculated
        public Torlatec.ClientTools.Localization LocOb;

        public string TextFormat
        {
            get
            {
                if (_Text != null)
                    return _Text;

                if (_TransType != null)
                    return _TransType;

                if (_PostType != 0)
                {
                    String name = Enum.GetName(typeof(DCPostType), ZenmeTor.Service.IdObject.get(_PostType));
                    String postType = LocOb != null ? LocOb.Lookup(name) : Torlatec.ClientTools.Localization.lookup(name);
                    if (_InvoiceAN != null)
                        return postType + ": " + _InvoiceAN;

                    if (_Invoice != 0)
                        return postType + ": " + NumberConvert.ToString(_Invoice);

                    return postType;
                }

                if (_Invoice != 0 || _InvoiceAN != null)
                {
                    String invoice = LocOb != null ? LocOb.Lookup("Invoice") : Torlatec.ClientTools.Localization.lookup("Invoice");
                    return invoice + ": " + (_InvoiceAN ?? NumberConvert.ToString(_Invoice));
                }

                return null;
            }
        }

        #if !SILVERLIGHT
        public string _ViewInvoiceLink()
        {
            return _InvoiceGuid != System.Guid.Empty ? "https://web.torlatec.com/document/invoice?" + _InvoiceGuid.ToString() : null;
        }
        #endif

        public String _MobilePayLink()
        {
            if (_AmountOpen > 0 && _Invoice > 0)
            {
                if (_MobilePay == 0)
                {
                    var comp = Company.Get(CompanyId);
                    if (comp != null)
                        _MobilePay = comp._MobilePay;
                }
                if (_MobilePay > 0)
                {
                    var mbSb = StringBuilderReuse.Create().Append("https://mobilepay.dk/erhverv/betalingslink/betalingslink-svar?phone=").Append(_MobilePay)
                        .Append("&amount=").Append(_AmountOpen.ToString("0.00")).Append("&comment=").Append(Torlatec.ClientTools.Localization.lookup("Invoice")).Append(_Invoice).Append("&lock=1");
                    return mbSb.ToStringAndRelease();
                }
            }
            return null;
        }

        [Torlatec.ClientTools.DataModel.Reporting]
        public Torlatec.ClientTools.DataModel.GLDailyJournalPostedClient JournalPostedRef
        {
            get
            {
                var comp = Company.Get(_CompanyId);
                if (comp != null)
                {
                    if (comp.GLPosted == null)
                    {
                        if (ZenmeTor.Service.Session.GlobalSession == null)
                            return null;

                        comp.GLPosted = new ClientTools.DataModel.IRowIdCache<ClientTools.DataModel.GLDailyJournalPostedClient>();
                        comp.GLPosted.Load(new ZenmeTor.System.QueryAPI(ZenmeTor.Service.Session.GlobalSession, comp));
                    }
                    return comp.GLPosted.Get(_JournalPostedId);
                }
                return null;
            }
        }

        #endregion
    }

    public class CreditorTransOpen : DCTransOpen, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        public override byte __DCType()
        {
            return 2;
        }

        public Type BaseEntityType()
        {
            return typeof(CreditorTransOpen);
        }
    }

    public class DebtorTransOpen : DCTransOpen, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        public override byte __DCType()
        {
            return 1;
        }

        public Type BaseEntityType()
        {
            return typeof(DebtorTransOpen);
        }
    }

    public abstract class DCTransOpen : TorlatecStreamableEntity
    {
        #region Properties
        public DCTrans Trans;
        private int _CompanyId;
        private byte _Flags;
        public double _AmountOpen;
        public double _AmountOpenCur;
        public double _CashDiscount;
        public double _PartialPaymentAmount;
        public System.DateTime _DueDate;
        public System.DateTime _CashDiscountDate;
        public System.DateTime _PaymentDate;
        public PaymentTypes _PaymentMethod;
        public string _PaymentId;
        public string _SWIFT;
        public string _Payment;
        public string _PaymentFormat;
        public byte _CollectionsLetters;
        public System.DateTime _LastCollectionLetter;
        public System.DateTime _LastInterest;
        public System.DateTime _SendTime;
        public string _Comment;
        public string _Message;
        public string _YourRef;
        public string _StatusInfo;
        public int _PaymentRefId;
        public PaymentStatusLevel _PaymentStatus;
        public string _Vat;
        public string _Vat2;
        public string _Vat3;
        public double _VatOfCashDiscount;
        public double _VatAmount;
        public double _VatAmount2;
        public double _VatAmount3;
        public double _UsedCashDiscount;
        #endregion

        public bool _SendToCollection { get { return (_Flags & 0x01) != 0; } set { _Flags = (byte)((_Flags & ~0x01) | (value ? 0x01 : 0)); } }
        public bool _OnHold { get { return (_Flags & 0x02) != 0; } set { _Flags = (byte)((_Flags & ~0x02) | (value ? 0x02 : 0)); } }
        public bool _Paid { get { return (_Flags & 0x04) != 0; } set { _Flags = (byte)((_Flags & ~0x04) | (value ? 0x04 : 0)); } }

        public bool _PaidOrOnHold { get { return (_Flags & 0x06) != 0; } }


        #region Additionals

        public virtual byte __DCType()
        {
            if (Trans == null)
                return 0;
            return Trans.__DCType();
        }

        public override bool Equals(object obj)
        {
            var b = obj as DCTransOpen;
            if (b != null && b.Trans != null && Trans != null)
            {
                return Trans.Equals(b.Trans);
            }
            return ReferenceEquals(this, b);
        }

        public override int GetHashCode()
        {
            if (Trans == null)
                return base.GetHashCode();
            return Trans.GetHashCode();
        }

        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 87)
            {
                if (ClientAPIVersion < 84)
                {
                    if (ClientAPIVersion < 81)
                    {
                        if (ClientAPIVersion < 75)
                        {
                            if (ClientAPIVersion < 74)
                            {
                                if (ClientAPIVersion < 73)
                                {
                                    if (ClientAPIVersion < 64)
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
                return 13;
            }
            return 14;

        }

        public int ClassId()
        {
            if (this.__DCType() == 2)
                return 57;
            else
                return 53;
        }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.write(_Comment);
            w.write(_PaymentId);
            w.writeByte(_Flags);

            Streaming.writeMoney(_AmountOpen, w);
            Streaming.writeMoney(_AmountOpenCur, w);
            Streaming.writeMoney(_CashDiscount, w);

            Streaming.writeSmallDate(_DueDate, w);
            Streaming.writeSmallDate(_LastCollectionLetter, w);
            Streaming.writeSmallDate(_LastInterest, w);
            Streaming.writeSmallDate(_CashDiscountDate, w);
            Streaming.writeNum(_CollectionsLetters, w);

            if (SaveVersion >= 14)
                Streaming.writeMoney(_UsedCashDiscount, w);

            if (SaveVersion >= 10)
                Streaming.writeMoney(_PartialPaymentAmount, w);

            Streaming.writeSmallDate(_PaymentDate, w);

            w.write(_Message);
            w.write(_SWIFT);
            
            if (SaveVersion >= 8)
                Streaming.writeNum(_PaymentRefId, w);

            if (SaveVersion >= 9)
            {
                w.write(_YourRef);
                w.write(_StatusInfo);
                Streaming.writeSmallDateTime(_SendTime, w);
                w.writeByte((byte)_PaymentStatus);
            }
            w.writeByte((byte)_PaymentMethod);
            Streaming.writeString(_PaymentFormat, w);
            Streaming.writeString(_Payment, w);

            if (SaveVersion >= 11 && (_VatOfCashDiscount != 0 || _VatAmount != 0 || _VatAmount2 != 0 || _VatAmount3 != 0))
            {
                w.writeByte(1);
                Streaming.writeMoney(_VatOfCashDiscount, w);
                Streaming.writeMoney(_VatAmount, w);
                Streaming.writeMoney(_VatAmount2, w);
                Streaming.writeMoney(_VatAmount3, w);
                Streaming.writeString(_Vat, w);
                Streaming.writeString(_Vat2, w);
                Streaming.writeString(_Vat3, w);
            }
            else if (SaveVersion >= 11)
                w.writeByte0();

            if (Trans?._Account != null)
            {
                w.writeByte(1);
                Trans._DueDate = Util.Value(_DueDate);
                Trans.saveFields(w, SaveVersion);
            }
            else
                w.writeByte0();
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 7 || SavedWithVersion > 14)
            {
                VersionException.Exit(this, SavedWithVersion);
            }

            _CompanyId = r.CompanyId;
            _Comment = r.readString();
            _PaymentId = r.readString();
            _Flags = r.readByte();

            _AmountOpen = Streaming.readMoney(r);
            _AmountOpenCur = Streaming.readMoneyNull(r);
            _CashDiscount = Streaming.readMoneyNull(r);

            _DueDate = Streaming.readSmallDateNull(r);
            _LastCollectionLetter = Streaming.readSmallDateNull(r);
            _LastInterest = Streaming.readSmallDateNull(r);
            _CashDiscountDate = Streaming.readSmallDateNull(r);
            _CollectionsLetters = Streaming.readByteNull(r);
            if (SavedWithVersion >= 14)
                _UsedCashDiscount = Streaming.readMoney32Null(r);

            if (SavedWithVersion >= 10)
                _PartialPaymentAmount = Streaming.readMoneyNull(r);

            _PaymentDate = Streaming.readSmallDateNull(r);
            _Message = r.readString();
            _SWIFT = r.readString();
            if (SavedWithVersion >= 8)
                _PaymentRefId = Streaming.readNum32Null(r);
            if (SavedWithVersion >= 9)
            {
                _YourRef = r.readString();
                _StatusInfo = r.readString();
                _SendTime = Streaming.readSmallDateTimeNull(r);
                _PaymentStatus = (PaymentStatusLevel)r.readByte();
            }

            _PaymentMethod = (PaymentTypes)r.readByte();
            _PaymentFormat = Streaming.ReadKeyStr(r, __DCType() == 2 ? typeof(CreditorPaymentFormat) : typeof(DebtorPaymentFormat));
            _Payment = Streaming.ReadKeyStr(r, typeof(PaymentTerm));

            if (SavedWithVersion >= 11)
            {
                if (r.readByte() != 0)
                {
                    _VatOfCashDiscount = StreamingManager.readMoney(r);
                    _VatAmount = StreamingManager.readMoney(r);
                    _VatAmount2 = StreamingManager.readMoney(r);
                    _VatAmount3 = StreamingManager.readMoney(r);
                    _Vat = Streaming.ReadKeyStr(r, typeof(GLVat));
                    _Vat2 = Streaming.ReadKeyStr(r, typeof(GLVat));
                    _Vat3 = Streaming.ReadKeyStr(r, typeof(GLVat));
                }
            }
            
            if (r.readByte() != 0)
            {
                switch (__DCType())
                {
                    case 1:
                        Trans = new DebtorTrans();
                        break;
                    case 2:
                        Trans = new CreditorTrans();
                        break;
                    default:
                        Trans = null;
                        break;
                }
                Trans.loadFields(r, SavedWithVersion);
            }
        }

        public DCTransOpen()
        {
        }

        public int CompanyId
        {
            get { return _CompanyId; }
            set
            {
                if (_CompanyId == 0)
                    _CompanyId = value;
            }
        }
        #endregion
    }
}
