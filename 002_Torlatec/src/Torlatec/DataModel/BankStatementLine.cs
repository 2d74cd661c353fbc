/*
 * Holds one line of a bank statement and streams it to and from a versioned binary format.
 * saveFields writes a bit mask of the optional fields present, then the fields in a fixed order.
 * loadFields reads the same mask in the same order, so any change to one must be mirrored in the
 * other. Boolean and small enum states are packed into the single _Flags byte, and marked
 * transactions are read into MultiMark as a zero-terminated list. Offset accounts are kept as a
 * serialized byte array and converted on demand.
 */
using Torlatec.Common;
using Torlatec.Common.Utility;
using System;
namespace Torlatec.DataModel
{
    public partial class BankStatementLine : TorlatecChildEntity
    {
        private int _CompanyId;
        private int _BankId;
        private int _LineNumber;
        public string _Account;
        public string _TransType;
        public string _Vat;
        public string _VatOperation;
        public string _Text;
        public string _JournalText;
        public string _Note;
        public string _Info;
        public string _Settlement;
        public string _IBAN;
        public DateTime _Date;
        public DateTime _PostedDate;
        /// <summary>
        /// Backing byte for the flag and settle-value properties below; it is saved and loaded
        /// whole as one byte.
        /// </summary>
        byte _Flags;
        public byte _AccountType;
        public string _Invoice;
        public int _Voucher;
        public int _VoucherLine;
        public int _JournalPostedId;
        public int _DocumentRef;
        /// <summary>
        /// Amount stored in cents; _Amount divides by 100, so 12345 reads as 123.45.
        /// </summary>
        public long _AmountCent;
        public double _AmountCur;
        public Currencies _Currency;
        public string _Dim1;
        public string _Dim2;
        public string _Dim3;
        public string _Dim4;
        public string _Dim5;
        /// <summary>
        /// Offset account lines in serialized form; GetOffsetAccount and SetOffsetAccount convert
        /// them to and from objects, and null means none are stored.
        /// </summary>
        byte[] _OffsetAccountList;
        /// <summary>
        /// A line counts as having values when Streaming.HasValue reports either its date or its
        /// amount.
        /// </summary>
        public Boolean HasValues() { return Streaming.HasValue(_Date) || Streaming.HasValue(_Amount); }
        public Boolean MasterIsSet() { return _BankId != 0; }
        public Type GetMaster() { return typeof(BankStatement); }
        /// <summary>
        /// The company is taken from any master, but the bank id only when the master is a
        /// BankStatement; other master types leave _BankId unchanged.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var masterObj = MasterEntity as BankStatement;
            if (masterObj != null)
                _BankId = masterObj.RowId;
        }
        /// <summary>
        /// Each flag setter clears its own bit before OR-ing in the new value, so the other bits of
        /// _Flags are kept.
        /// </summary>
        public Boolean _Void { get { return (_Flags & (byte)1) != 0; } set { _Flags = (byte)((_Flags & ~(byte)1) | ((value ? 1 : 0))); } }
        public Boolean _OnHold { get { return (_Flags & (byte)2) != 0; } set { _Flags = (byte)((_Flags & ~(byte)2) | ((value ? 2 : 0))); } }
        public Boolean _Primo { get { return (_Flags & (byte)4) != 0; } set { _Flags = (byte)((_Flags & ~(byte)4) | ((value ? 4 : 0))); } }
        public Boolean _InJournal { get { return (_Flags & (byte)8) != 0; } set { _Flags = (byte)((_Flags & ~(byte)8) | ((value ? 8 : 0))); } }
        public Boolean _HasPaymentCode { get { return (_Flags & (byte)16) != 0; } set { _Flags = (byte)((_Flags & ~(byte)16) | ((value ? 16 : 0))); } }
        /// <summary>
        /// Two-bit value in bits 5 and 6: setting 2 clears mask 96, then ORs (2 &amp; 3) &lt;&lt; 5
        /// = 64 into _Flags; values above 3 keep only their low two bits.
        /// </summary>
        public SettleValueType _SettleValue { get { return (SettleValueType)((_Flags >> 5) & (byte)3); } set { _Flags = (byte)((_Flags & ~(byte)((byte)3 << 5)) | (((int)value & 3) << 5)); } }
        /// <summary>
        /// These have no setters; they only read bits of the byte that was loaded into _Flags.
        /// </summary>
        public Boolean _Reconciled { get { return (_Flags & (byte)64) != 0; } }
        public Boolean _MultiLine { get { return (_Flags & (byte)128) != 0; } }
        public Boolean _MultiBank { get { return (_Flags & (byte)32) != 0; } }
        /// <summary>
        /// When the other line has a bank id and this one a line number, lines match on bank, date
        /// and line number; otherwise only the same instance is equal.
        /// </summary>
        public override bool Equals(Object obj)
        {
            var other = obj as BankStatementLine;
            if (other != null && other._BankId != 0 && _LineNumber != 0)
                return (_BankId == other._BankId && _Date == other._Date && _LineNumber == other._LineNumber);
            return (object)this == (object)other;
        }
        public override int GetHashCode()
        {
            return (_LineNumber +1) * Util.GetHashCode(_Date);
        }
        public Type BaseEntityType() { return typeof(BankStatementLine); }
        /// <summary>
        /// Maps the client API version to a save format: below 56 gives 2, 56 to 83 gives 3, and 84
        /// or above gives 5.
        /// </summary>
        public int Version(int ClientAPIVersion) { return ClientAPIVersion < 84 ? (ClientAPIVersion < 56 ? 2 : 3) : 5; }
        public int ClassId() { return CLASSID; }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            int fieldsSaved;
            // From format 3 on, a presence mask is built with one bit per optional field and
            // written first, so the reader skips every field whose bit is clear.
            if (SaveVersion >= 3)
            {
                fieldsSaved = 0;
                if (_Invoice != null)
                    fieldsSaved |= 1;
                if (Streaming.HasValue(_DocumentRef))
                    fieldsSaved |= 2;
                if (_Account != null)
                    fieldsSaved |= 4;
                if (Streaming.HasValue(_AccountType))
                    fieldsSaved |= 8;
                if (_VoucherLine != 0)
                    fieldsSaved |= 16;
                if (_Vat != null)
                    fieldsSaved |= 32;
                if (_OffsetAccountList != null)
                    fieldsSaved |= 64;
                if (_TransType != null)
                    fieldsSaved |= 128;
                if (_Settlement != null)
                    fieldsSaved |= 256;
                if (_Dim1 != null)
                    fieldsSaved |= 2048;
                if (_Dim2 != null)
                    fieldsSaved |= 4096;
                if (_Dim3 != null)
                    fieldsSaved |= 8192;
                if (_Dim4 != null)
                    fieldsSaved |= 16384;
                if (_Dim5 != null)
                    fieldsSaved |= 32768;
                if (_IBAN != null)
                    fieldsSaved |= 65536;
                if (_SumMarkedCent != 0)
                    fieldsSaved |= 131072;
                // Journal text is saved only when it differs from _Text; when it is not saved, it
                // loads back as null.
                if (_JournalText != null && _JournalText != _Text)
                    fieldsSaved |= 262144;
                // The note is saved only in format 5 or later, even when it is set.
                if (_Note != null && SaveVersion >= 5)
                    fieldsSaved |= 512;
                if (_Info != null)
                    fieldsSaved |= 524288;
                if (Streaming.HasValue(_AmountCur))
                    fieldsSaved |= 1048576;
                w.writeNum(fieldsSaved);
            }
            else
                fieldsSaved = 65535 - 1024 - 512 - 64;
            // Before format 3 no mask is written, and both sides assume 65535 - 1024 - 512 - 64 =
            // 63935. That mask sets every bit up to 32768 except 64, 512 and 1024, so IBAN, marked
            // sum, journal text, info and currency amount never appear in those formats.
            w.writeNum(_BankId);
            w.writeNum(_LineNumber);
            Streaming.writeSmallDate(_Date, w);
            Streaming.writeMoney(_Amount, w);
            w.write(_Text);
            if ((fieldsSaved & 256) != 0)
                Streaming.writeString(_Settlement, w);
            Streaming.writeSmallDate(_PostedDate, w);
            w.writeByte(_Flags);
            // Format 5 keeps the invoice as text; older formats store a number built by
            // NumberConvert.GetOnlyNumbers, which loadFields turns back into a string.
            if ((fieldsSaved & 1) != 0)
            {
                if (SaveVersion >= 5)
                    w.writeNotNullStr(_Invoice);
                else
                    w.writeNum(NumberConvert.GetOnlyNumbers(_Invoice));
            }
            w.writeNum(_Voucher);
            w.writeNum(_JournalPostedId);
            if ((fieldsSaved & 2) != 0)
                Streaming.writeNum(_DocumentRef, w);
            if ((fieldsSaved & 16) != 0)
                StreamingManager.writeShortId((short)_VoucherLine, w);
            if ((fieldsSaved & 65536) != 0)
                w.writeNotNullStr(_IBAN);
            if ((fieldsSaved & 262144) != 0)
                w.writeNotNullStr(_JournalText);
            if ((fieldsSaved & 512) != 0)
                w.writeNotNullStr(_Note);
            if ((fieldsSaved & 524288) != 0)
                w.writeNotNullStr(_Info);
            if ((fieldsSaved & 131072) != 0)
                w.writeNum(_SumMarkedCent);
            // Account type is written before the account because loadFields needs it to choose the
            // key type for reading the account.
            if ((fieldsSaved & 8) != 0)
                w.writeByte(_AccountType);
            if ((fieldsSaved & 4) != 0)
                Streaming.writeString(_Account, w);
            if ((fieldsSaved & 128) != 0)
                Streaming.writeString(_TransType, w);
            // VAT code and VAT operation share one bit and are always written together.
            if ((fieldsSaved & 32) != 0)
            {
                Streaming.writeString(_Vat, w);
                Streaming.writeString(_VatOperation, w);
            }
            if ((fieldsSaved & 2048) != 0)
                Streaming.writeString(_Dim1, w);
            if ((fieldsSaved & 4096) != 0)
                Streaming.writeString(_Dim2, w);
            if ((fieldsSaved & 8192) != 0)
                Streaming.writeString(_Dim3, w);
            if ((fieldsSaved & 16384) != 0)
                Streaming.writeString(_Dim4, w);
            if ((fieldsSaved & 32768) != 0)
                Streaming.writeString(_Dim5, w);
            if ((fieldsSaved & 1048576) != 0)
            {
                StreamingManager.writeMoney(_AmountCur, w);
                w.write((byte)_Currency);
            }
            // loadFields reads MultiMark entries until it meets a zero id, so this zero ends that
            // list.
            if (_MultiLine)
                w.writeByte0(); 
            // The offset list is written last, matching the final read in loadFields.
            if ((fieldsSaved & 64) != 0)
                Streaming.writeBytes(_OffsetAccountList, w);
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only formats 2 to 5 are accepted; any other value goes to VersionException.Exit.
            if (SavedWithVersion != 2 && SavedWithVersion != 3 && SavedWithVersion != 4 && SavedWithVersion != 5)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            int fieldsLoaded;
            // Without a mask in the stream, the same default that saveFields assumes is used.
            if (SavedWithVersion >= 3)
                fieldsLoaded = (int)r.readNum();
            else
                fieldsLoaded = 65535 - 1024 - 512 - 64;
            _BankId = (int)r.readNum();
            // The line number passes through a short cast, so it ends up in the 16-bit signed
            // range.
            _LineNumber = (short)r.readNum();
            _Date = Streaming.readSmallDate(r);
            _AmountCent = r.readNum();
            // These two are reset first because their reads are optional and would otherwise keep
            // values from an earlier load into this object.
            _DocumentRef = 0;
            _VoucherLine = 0;
            _Text = Streaming.readStringClientOrg(r, _Text, 60);
            if ((fieldsLoaded & 256)!=0)
                _Settlement = Streaming.readStringClientOrg(r, _Settlement, 200);
            else
                _Settlement = null;
            _PostedDate = Streaming.readSmallDate(r);
            _Flags = r.readByte();
            if ((fieldsLoaded & 1)!=0)
            {
                // Format 5 reads the invoice as text; older formats read a number and convert it
                // with NumberConvert.ToStringNull.
                if (SavedWithVersion >= 5)
                    _Invoice = Streaming.readStringClientOrg(r, _Invoice, 20);
                else
                    _Invoice = NumberConvert.ToStringNull(r.readNum());
            }
            else
                _Invoice = null;
            _Voucher = (int)r.readNum();
            _JournalPostedId = (int)r.readNum();
            if ((fieldsLoaded & 2)!=0)
                _DocumentRef = Streaming.readNum32Null(r);
            if ((fieldsLoaded & 16)!=0)
                _VoucherLine = StreamingManager.readShortId(r);
            if ((fieldsLoaded & 65536)!=0)
                _IBAN = Streaming.readStringClientOrg(r, _IBAN, 40);
            else
                _IBAN = null;
            if ((fieldsLoaded & 262144)!=0)
                _JournalText = Streaming.readStringClientOrg(r, _JournalText, 50);
            else
                _JournalText = null;
            if ((fieldsLoaded & 512)!=0)
                _Note = Streaming.readStringClientOrg(r, _Note, 300);
            else
                _Note = null;
            if ((fieldsLoaded & 524288)!=0)
                _Info = Streaming.readStringClientOrg(r, _Info, 300);
            else
                _Info = null;
            if ((fieldsLoaded & 131072)!=0)
                _SumMarkedCent = r.readNum();
            else
                _SumMarkedCent = 0;
            if ((fieldsLoaded & 8)!=0)
                _AccountType = r.readByte();
            else
                _AccountType = 0;
            // Account type 0 reads the key as a GLAccount, 1 as a Debtor, and any other value as a
            // Creditor.
            if ((fieldsLoaded & 4)!=0)
                _Account = Streaming.ReadKeyStr(r, _AccountType == 0 ? typeof(GLAccount) : (_AccountType == 1 ? typeof(Debtor) : typeof(Creditor)));
            else
                _Account = null;
            if ((fieldsLoaded & 128)!=0)
                _TransType = Streaming.ReadKeyStr(r, typeof(GLTransType));
            else
                _TransType = null;
            if ((fieldsLoaded & 32)!=0)
            {
                _Vat = Streaming.ReadKeyStr(r, typeof(GLVat));
                _VatOperation = r.readString();
            }
            else
            {
                _Vat = null;
                _VatOperation = null;
            }
            if ((fieldsLoaded & 2048)!=0)
                _Dim1 = Streaming.ReadKeyStr(r, typeof(GLDimType1));
            else
                _Dim1 = null;
            if ((fieldsLoaded & 4096)!=0)
                _Dim2 = Streaming.ReadKeyStr(r, typeof(GLDimType2));
            else
                _Dim2 = null;
            if ((fieldsLoaded & 8192)!=0)
                _Dim3 = Streaming.ReadKeyStr(r, typeof(GLDimType3));
            else
                _Dim3 = null;
            if ((fieldsLoaded & 16384)!=0)
                _Dim4 = Streaming.ReadKeyStr(r, typeof(GLDimType4));
            else
                _Dim4 = null;
            if ((fieldsLoaded & 32768)!=0)
                _Dim5 = Streaming.ReadKeyStr(r, typeof(GLDimType5));
            else
                _Dim5 = null;
            // Without the currency bit, the currency amount becomes zero and the currency
            // Currencies.XXX.
            if ((fieldsLoaded & 1048576)!=0)
            {
                _AmountCur = StreamingManager.readMoney(r);
                _Currency = (Currencies)r.readByte();
            }
            else
            {
                _AmountCur = 0d;
                _Currency = Currencies.XXX;
            }
            // Cleared first, so a line without the multi-line flag, or with an empty list, ends
            // with MultiMark null.
            MultiMark = null;
            if (_MultiLine)
            {
                int nextId;
                // Each entry starts with its posted journal id, and a zero id ends the list.
                while ((nextId = (int)r.readNum()) != 0)
                {
                    BankStatementLineToTrans ls = new BankStatementLineToTrans();
                    ls.JournalPostedId = nextId;
                    ls.Date = Streaming.readSmallDate(r);
                    ls.Voucher = (int)r.readNum();
                    if (SavedWithVersion >= 5)
                        ls.Invoice = r.readString();
                    else
                        ls.Invoice = NumberConvert.ToStringNull(r.readNum());
                    ls.Amount = Streaming.readMoney(r);
                    ls.VoucherLine = StreamingManager.readShortId(r);
                    // Format 5 adds a journal id, and a row id follows only when that journal id
                    // is non-zero.
                    if (SavedWithVersion >= 5)
                    {
                        var MarkedJournalId = (int)r.readNum();
                        if (MarkedJournalId != 0)
                        {
                            ls.JournalId = MarkedJournalId;
                            ls.JourRowId = (int)r.readNum();
                        }
                    }
                    // Entries are added to a MultiMark list that is started afresh on each
                    // load.
                    if (MultiMark == null)
                        MultiMark = new System.Collections.Generic.List<BankStatementLineToTrans>();
                    MultiMark.Add(ls);
                }
            }
            if ((fieldsLoaded & 64)!=0)
                _OffsetAccountList = Streaming.readBytes(r);
            else
                _OffsetAccountList = null;
        }
        public Boolean _HasOffsetAccounts { get { return _OffsetAccountList != null; } }
        /// <summary>
        /// Returns null when no list is stored; otherwise it deserializes the bytes into lines of
        /// the given type for this line's company.
        /// </summary>
        public GLOffsetAccountLine[] GetOffsetAccount(Type type)
        {
            if (_OffsetAccountList == null)
                return null;
            return (GLOffsetAccountLine[])StreamingManager.ToArray(type, _OffsetAccountList, 88, _CompanyId);
        }
        /// <summary>
        /// Passing null removes the list; otherwise the lines are streamed through a reusable
        /// manager for this company and stored as bytes.
        /// </summary>
        public void SetOffsetAccount(System.Collections.Generic.IEnumerable<GLOffsetAccountLine> OffsetAccounts)
        {
            if (OffsetAccounts == null)
                _OffsetAccountList = null;
            else
            {
                var man = StreamingManagerReuse.Create(_CompanyId);
                man.ToStream(OffsetAccounts, false);
                _OffsetAccountList = man.ToByteArrayAndExit(0);
            }
        }

        public BankStatementLine() { }
        /// <summary>
        /// Company id can be set only while it is still zero; later assignments are ignored.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        public int BankId { get { return _BankId; } }
        public int LineNumber { get { return _LineNumber; } }
        public double _Amount { get { return _AmountCent / 100d; } }
        /// <summary>
        /// Marked sum in currency units from its cent value, so 5000 becomes 50.
        /// </summary>
        public double _SumMarked { get { return _SumMarkedCent / 100d; } }
    }
}
